/*
 * Holds references to a rune's container, image and highlight image.
 */
using iGUI;
using UnityEngine;

public class RuneSmartElements : Elements
{
    public iGUIContainer RuneSmart;

    public iGUIImage RuneImage;

    public iGUIImage RuneHighlight;
}
