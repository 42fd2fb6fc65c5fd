/*
 * Wraps a button that stores a value and a legal-info flag via SetData; on release it plays a
 * click sound and passes both to ClickedUp, if set.
 */
using System;
using UnityEngine;
using iGUI;

public class GameOptionsSmartElements : Elements {
    [HideInInspector]
    public bool _showLegalInfo;
    [HideInInspector]
    private string _value;
    [SerializeField]
    public iGUIButton GameOptionsSmartButton;

    public Action<string, bool> ClickedUp;

    public void SetData(string value, bool showLegalInfo = false)
    {
        // Until SetData runs, the click passes a null value and false.
        _value = value;
        _showLegalInfo = showLegalInfo;
    }

    private void Awake()
    {
        GameOptionsSmartButton.clickUpCallback = GameOptionsSmartClickCallback;
    }

    private void GameOptionsSmartClickCallback(iGUIElement caller)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();
        if (ClickedUp != null)
        {
            ClickedUp(_value, _showLegalInfo);
        }
    }
}
