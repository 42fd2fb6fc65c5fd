/*
 * Fills a two-column announcement card: the label gets the given text and the image gets the given
 * texture.
 */
using iGUI;
using UnityEngine;

public class AnnouncementTwoColumnSmartElements : Elements, ILoggable
{
    [HideInInspector] public iGUILabel          Text;
    [HideInInspector] public iGUIImage          InterstitialImage;

    public void Initialize(string text, Texture interstitialImage)
    {
        Text.label.text     = text;
        InterstitialImage.image = interstitialImage;
    }
}
