/*
 * Fills one guild chat row with a title and a message, each in its own colour, plus a time label
 * and a background. The background is either a slightly lighter grey or near black, chosen by
 * greyBackground. Base initialization, and so the callback, runs only after all labels are set.
 */
using System;

using UnityEngine;

using iGUI;

public class GuildChatLineSmartElements : Elements
{
    [HideInInspector]
    public iGUIImage BackgroundImage;
    [HideInInspector]
    public iGUILabel TitleLabel;
    [HideInInspector]
    public iGUILabel MessageLabel;
    [HideInInspector]
    public iGUILabel TimeLabel;

    readonly Color _blackColor = new Color(0.06f, 0.06f, 0.06f);
    readonly Color _greyColor = new Color(0.12f, 0.12f, 0.12f);

    public void Initialize(string titleString, Color titleColor, string messageString, Color messageColor, string timeString, bool greyBackground, Action initializedCallback)
    {
        TitleLabel.label.text = titleString;
        TitleLabel.labelColor = titleColor;

        MessageLabel.label.text = messageString;
        MessageLabel.labelColor = messageColor;

        TimeLabel.label.text = timeString;

        BackgroundImage.backgroundColor = greyBackground ? _greyColor : _blackColor;

        base.Initialize(initializedCallback);
    }

    /// <summary>
    /// Nothing to release, since this row loads no resources.
    /// </summary>
    public override void Shutdown()
    {
    }
}
