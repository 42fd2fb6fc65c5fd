/*
 * The select button and text label of one language list row.
 */
using UnityEngine;

public class LanguageListSmartElements : Elements {
    public iGUI.iGUIButton SelectButton = null;
    public iGUI.iGUILabel ItemLabel = null;
}
