/*
 * Shows one selectable guild emblem. Initialize stores the click handler and this emblem's index,
 * then loads the texture into the image while recording its handle. Each click reports that index.
 * Shutdown releases every recorded handle and empties the list, so a later Shutdown releases
 * nothing twice.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using iGUI;

public class GuildEmblemSmartElements : Elements
{
    [HideInInspector]
    public iGUIButton EmblemButton;
    [HideInInspector]
    public iGUIImage EmblemImage;

    System.Action<int> _viewOnClick;

    int _index;

    List<ResourceHandle> _textureHandles = new List<ResourceHandle>();

    public void Initialize(string texturePath, int index, Action<int> onClick, Action initializedCallback)
    {
        _viewOnClick = onClick;
        _index = index;

        EmblemButton.clickUpCallback = this.OnClick;

        ResourceCacheUtil.LoadTextureIntoIGUIImage(texturePath, EmblemImage, _textureHandles);

        base.Initialize(initializedCallback);
    }

    void OnClick(iGUIElement caller)
    {
        _viewOnClick(_index);
    }

    public override void Shutdown()
    {
        foreach (ResourceHandle th in _textureHandles)
        {
            th.Release();
        }
        _textureHandles.Clear();
    }
}
