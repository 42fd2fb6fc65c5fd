/*
 * A button that flips its active state on each click release, showing the active style while on
 * and the saved original normal style while off.
 */
using UnityEngine;
using iGUI;

public class iGUIToggleButton : iGUIButton
{
    private GUIStyleState _normalStyle;
    private bool _active;
    
    private void Awake()
    {
        _normalStyle = new GUIStyleState();
        _normalStyle.textColor = style.normal.textColor;
        _normalStyle.background = style.normal.background;

        clickUpCallback += HandleButtonPress;
    }
    
    private void HandleButtonPress(iGUIElement caller = null)
    {
        Active = !_active;
    }
    
    public bool Active
    {
        get { return _active; }
        set
        {
            _active = value;
            style.normal = (_active ? style.active : _normalStyle);
            // Hover copies normal so hovering doesn't hide the toggle state.
            style.hover = style.normal;
        }
    }
}
