/*
 * On Awake, when localizeFromType is set, labels the attached iGUIButton with localized text for
 * its filter category and gives the ALL category a localized tooltip.
 */
using UnityEngine;

public class UnitCategoryButtonFilter : MonoBehaviour
{
	public UnitCategories unitFilterType;
	public bool localizeFromType = true;

	private void Awake()
	{
		if(!this.localizeFromType)
		{
			return;
		}

		iGUI.iGUIButton button = this.gameObject.GetComponent<iGUI.iGUIButton>();
		if(button != null)
		{
			// The key is the prefix plus the enum member's name.
			button.label.text = LocalizationManager.Instance.Localize("ROSTER_FILTER_" + this.unitFilterType.ToString());
		}
		if(button != null && this.unitFilterType == UnitCategories.ALL)
		{
			button.label.tooltip = LocalizationManager.Instance.Localize("HOVER_ROSTER_FILTER_1");
		}
	}
}
