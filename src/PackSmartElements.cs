/*
 * Drives one store pack card: setting ItemData stores the StoreItemDO and shows the loot-box info
 * button only when the item has loot-box info. Init must run first, because it wires the info and
 * loot-box buttons and fetches the localization and message managers that the loot-box popup uses.
 * Both kinds of button record the touch position on press and ignore the release if the finger
 * moved too far, so dragging across the card does not count as a click. StartBulletPointCycling
 * shows the first BulletPoints entry and then, through coroutines, fades from one entry to the
 * next in an endless loop.
 */
using System.Collections.Generic;
using System.Collections;
using iGUI;
using UnityEngine;

/// <summary>
/// Juggles UI objects for the pack cards. 
/// </summary>
public class PackSmartElements : Elements 
{
    /// <summary>
    /// Tooltip info to be cycled.
    /// </summary>
    public class BulletPoint
    {
        /// <summary>
        /// May be null; UpdateBulletPoint then shows the entry in the full-width label with no
        /// icon.
        /// </summary>
        public Texture iconTexture;
        public string displayString;

        public BulletPoint(Texture icon, string text)
        {
            iconTexture = icon;
            displayString = text;
        }
    }

    private StoreItemDO itemData;

    [HideInInspector]
    public iGUIContainer MainContainer;
    [HideInInspector]
    public iGUIImage TopBarImage;
    [HideInInspector]
    public iGUIImage MainBackgroundImage;
    [HideInInspector]
    public iGUIImage PackIcon;
    [HideInInspector]
    public iGUILabel TitleLabel;
    [HideInInspector]
    public iGUIImage CurrencyIcon;
    [HideInInspector]
    public iGUILabel PriceLabel;
    [HideInInspector]
    public iGUILabel FullPriceLabel;
    [HideInInspector]
    public iGUILabel DetailsLabel;
    [HideInInspector]
    public iGUIButton InfoButton;
    [HideInInspector]
    public iGUIButton InfoButtonSmall;
    [HideInInspector]
    public iGUIButton PackButton;
    [HideInInspector]
    public iGUIImage PackButtonGlow;
    [HideInInspector]
    public iGUIButton LootBoxInfoButton;
    [HideInInspector]
    public iGUIImage HeaderFtueGlow;
    [HideInInspector]
    public iGUIImage PackFtueScrim;
    [HideInInspector]
    public string PackId;

    // Top texts
    [HideInInspector]
    public iGUIContainer TopBannerContainer;//text, scrim and/or icon
    [HideInInspector]
    public iGUILabel TopBannerLabel;//limited time only
    [HideInInspector]
    public iGUILabel TopBannerFullLabel;//on discount now
    [HideInInspector]
    public iGUIImage TopBannerIcon;//timer icon goes here
    [HideInInspector]
    public iGUIContainer TopBannerSizingContainer;//just a sizing container to know the full width of the top banner section

    // bullet points
    [HideInInspector]
    public iGUIContainer DescriptionContainer;
    [HideInInspector]
    public iGUIContainer DescriptionIconContainer;
    [HideInInspector]
    public iGUIImage DescriptionIcon;
    [HideInInspector]
    public iGUIContainer DescriptionLabelContainer;
    [HideInInspector]
    public iGUILabel DescriptionLabel;
    [HideInInspector]
    public iGUIContainer FullDescriptionLabelContainer;//for full width bullet points
    [HideInInspector]
    public iGUILabel FullDescriptionLabel;

    // FB connect container
    [HideInInspector]
    public iGUIContainer FBConnectContainer;
    [HideInInspector]
    public iGUILabel FBConnectLabel;

    /// <summary>
    /// Filled by the caller before StartBulletPointCycling, which reads index 0 at once, so it
    /// needs at least one entry by then.
    /// </summary>
    public List<BulletPoint> BulletPoints = new List<BulletPoint>();

    protected LocalizationManager _localizationManager;
    protected MessageManager _messageManager;

    public StoreItemDO ItemData
    {
        get { return itemData; }
        set 
        {
            itemData = value;
            // The assigned value must be non-null; a null or empty LootBoxInfo hides the button.
            LootBoxInfoButton.enabled = !(itemData.LootBoxInfo == null || itemData.LootBoxInfo.Length == 0);
        }
    }
    public void Init()
    {
        // The large and small info buttons share their handlers, so either one toggles the
        // details.
        InfoButton.clickUpCallback  = InfoButtonSmall.clickUpCallback = CallOnClickInfo;
        InfoButton.clickDownCallback = InfoButtonSmall.clickDownCallback = RegisterClickDown;
        LootBoxInfoButton.clickUpCallback = OnLootBoxInfoClick;
        LootBoxInfoButton.clickDownCallback = RegisterClickDown;
        // The card starts in its pack-icon view; CallOnClickInfo swaps the details label in and
        // out.
        DetailsLabel.enabled = false;

        PackFtueScrim.enabled = false;

        _localizationManager = Injector.Instance.Get<LocalizationManager>();
        _messageManager = Injector.Instance.Get<MessageManager>();
    }

    /// <summary>
    /// Written only when a touch is active at press time; it is compared with the release position
    /// to tell a tap from a drag.
    /// </summary>
    private Vector2 _pressedCoords = new Vector2(0, 0);
    private const float MAX_COORD_DELTA_TO_CONSIDER_THE_TOUCH_AS_CLICK = 50f;
    void RegisterClickDown(iGUIElement caller)
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            _pressedCoords = touch.position;
        }
    }
    private bool IsUIElementDraggedAccordingToTheDifferenceOfTheFirstAndTheLastTouchCoordinates(Vector2 startCoords, Vector2 endCoords)
    {
        // A move beyond 50 on either axis counts as a drag: a press at (100, 200) and a release at
        // (130, 260) give a y delta of 60, so the click is dropped.
        return Mathf.Abs(startCoords.x - endCoords.x) > MAX_COORD_DELTA_TO_CONSIDER_THE_TOUCH_AS_CLICK ||
               Mathf.Abs(startCoords.y - endCoords.y) > MAX_COORD_DELTA_TO_CONSIDER_THE_TOUCH_AS_CLICK;
    }
    private bool IsUIElementDragged()
    {
        // With no active touch, as with mouse input, the release is always treated as a click.
        if (Input.touchCount == 0) return false;

        Touch touch = Input.GetTouch(0);
        return IsUIElementDraggedAccordingToTheDifferenceOfTheFirstAndTheLastTouchCoordinates(_pressedCoords, touch.position);
    }

    void CallOnClickInfo(iGUIElement caller)
    {
        if(IsUIElementDragged()) return;

        // Swaps between the details text and the pack icon so that only one of them is visible.
        if (DetailsLabel.enabled)
        {
            DetailsLabel.enabled = false;
            PackIcon.enabled = true;
        }
        else
        {
            DetailsLabel.enabled = true;
            PackIcon.enabled = false;
        }

        AudioPoolSystem.Instance.PlayUIInfoSound();
    }

    void OnLootBoxInfoClick(iGUIElement caller)
    {
        if (IsUIElementDragged()) return;

        AudioPoolSystem.Instance.PlayUIInfoSound();

        // Builds the localization key by putting the item's localized id in place of '#': an id of
        // ABC gives ABC_PACK_NAME.
        string packTitle = _localizationManager.Localize("#_PACK_NAME".Replace("#", itemData.GetLocalizedId()));
        // LootBoxInfo is itself a localization key; the button that leads here is enabled only
        // when it is non-empty.
        string packInfo = _localizationManager.Localize(itemData.LootBoxInfo);
        _messageManager.ShowMessage(packTitle, packInfo, null, string.Empty);
    }

    private const float BULLET_POINT_DISPLAY_SECONDS = 3f;
    private const float BULLET_POINT_FADE_SECONDS = 1f;
    /// <summary>
    /// Index into BulletPoints of the entry on screen; it wraps to 0 after the last entry.
    /// </summary>
    private int displayedBulletPoint;

    public void StartBulletPointCycling()
    {
        UpdateBulletPoint();
        // The loop never exits by itself; it ends only when Unity stops this object's coroutines,
        // for example when it is destroyed or deactivated.
        StartCoroutine(BulletPointCycler());
    }

    IEnumerator BulletPointCycler()
    {
        while (true)
        {
            // The cycler waits 3 s, starts a swap, waits 2 s more and then waits 3 s again, so a
            // swap starts every 5 s; each swap fades out over 1 s, changes the entry and fades
            // back in over 1 s.
            yield return new WaitForSeconds(BULLET_POINT_DISPLAY_SECONDS);
            CycleBulletPoint();
            yield return new WaitForSeconds(BULLET_POINT_DISPLAY_SECONDS - BULLET_POINT_FADE_SECONDS);
        }
    }

    void CycleBulletPoint()
    {
        // With zero or one entry nothing cycles, so a single bullet point stays on screen.
        if (BulletPoints.Count < 2) return;
        DescriptionContainer.fadeTo(0, BULLET_POINT_FADE_SECONDS);
        StartCoroutine(CycleCoroutine());
    }

    IEnumerator CycleCoroutine()
    {
        DescriptionContainer.fadeTo(0, BULLET_POINT_FADE_SECONDS);
        // The text is swapped only after the fade-out finishes, so the change happens while the
        // container is invisible.
        yield return new WaitForSeconds(BULLET_POINT_FADE_SECONDS);
        displayedBulletPoint++;
        if (displayedBulletPoint == BulletPoints.Count) displayedBulletPoint = 0;
        UpdateBulletPoint();
        DescriptionContainer.fadeTo(1, BULLET_POINT_FADE_SECONDS);
    }

    void UpdateBulletPoint()
    {
        // An icon selects the icon-plus-label layout; otherwise the icon layout is hidden and the
        // full-width label is used.
        if ( BulletPoints[displayedBulletPoint].iconTexture != null ) 
        {
            DescriptionIconContainer.enabled = true;
            DescriptionIcon.image = BulletPoints[displayedBulletPoint].iconTexture;

            DescriptionLabelContainer.enabled = true;
            DescriptionLabel.label.text = BulletPoints[displayedBulletPoint].displayString;

            FullDescriptionLabelContainer.enabled = false;
        }
        else
        {
            DescriptionIconContainer.enabled = false;
            DescriptionLabelContainer.enabled = false;

            FullDescriptionLabelContainer.enabled = true;
            FullDescriptionLabel.label.text = BulletPoints[displayedBulletPoint].displayString;
        }
    }
}
