/*
 * Sets the attached iGUI button's label on Awake from the chosen gear category. If the object has
 * no iGUIButton, nothing happens.
 */
using UnityEngine;
using iGUI;
public class GearCategoryButtonFilter : MonoBehaviour
{
    public GearCategories GearFilterType;
    private void Awake()
    {
        iGUIButton button = gameObject.GetComponent<iGUIButton>();
        if (button == null) return;
       
        string title;
        switch (GearFilterType)
        {
            case GearCategories.ALL_GEAR:
                title = LocalizationManager.Instance.Localize("GEAR_FILTER_ALL_TITLE");
                break;
            case GearCategories.EQUIPPABLE:
                title = LocalizationManager.Instance.Localize("GEAR_FILTER_EQUIPPABLE_TITLE");
                break;
            default:
                // Other categories build the key from the enum member's name, so renaming a member
                // changes its lookup key.
                title = LocalizationManager.Instance.Localize("ROSTER_FILTER_" + GearFilterType);
                break;
        }
       
        button.label.text = title;
    }
}
