/*
 * Binds the iGUI widgets of one subscription pack card and swaps its pack icon for its details
 * text when either info button is released. Initialize runs Inject, takes the iGUIContainer on the
 * same GameObject as the main container, then calls the given callback. Init must run afterwards,
 * once the info buttons and details label are assigned, to wire both buttons' callbacks and hide
 * the details. On press the first touch's position is stored; on release it is compared with the
 * current first touch, and the tap is ignored when either axis moved more than 50 units, so a drag
 * does not flip the card.
 */
using System;
using iGUI;
using UnityEngine;

/// <summary>
/// This the layout of each standalone subscription pack smart element.
/// </summary>
public class SubscriptionPackSmartElements : Elements
{
    private StoreItemDO itemData;

    [HideInInspector]
    public iGUIContainer SubPack_MainContainer;
    [HideInInspector]
    public iGUIImage SubPack_TopBarImage;
    [HideInInspector]
    public iGUIImage SubPack_MainBackgroundImage;
    [HideInInspector]
    public iGUIImage SubPack_PackIcon;
    [HideInInspector]
    public iGUILabel SubPack_TitleLabel;
    [HideInInspector]
    public iGUIImage SubPack_CurrencyIcon;
    [HideInInspector]
    public iGUILabel SubPack_PriceLabel;
    [HideInInspector]
    public iGUILabel SubPack_FullPriceLabel;
    [HideInInspector]
    public iGUILabel SubPack_DetailsLabel;
    [HideInInspector]
    public iGUIButton SubPack_InfoButton;
    [HideInInspector]
    public iGUIButton SubPack_InfoButtonSmall;
    [HideInInspector]
    public iGUIButton SubPack_PackButton;
    [HideInInspector]
    public iGUIImage SubPack_PackButtonGlow;
    [HideInInspector]
    public string PackId;
    [HideInInspector]
    public iGUIContainer SubPack_TimerContainer;
    [HideInInspector]
    public iGUILabel SubPack_TimerLabel;
    [HideInInspector]
    public iGUIImage SubPack_TimerIcon;
    [HideInInspector]
    public iGUIContainer SubPack_FooterContainer;
    [HideInInspector]
    public iGUIContainer SubPack_FooterCheckmarkContainer;
    [HideInInspector]
    public iGUIImage SubPack_CheckmarkIcon;
    [HideInInspector]
    public iGUIContainer SubPack_FooterLabelContainer;
    [HideInInspector]
    public iGUILabel SubPack_FooterLabel;

    /// <summary>
    /// A release counts as a tap only while both axis offsets stay within this many units; e.g.
    /// start (100,200) and end (140,260) differ by 60 on y, so that is a drag.
    /// </summary>
    private const float MAX_COORD_DELTA_TO_CONSIDER_THE_TOUCH_AS_CLICK = 50;
    /// <summary>
    /// Shared by the press and release handlers; it stays at the origin until a touch press is
    /// recorded.
    /// </summary>
    private Vector2 _pressedCoords = new Vector2(0, 0);
    
    public StoreItemDO ItemData
    {
        get
        {
            return this.itemData;
        }
        set
        {
            this.itemData = value;
        }
    }

    public override void Initialize(Action initializedCallback)
    {
        this.Inject();

        this.SubPack_MainContainer = this.gameObject.GetComponent<iGUIContainer>();

        initializedCallback();
    }

    public void Init()
    {
        // Both info buttons share the same handlers, so either one toggles the same card and uses
        // the same stored press position.
        this.SubPack_InfoButton.clickUpCallback = this.SubPack_InfoButtonSmall.clickUpCallback = CallOnClickInfo;
        this.SubPack_InfoButton.clickDownCallback = this.SubPack_InfoButtonSmall.clickDownCallback = this.RegisterClickDown;
        // Details start hidden, so the first accepted tap shows them and hides the pack icon.
        this.SubPack_DetailsLabel.enabled = false;
    }

    private void RegisterClickDown(iGUIElement caller)
    {
        // With no active touch, such as a mouse press, the coordinates from the previous touch
        // press are kept.
        if (Input.touchCount > 0)
        {
            Touch t = Input.GetTouch(0);
            this._pressedCoords = t.position;
        }
    }

    private bool IsUIElementDraggedAccordingToTheDifferenceOfTheFirstAndTheLastTouchCoordinates(Vector2 startCoords, Vector2 endCoords)
    {
        return Mathf.Abs(startCoords.x - endCoords.x) > MAX_COORD_DELTA_TO_CONSIDER_THE_TOUCH_AS_CLICK
            || Mathf.Abs(startCoords.y - endCoords.y) > MAX_COORD_DELTA_TO_CONSIDER_THE_TOUCH_AS_CLICK;
    }

    private bool IsUIElementDragged()
    {
        // Without an active touch the release is always treated as a tap, whatever was stored.
        if (Input.touchCount == 0)
        {
            return false;
        }

        Touch touch = Input.GetTouch(0);

        return this.IsUIElementDraggedAccordingToTheDifferenceOfTheFirstAndTheLastTouchCoordinates(this._pressedCoords, touch.position);
    }

    private void CallOnClickInfo(iGUIElement caller)
    {
        if (this.IsUIElementDragged())
        {
            return;
        }

        // The details label and pack icon are always set opposite each other, so each accepted tap
        // swaps which one is visible.
        if (this.SubPack_DetailsLabel.enabled)
        {
            this.SubPack_DetailsLabel.enabled = false;
            this.SubPack_PackIcon.enabled = true;
        }
        else
        {
            this.SubPack_DetailsLabel.enabled = true;
            this.SubPack_PackIcon.enabled = false;
        }

        // The info sound plays only for accepted taps, after the swap.
        AudioPoolSystem.Instance.PlayUIInfoSound();
    }
}
