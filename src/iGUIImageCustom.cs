/*
 * Draws the material's main texture over the element's rect with the given texture coordinates and
 * border, tinting the material with hoverColor while the mouse is over it.
 */
using System;
using UnityEngine;
using iGUI;

public class iGUIImageCustom : iGUICustomElement
{
    public Material material;
    public RectOffset border;
    public Rect textureCoords = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
    public Color hoverColor = Color.white;
    
    protected override void customDraw()
    {
        // Only Repaint events draw.
        if(Event.current.type.Equals(EventType.Repaint) && material != null && material.mainTexture != null)
        {
            material.color = (isMouseOver) ? hoverColor : Color.white;
            Graphics.DrawTexture(rect, material.mainTexture, textureCoords, border.left, border.right, border.top, border.bottom, backgroundColor, material);
        }
    }
}
