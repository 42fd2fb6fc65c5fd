/*
 * A button that, when clicked, becomes active and deactivates the other buttons in its group,
 * swapping its normal style for its active one.
 */
using UnityEngine;
using iGUI;

public class iGUIRadioButton : iGUIButton
{
    private GUIStyleState _normalStyle;
    private bool _active;

    [SerializeField]
    private iGUIRadioButton[] _otherButtons;
    
    private void Awake()
    {
        // Keeps a copy of the starting normal look so that setting Active to false can restore it
        // after style.normal has been replaced.
        _normalStyle = new GUIStyleState();
        _normalStyle.textColor = style.normal.textColor;
        _normalStyle.background = style.normal.background;

        clickCallback += HandleButtonPress;
    }

    public void SetOtherButtons(iGUIRadioButton[] otherButtons)
    {
        _otherButtons = otherButtons;
    }
    
    private void HandleButtonPress(iGUIElement caller = null)
    {
        Active = true;

        foreach(iGUIRadioButton button in _otherButtons)
        {
            // The group may include this button; the comparison keeps it active.
            button.Active = (button == this);
        }
    }
    
    public bool Active
    {
        get
        {
            return _active;
        }
        set
        {
            _active = value;
            style.normal = (_active ? style.active : _normalStyle);
            // Hover copies normal so the look holds under the mouse.
            style.hover = style.normal;
        }
    }
}
