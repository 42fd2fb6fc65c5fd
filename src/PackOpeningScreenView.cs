/*
 * Reveals a purchased pack one unit at a time. After the view fades in, each unit's prefab is
 * loaded, and once every unit's base and faction parts report loaded, the first unit plays through
 * the MockPackOpenControl scene animation. When an animation ends, PostPackOpeningCleanup shows at
 * most one bonus item (rune, gear, tome, potion, key or voucher) with a burst effect and swaps
 * Skip for Next/Done. OnDone then either shows the unit at _contentsIndex or leaves through Back,
 * which picks the return state from _domain.PackOpenTransitionInfo. The shown-item counters are
 * fields reset only by SetupScene, so they carry across all units of one pack. Mission updates
 * raised while the screen is up are cached and turned into achievements after each unit and on
 * hide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using iGUI;
using System;

public class PackOpeningScreenView : ScreenView
{
    /// <summary>
    /// Seconds used for the fade-in of every rune, gear and tome icon.
    /// </summary>
    private const float RUNE_FADE_IN_DURATION = .8f;
    /// <summary>
    /// Delay in seconds after a unit's animation starts before DisplayNextUnit sets InputEnabled
    /// back to true.
    /// </summary>
    private const float UI_PROHIBITION_DURATION = .6f;
    /// <summary>
    /// Bursts wait BURST_DELAY, then fade out and rotate over BURST_DURATION. Their scale rises
    /// over one BURST_HALF_DURATION and falls back over the next, so with these values the scale
    /// peaks at 2.8 s and ends at 3.8 s, together with the fade.
    /// </summary>
    private const float BURST_DELAY = 1.8f;
    private const float BURST_DURATION = 2.0f;
    private const float BURST_HALF_DURATION = 1f;
    /// <summary>
    /// Peak burst scale before rarity. Item bursts multiply it by 1 + RARITY_BURST_SCALE_MULTIPLIER
    /// × rarity, so rarity 3 gives 1.6 × 1.3 = 2.08.
    /// </summary>
    private const float BURST_SCALE = 1.6f;
    /// <summary>
    /// Also passed as the duration of the unit-details scale-in tween in PostPackOpeningCleanup.
    /// </summary>
    private const float RARITY_BURST_SCALE_MULTIPLIER = 0.1f;
    /// <summary>
    /// Degrees each burst image turns during BURST_DURATION.
    /// </summary>
    private const float BURST_ROTATE = 90f;

    [Inject] private MissionsHelper _missionsHelper;
    [Inject] private StorePurchaseHelper _storePurchaseHelper;

    /// <summary>
    /// Loaded prefab handle for each pack unit, keyed by the UnitDO object. Filled by
    /// AsyncPrefabLoadComplete and read by DisplayNextUnit to give the animation the matching
    /// prefab.
    /// </summary>
    private Dictionary<UnitDO, ResourceHandle> _packPrefabHandles = new Dictionary<UnitDO, ResourceHandle>();
    /// <summary>
    /// Every texture handle opened by the icon loads on this screen; they are released together in
    /// UIC_Hide.
    /// </summary>
    private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
    /// <summary>
    /// Index into _domain.PackContents.Units of the next unit to display. It is incremented when a
    /// unit's reveal finishes, so it equals Units.Count once the last unit has been shown.
    /// </summary>
    private int _contentsIndex;
    private PurchasingItemDO cachedPurchasingItem;
    /// <summary>
    /// Outstanding base and faction load callbacks. SetupScene sets it to two per unit and
    /// BaseOrFactionLoadedCallback counts it down.
    /// </summary>
    private int _numCallbacksLeft;
    private UnitDO _currUnitData;
    /// <summary>
    /// Scene component that plays the pack animation. It is looked up in UIC_Initialize and again
    /// in DisplayNextUnit if still missing, and it may stay null.
    /// </summary>
    private MockPackOpenControl _mpoc;
    /// <summary>
    /// Outcome of the latest purchase as recorded by OnPurchaseSucceeded or OnPurchaseFailed, and
    /// checked by OnPurchaseCompleted.
    /// </summary>
    private bool _succeeded;
    /// <summary>
    /// Mission ids from the most recent MissionStatusUpdatedEvent. Set to null once
    /// UnlockAchievements has used them or when the view hides.
    /// </summary>
    private List<string> _updatedMissionIds;

    /// <summary>
    /// Layout positions captured in UIC_OnReadyToShow. The clear and cleanup methods move the gear,
    /// tome and currency containers back here after PostPackOpeningCleanup relocates them.
    /// </summary>
    private Vector2 _defaultGearPos;
    private Vector2 _defaultTomePos;
    private Vector2 _defaultCurrencyPos;
    /// <summary>
    /// Counts of each item kind already shown across the units of this pack, plus _nextDisplayPos,
    /// the index of the layout slot the next bonus item takes in PostPackOpeningCleanup.
    /// </summary>
    private int _runesShown, _gearShown, _tomeShown, _potionsShown, _keysShown, _vouchersShown, _nextDisplayPos;
    /// <summary>
    /// Computed in PreparePurchaseState. It chooses the Buy Another label and gates that button for
    /// voucher packs.
    /// </summary>
    private bool _canUseAnotherVoucher;
    private bool _presentChangeCurrencyMessage;

    /// <summary>
    /// Texture key for the revive potion reward icon.
    /// </summary>
    private const string REVIVE_POTION_ICON = "tex.Ico_Revive";

    // Popup transitionInfo values
    public const string CURRENCY_CHANGED_TITLE_LOC_KEY = "CURRENCY_CHANGED_TITLE";
    public const string CURRENCY_CHANGED_MESSAGE_LOC_KEY = "CURRENCY_CHANGED_MESSAGE";
    public const string CLAIM_ANOTHER_LOC_KEY = "CLAIM_ANOTHER";
    public const string BUY_ANOTHER_LOC_KEY = "BUY_ANOTHER";
    /// <summary>
    /// Checked by Back: when present, MainScreenState is entered with null info instead of
    /// reopening the store popup.
    /// </summary>
    public const string CLEAN_EXIT_KEY = "PackOpeningScreenView.CleanExit";
    /// <summary>
    /// When present in the transition info, Buy Another stays disabled after the last unit.
    /// </summary>
    public const string HIDE_BUY_ANOTHER_KEY = "PackOpeningScreenView.HideBuyAnother";
    /// <summary>
    /// Read from PackOpenTransitionInfo as a bool; true keeps the squad buttons hidden after the
    /// last unit.
    /// </summary>
    public const string HIDE_NAVIGATION_KEY = "PackOpeningScreenView.HideNavigation";
    /// <summary>
    /// Back checks the four return keys in the order they are declared here and acts only on the
    /// first one present.
    /// </summary>
    public const string RETURN_TO_POST_BATTLE_FLOW = "PackOpeningScreenView.ReturnToPostBattleFlow";
    public const string RETURN_TO_ADD_ALLY_SCREEN = "PackOpeningScreenView.ReturnToAddAllyScreen";
    public const string RETURN_TO_MAIN_CAMP_SCREEN = "PackOpeningScreenView.ReturnToMainCampScreen";
    public const string RETURN_TO_CONSUME_SCREEN = "PackOpeningScreenView.ReturnToConsumeScreen";
    /// <summary>
    /// Only its presence is checked, by ReturnToMainCampScreen, to open the news feed popup.
    /// </summary>
    public const string SHOW_NEWSFEED = "PackOpeningScreenView.ShowNewsfeed";

    /****** Property ***********/
    public bool CanUseAnotherVoucher
    {
        get { return _canUseAnotherVoucher; }
    }

    public bool PresentChangeCurrencyMessage
    {
        get { return _presentChangeCurrencyMessage; }
    }

    private PackOpeningScreenElements Elements
    {
        // Casts the base class's element set to this screen's element type.
        get { return (PackOpeningScreenElements)_elements; }
    }
    /***************************/

    public override bool UIC_Initialize(UIC_Callback callback)
    {
        SetPrefab("PackOpeningScreenV");
        _mpoc = WorldSceneSystem.Instance.GetComponentInChildren<MockPackOpenControl>();
        // The subscription made here is removed in UIC_Hide.
        _domain.MissionStatus.MissionStatusUpdatedEvent += HandleMissionsUpdated;
        return base.UIC_Initialize(callback);
    }

    public override bool UIC_Destroy(UIC_Callback callback)
    {
        // Releases the animation's current prefab handle and resets the scene before the base
        // teardown runs.
        CleanupScene();
        return base.UIC_Destroy(callback);
    }

    private void PreparePurchaseState()
    {
        // Both flags are recomputed only outside an FTUE script and when the purchase has a store
        // item; otherwise they keep the values they last had.
        if (!_ftueManager.IsFtueScriptInPlay() && _domain.PurchasingItem.StoreItem != null)
        {
            // Another voucher can be claimed when the offer's currency has a voucher definition
            // and the player holds more than zero of it; the offer price is not compared.
            _canUseAnotherVoucher = _domain.PackVoucherDefinitions.GetVoucherDefinition(_domain.PurchasingItem.StoreItem.Offer.CurrencyType) != null
                && _domain.Player.CurrencyOnHand(_domain.PurchasingItem.StoreItem.Offer.CurrencyType) > 0;
            // The currency-changed message applies when no voucher is left but the item's
            // CurrencySuperType is itself a voucher currency.
            _presentChangeCurrencyMessage = !_canUseAnotherVoucher
                && _domain.PackVoucherDefinitions.GetVoucherDefinition(_domain.PurchasingItem.CurrencySuperType) != null;
        }
    }

    public override void UIC_OnReadyToShow()
    {
        base.UIC_OnReadyToShow();
        Elements.SkipButton.label.text = _localizationManager.Localize("SKIP");

        // Must run before the label below, which reads CanUseAnotherVoucher.
        PreparePurchaseState();

        Elements.BuyAnotherButton.label.text = _localizationManager.Localize(CanUseAnotherVoucher
            ? CLAIM_ANOTHER_LOC_KEY : BUY_ANOTHER_LOC_KEY);


        // Each button goes through an input-blocking wrapper; Skip uses the variant that still
        // accepts input while an FTUE script runs.
        Elements.nextButton.clickUpCallback = BlockInput(OnDone, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT");
        Elements.BuyAnotherButton.clickUpCallback = BlockInput(OnBuyAnother, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT");
        Elements.SkipButton.clickUpCallback = BlockInput_FTUEInputAllowed(OnSkip, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT");
        Elements.PackOpenTrainingButton.clickUpCallback = AsyncBlockInput(OnPackOpenTrainingButton, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT");
        // The training button is enabled once player level reaches the consume unlock level; for
        // example, level 5 with unlock level 5 enables it.
        if (_domain.Player.Level >= _domain.Player.ConsumeFeatureUnlockLevel)
        {
            Elements.PackOpenTrainingButton.enabled = true;
        }
        else
        {
            Elements.PackOpenTrainingButton.enabled = false;
        }
        Elements.PackOpenRunesButton.clickUpCallback = AsyncBlockInput(OnPackOpenRunesButton, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT");

        Elements.PackOpenSquadButton.clickUpCallback = AsyncBlockInput(OnPackOpenSquadButton, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT");

        // Records the layout positions so later resets can restore them after
        // PostPackOpeningCleanup moves these containers into layout slots.
        _defaultGearPos = Elements.GearContainer.positionAndSize.position;
        _defaultTomePos = Elements.TomeContainer.positionAndSize.position;
        _defaultCurrencyPos = Elements.PackCurrencyReward.positionAndSize.position;
        _nextDisplayPos = 0;
    }

    public override bool UIC_Show(UIC_Callback callback)
    {
        // Puts the UI into its animation state, with Next and Buy Another off and Skip on, before
        // the view shows.
        ClearUIForPackOpeningAnimation();

        // Start pack opening sound
        AudioPoolSystem.Instance.StartPackOpeningMusic();

        Elements.UnitDetailsContainer.enabled = false;
        // An empty string hides the rune badge.
        ShowRuneBadge("");
        return base.UIC_Show(callback);
    }

    public override void UIC_OnFadeInComplete()
    {
        // Loading and the first animation start only after the fade-in finishes.
        SetupScene();
    }

    public override bool UIC_Hide(UIC_Callback callback)
    {
        // Forces the animation to its end before hiding, then releases icon textures and turns
        // cached mission ids into achievements.
        if (_mpoc != null) _mpoc.SkipToEnd(true);
        ResourceCacheUtil.ReleaseAndClearResourceHandles(_textureHandles);
        UnlockAchievements();

        _domain.MissionStatus.MissionStatusUpdatedEvent -= HandleMissionsUpdated;
        _updatedMissionIds = null;

        return base.UIC_Hide(callback);
    }

    public override bool OnBackPressed()
    {
        // Back maps to Skip while the animation runs and to Next/Done afterwards. It returns true
        // even when neither button is enabled, so the press is always consumed.
        if (Elements.SkipButton.enabled)
        {
            OnSkip(null);
            return true;
        }
        if (Elements.nextButton.enabled)
        {
            OnDone(null);
            return true;
        }
        return true;
    }

    // For top UI home button
    public override bool GU_TopUIHomeButtonEnabled()
    {
        // Show the home button after the user has viewed the pack.
        bool retVal = _contentsIndex >= _domain.PackContents.Units.Count;
        // With an empty Units list this is true from the start.
        return retVal;
    }

    public void ShowRuneBadge(string numberString)
    {
        // A null or empty string hides the badge; any other string is shown as it is.
        if (!string.IsNullOrEmpty(numberString))
        {
            Elements.RuneBadgeContainer.enabled = true;
            Elements.RuneBadgeLabel.label.text = numberString;
        }
        else
        {
            Elements.RuneBadgeContainer.enabled = false;
        }
    }

    public void SetupScene()
    {
        // Resets every per-pack counter so a repeat purchase starts from the first unit and the
        // first item.
        _contentsIndex = 0;
        _runesShown = _gearShown = _tomeShown = 0;
        _potionsShown = _keysShown = _vouchersShown = 0;
        _nextDisplayPos = 0;

        _packPrefabHandles.Clear();
        // Two callbacks per unit, one for the base and one for the faction, so 3 units set 6. With
        // zero units nothing is loaded and DisplayNextUnit is never reached.
        _numCallbacksLeft = 2 * _domain.PackContents.Units.Count;
        for (var i = 0; i < _domain.PackContents.Units.Count; i++)
        {
            //cache the prefabs
            var unit = _domain.PackContents.Units[i];
            // The unit travels as the extra payload so the load callback knows which unit the
            // handle belongs to.
            List<object> extra = new List<object>();
            extra.Add(unit);
            ResourceCache.Instance.GetResource(
                unit.UnitDef.UnitPrefab, AsyncPrefabLoadComplete, null, null, extra);
        }

        // Save off a snapshot
        var itemId = _domain.PurchasingItem.ItemId;
        // The purchase is snapshotted only for unit packs bought with game currency, because later
        // store lookups for Buy Another read cachedPurchasingItem.
        if (itemId != null && _domain.Store.StoreItems.ContainsKey(itemId))
        {
            var itemType = _domain.Store.StoreItems[itemId].ItemType;
            if (itemType == (int)StoreItemType.CurrencyPack)
            {
                cachedPurchasingItem = _domain.PurchasingItem.copy();
            }
        }
    }

    /// <summary>
    /// Each unit's prefab arrives here. The handle is stored under its unit, then the base and
    /// faction loads start, and each of them reports to BaseOrFactionLoadedCallback.
    /// </summary>
    private void AsyncPrefabLoadComplete(ResourceHandle resHandle, List<object> extraPayload)
    {
        GameObject obj = resHandle.Get() as GameObject;
        obj.SetActive(true);

        UnitDO unit = (UnitDO)extraPayload[0];
        // Dictionary.Add throws if the same UnitDO object appears twice in Units, so each entry
        // must be a distinct object.
        _packPrefabHandles.Add(unit, resHandle);
        UnitActionsController unitActions = obj.GetComponent<UnitActionsController>();
        unitActions.unitCharacterBase.SetUnitBasePrefabName(
            unit.UnitDef.BasePrefab, BaseOrFactionLoadedCallback);
        unitActions.unitCharacterBase.SetFactionPrefabName(
            unit.UnitDef.FactionPrefab, BaseOrFactionLoadedCallback);
        //make sure the melee interaction is setup properly for FTUE
        //SetMeleeAndRangedPressCallback makes both melee and ranged work for tapping, while SetMeleePressCallback only allows melee
        unitActions.interactionHandler.SetMeleePressCallback();
    }

    //this is called twice per each shown unit, since both base and faction can take different amounts of time to load
    //we don't want to proceed with displaying a new unit until this function has been called enough
    private void BaseOrFactionLoadedCallback()
    {
        // The countdown spans all units, so no unit is displayed until every unit's base and
        // faction have loaded; with 2 units, the fourth callback triggers the first display.
        _numCallbacksLeft--;
        if (_numCallbacksLeft <= 0
            //sometime one of the base/faction callbacks get called before the complete unit prefab is loaded
            //just wait for the entire handle callback before we start displaying
            && _packPrefabHandles.Count == _domain.PackContents.Units.Count)
        {
            DisplayNextUnit();
        }
    }

    /// <summary>
    /// Resets the screen to its animation state. Next and Buy Another are off, Skip is on, every
    /// item image and burst is hidden, and the movable containers return to their recorded
    /// defaults.
    /// </summary>
    public void ClearUIForPackOpeningAnimation()
    {
        Elements.NextButtonsContainer.enabled = true;
        Elements.SquadButtonsContainer.enabled = false;

        Elements.nextButton.enabled = false;
        Elements.BuyAnotherButton.enabled = false;
        Elements.SkipButton.enabled = true;
        Elements.UnitDetailsContainer.enabled = false;

        Elements.RuneImage.enabled = false;
        Elements.RuneBurstImage.enabled = false;

        Elements.GearContainer.setPosition(_defaultGearPos);
        Elements.GearImage.enabled = false;
        Elements.GearBurstImage.enabled = false;

        Elements.TomeContainer.setPosition(_defaultTomePos);
        Elements.TomeImage.enabled = false;
        Elements.TomeBurstImage.enabled = false;

        Elements.PackCurrencyReward.setPosition(_defaultCurrencyPos);
        Elements.PackCurrencyReward.enabled = false;
        Elements.PackCurrencyBurstImage.enabled = false;

        _nextDisplayPos = 0;
    }

    /// <summary>
    /// Shows Units[_contentsIndex], hands its prefab to the animation, and has
    /// PostPackOpeningCleanup run when the animation reports it is done.
    /// </summary>
    private void DisplayNextUnit()
    {
        //clear it out
        ClearUIForPackOpeningAnimation();

        // Stops tweens and coroutines still running on each burst image, so a burst started for
        // the previous unit does not keep animating over this one.
        iTweeniGUI.Stop(Elements.RuneBurstImage.gameObject);
        Elements.RuneBurstImage.StopAllCoroutines();

        iTweeniGUI.Stop(Elements.GearBurstImage.gameObject);
        Elements.GearBurstImage.StopAllCoroutines();
        Elements.GearContainer.setPosition(_defaultGearPos);

        iTweeniGUI.Stop(Elements.TomeBurstImage.gameObject);
        Elements.TomeBurstImage.StopAllCoroutines();
        Elements.TomeContainer.setPosition(_defaultTomePos);

        iTweeniGUI.Stop(Elements.PackCurrencyBurstImage.gameObject);
        Elements.PackCurrencyBurstImage.StopAllCoroutines();
        Elements.PackCurrencyReward.setPosition(_defaultCurrencyPos);

        // Callers reach this only while _contentsIndex is below Units.Count: OnDone checks it, and
        // the load countdown starts at index 0 only when there are units.
        UnitDO nextUnit = _domain.PackContents.Units[_contentsIndex];

        Elements.UnitDetails.ShowBaseUnit(nextUnit.UnitDef);
        Elements.UnitDetails.ReadOnlySlots = true;
        _nextDisplayPos = 0;

        // If _mpoc was null at start, make one last attempt to find it.
        if (_mpoc == null)
        {
            _mpoc = WorldSceneSystem.Instance
                    .GetComponentInChildren<MockPackOpenControl>();
        }

        // Without the animation component, the reveal step runs at once, so the bonus item and
        // Next still appear.
        if (_mpoc != null)
        {
            List<ResourceHandle> resourceHandles = new List<ResourceHandle>();
            resourceHandles.Add(_packPrefabHandles[nextUnit]);
            _mpoc.InitializeAndPlay(resourceHandles.ToArray(), PostPackOpeningCleanup);
        }
        else
        {
            this.LogError("PackOpeningScreenView: _mpoc == null");
            PostPackOpeningCleanup();
        }
        // Input comes back on UI_PROHIBITION_DURATION seconds after the animation starts.
        _coroutineCreator.DelayAction(() => InputEnabled = true, UI_PROHIBITION_DURATION);
    }

    /// <summary>
    /// Runs when a unit's animation ends. Only one branch of the chain runs, so each reveal shows
    /// at most one bonus item, picked in the order rune, gear, tome, then potion, key or voucher;
    /// with N units, at most N such items appear for the pack.
    /// </summary>
    private void PostPackOpeningCleanup()
    {
        // Slot positions indexed by _nextDisplayPos. DisplayNextUnit resets that index to 0 just
        // before, so the item shown lands on slot 0, the rune container's position.
        Vector2[] nextDisplayLayout = new Vector2[]
        {
            Elements.RuneContainer.positionAndSize.position,
            _defaultGearPos,
            _defaultTomePos
        };
        if (_runesShown < _domain.PackContents.Runes.Count)
        {
            Elements.SquadButtonsContainer.enabled = true;

            RuneDO rune = _domain.PackContents.Runes[_runesShown];
            ResourceCacheUtil.LoadTextureIntoIGUIImage(rune.Icon, Elements.RuneImage, _textureHandles);
            Elements.RuneImage.enabled = true;
            Elements.RuneImage.opacity = 0.0f;
            // The icon fades in right away over RUNE_FADE_IN_DURATION, while the burst behind it
            // waits BURST_DELAY.
            Elements.RuneImage.fadeTo(0f, 1f, 0f, RUNE_FADE_IN_DURATION);

            //rare runes get a larger burst
            float scale = BURST_SCALE * (1f + RARITY_BURST_SCALE_MULTIPLIER * rune.Rarity);
            // Rarity 2 gives a burst scale of 1.6 × (1 + 0.2) = 1.92.
            Elements.RuneBurstImage.enabled = true;
            Elements.RuneBurstImage.opacity = 0.0f;
            Elements.RuneBurstImage.fadeTo(1f, 0, BURST_DELAY, BURST_DURATION, iTweeniGUI.EaseType.easeInExpo);
            Elements.RuneBurstImage.rotateTo(0f, BURST_ROTATE, BURST_DELAY, BURST_DURATION, iTweeniGUI.EaseType.linear);
            // Two scale tweens back to back: from 1 up to scale over the first half, then back to
            // 1 starting when the first ends.
            Elements.RuneBurstImage.scaleTo(1f, scale, BURST_DELAY, BURST_HALF_DURATION, iTweeniGUI.EaseType.linear);
            Elements.RuneBurstImage.scaleTo(scale, 1f, BURST_DELAY + BURST_HALF_DURATION, BURST_HALF_DURATION, iTweeniGUI.EaseType.linear);

            _runesShown++; _nextDisplayPos++;
        }
        else if (_gearShown < _domain.PackContents.Gear.Count)
        {
            Elements.SquadButtonsContainer.enabled = true;

            GearDO gear = _domain.PackContents.Gear[_gearShown];
            // Gear shows its rarity frame on composite layer 0 under the gear icon.
            ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(RarityUtils.GetGearRarityFrame(gear.Rarity), Elements.GearImage, 0, _textureHandles);
            ResourceCacheUtil.LoadTextureIntoIGUIImage(gear.Icon, Elements.GearImage, _textureHandles);
            Elements.GearImage.enabled = true;
            Elements.GearImage.opacity = 0.0f;
            Elements.GearImage.fadeTo(0f, 1f, 0f, RUNE_FADE_IN_DURATION);

            //rare gear gets a larger burst
            float scale = BURST_SCALE * (1f + RARITY_BURST_SCALE_MULTIPLIER * (int)gear.Rarity);
            // The gear rarity enum is cast to int, so a value of 4 gives 1.6 × 1.4 = 2.24.
            Elements.GearBurstImage.enabled = true;
            Elements.GearBurstImage.opacity = 0.0f;
            Elements.GearBurstImage.fadeTo(1f, 0f, BURST_DELAY, BURST_DURATION, iTweeniGUI.EaseType.easeInExpo);
            Elements.GearBurstImage.rotateTo(0f, BURST_ROTATE, BURST_DELAY, BURST_DURATION, iTweeniGUI.EaseType.linear);
            Elements.GearBurstImage.scaleTo(1f, scale, BURST_DELAY, BURST_HALF_DURATION, iTweeniGUI.EaseType.linear);
            Elements.GearBurstImage.scaleTo(scale, 1f, BURST_DELAY + BURST_HALF_DURATION, BURST_HALF_DURATION, iTweeniGUI.EaseType.linear);

            // Moves the gear box onto the current layout slot instead of its default spot.
            Elements.GearContainer.setPosition(nextDisplayLayout[_nextDisplayPos]);
            _gearShown++; _nextDisplayPos++;
        }
        else if (_tomeShown < _domain.PackContents.TomeCount)
        {
            Elements.SquadButtonsContainer.enabled = true;

            ResourceCacheUtil.LoadTextureIntoIGUIImage("tex.tomeofascension", Elements.TomeImage, _textureHandles);
            Elements.TomeImage.enabled = true;
            Elements.TomeImage.opacity = 0.0f;
            Elements.TomeImage.fadeTo(0f, 1f, 0f, RUNE_FADE_IN_DURATION);

            //tome of ascension is the rarest item we can receive
            float scale = BURST_SCALE * (1f + RARITY_BURST_SCALE_MULTIPLIER * 6);
            // The fixed rarity 6 gives 1.6 × 1.6 = 2.56, the largest burst on this screen.
            Elements.TomeBurstImage.enabled = true;
            Elements.TomeBurstImage.opacity = 0.0f;
            Elements.TomeBurstImage.fadeTo(1f, 0f, BURST_DELAY, BURST_DURATION, iTweeniGUI.EaseType.easeInExpo);
            Elements.TomeBurstImage.rotateTo(0f, BURST_ROTATE, BURST_DELAY, BURST_DURATION, iTweeniGUI.EaseType.linear);
            Elements.TomeBurstImage.scaleTo(1f, scale, BURST_DELAY, BURST_HALF_DURATION, iTweeniGUI.EaseType.linear);
            Elements.TomeBurstImage.scaleTo(scale, 1f, BURST_DELAY + BURST_HALF_DURATION, BURST_HALF_DURATION, iTweeniGUI.EaseType.linear);

            Elements.TomeContainer.setPosition(nextDisplayLayout[_nextDisplayPos]);
            _tomeShown++; _nextDisplayPos++;
        }
        else if (_nextDisplayPos <= 2)
        {
            // Potion, key and voucher rewards share one PackCurrencyReward widget, moved to the
            // current slot, and at most one of them is shown per call.
            bool showRewardBurst = false;
            Elements.PackCurrencyReward.setPosition(nextDisplayLayout[_nextDisplayPos]);

            // show revive potion next if its in the pack
            if (_potionsShown < _domain.PackContents.PotionCount)
            {
                ResourceCacheUtil.LoadTextureIntoIGUIImage(REVIVE_POTION_ICON,
                    Elements.PackCurrencyReward_Icon, _textureHandles);
                Elements.PackCurrencyReward_Icon.setColor(Color.white);
                Elements.PackCurrencyReward_Icon.hoverColor = Color.white;
                Elements.PackCurrencyReward_Amount.setColor(Color.white);
                Elements.PackCurrencyReward_Amount.label.text =
                    _domain.PackContents.PotionCount.ToString();
                Elements.PackCurrencyReward_Amount.enabled =
                    _domain.PackContents.PotionCount > 1;
                Elements.PackCurrencyReward.enabled = true;

                // All potions show as one icon at once: the counter jumps by PotionCount, and the
                // amount label appears only for 2 or more.
                _potionsShown += _domain.PackContents.PotionCount;
                _nextDisplayPos++;
                showRewardBurst = true;
            }
            else if (_keysShown < _domain.PackContents.Keys.Count)
            {
                // The key's icon and tint come from its definition, looked up by id; the amount is
                // the quantity in that pack entry.
                NexusKeyDefinitionDO key = _domain.NexusKeyDefinitions.GetKeyDefinition(_domain.PackContents.Keys[_keysShown].Id);

                ResourceCacheUtil.LoadTextureIntoIGUIImage(key.LargeIcon, Elements.PackCurrencyReward_Icon, _textureHandles);
                Elements.PackCurrencyReward_Icon.setColor(key.TintColor);
                Elements.PackCurrencyReward_Icon.hoverColor = key.TintColor;
                Elements.PackCurrencyReward_Amount.setColor(Color.white);
                Elements.PackCurrencyReward_Amount.label.text = _domain.PackContents.Keys[_keysShown].Quantity.ToString();
                Elements.PackCurrencyReward.enabled = true;

                _keysShown++; _nextDisplayPos++;
                showRewardBurst = true;
            }
            else if (_vouchersShown < _domain.PackContents.Vouchers.Count)
            {
                // The voucher's icon comes from its definition, looked up by id; the amount is the
                // quantity in that pack entry.
                PackVoucherDefinitionDO voucher = _domain.PackVoucherDefinitions.GetVoucherDefinition(_domain.PackContents.Vouchers[_vouchersShown].Id);
                ResourceCacheUtil.LoadTextureIntoIGUIImage(voucher.LargeIcon, Elements.PackCurrencyReward_Icon, _textureHandles);
                Elements.PackCurrencyReward_Icon.setColor(Color.white);
                Elements.PackCurrencyReward_Icon.hoverColor = Color.white;
                Elements.PackCurrencyReward_Amount.setColor(Color.white);
                Elements.PackCurrencyReward_Amount.label.text = _domain.PackContents.Vouchers[_vouchersShown].Quantity.ToString();
                Elements.PackCurrencyReward.enabled = true;

                _vouchersShown++; _nextDisplayPos++;
                showRewardBurst = true;
            }
            // The currency burst uses plain BURST_SCALE, with no rarity factor.
            if (showRewardBurst)
            {
                Elements.PackCurrencyBurstImage.enabled = true;
                Elements.PackCurrencyBurstImage.opacity = 0.0f;
                Elements.PackCurrencyBurstImage.fadeTo(1f, 0f, BURST_DELAY, BURST_DURATION, iTweeniGUI.EaseType.easeInExpo);
                Elements.PackCurrencyBurstImage.rotateTo(0f, BURST_ROTATE, BURST_DELAY, BURST_DURATION, iTweeniGUI.EaseType.linear);
                Elements.PackCurrencyBurstImage.scaleTo(1f, BURST_SCALE, BURST_DELAY, BURST_HALF_DURATION, iTweeniGUI.EaseType.linear);
                Elements.PackCurrencyBurstImage.scaleTo(BURST_SCALE, 1f, BURST_DELAY + BURST_HALF_DURATION, BURST_HALF_DURATION, iTweeniGUI.EaseType.linear);
            }
        }

        // Hide/disable UI until the rune animates
        _contentsIndex++;
        // With 3 units, the third reveal makes _contentsIndex 3, so Next becomes Done and the
        // end-of-pack setup below runs.
        bool isPostContents = _contentsIndex >= _domain.PackContents.Units.Count;

        // Unit details pop in from scale 0 with a bounce ease.
        Elements.UnitDetailsContainer.enabled = true;
        Elements.UnitDetailsContainer.setScale(0f);
        Elements.UnitDetailsContainer.scaleTo(Vector2.one, RARITY_BURST_SCALE_MULTIPLIER,
            iTweeniGUI.EaseType.easeOutBounce);

        Elements.nextButton.enabled = true;
        // Skip turns off once a reveal has finished; from here only Next/Done advances.
        Elements.SkipButton.enabled = false;

        FTUEManager.Instance.HandleStateEventForFtue(FtueScriptEvents.UnitPurchaseNextButtonAppeared);

        Elements.nextButton.label.text = _localizationManager.Localize(isPostContents ? "DONE" : "NEXT");

        if (isPostContents)
        {
            _ftueManager.HandleStateEventForFtue(FtueScriptEvents.UnitPurchaseFinished);

            // Buy Another can appear only outside an FTUE script and when HIDE_BUY_ANOTHER_KEY is
            // absent; otherwise it stays disabled from the clear step.
            if (!_ftueManager.IsFtueScriptInPlay() && !HasTransitionInfoItem(HIDE_BUY_ANOTHER_KEY))
            {
                // Removing the button for vouchers as Store Team has made the entire
                //  pack into a single offer.
                bool isVoucherPack = _domain.PurchasingItem.StoreItem != null
                    && _domain.PackVoucherDefinitions.GetVoucherDefinition(
                        _domain.PurchasingItem.StoreItem.Offer.CurrencyType) != null;
                // A voucher pack also needs CanUseAnotherVoucher, so a voucher pack with zero
                // vouchers left keeps the button hidden even when CanPurchaseAgain is true.
                Elements.BuyAnotherButton.enabled = _domain.PackContents.CanPurchaseAgain
                    && (!isVoucherPack || CanUseAnotherVoucher);
            }


            bool isHidingNavigation = false;
            // If the key is missing, navigation stays shown.
            if (_domain.PackOpenTransitionInfo.TransitionInfo.ContainsKey(HIDE_NAVIGATION_KEY))
            {
                isHidingNavigation = (bool)_domain.PackOpenTransitionInfo.TransitionInfo[HIDE_NAVIGATION_KEY];
            }

            if (isHidingNavigation)
            {
                Elements.SquadButtonsContainer.enabled = false;
            }
            else
            {
                //enable squad button if we are root state
                Elements.SquadButtonsContainer.enabled = true;
                ShowRuneBadge(_domain.Runes.GetNumberOfRunesToShowOnBadgeString());
            }

            // The currency-changed message appears only alongside an enabled Buy Another button.
            if (PresentChangeCurrencyMessage && Elements.BuyAnotherButton.enabled)
            {
                _messageManager.ShowMessage(CURRENCY_CHANGED_TITLE_LOC_KEY, CURRENCY_CHANGED_MESSAGE_LOC_KEY,
                                            null, string.Empty, false, false);
            }
        }

        GlobalTopUiView gtuv = UIC.GetView<GlobalTopUiView>();
        // The top UI home button turns on only after the last unit.
        if (gtuv != null) gtuv.HomeButtonActive = isPostContents;
        // Achievements for missions updated during this reveal are granted now.
        UnlockAchievements();
    }

    /// <summary>
    /// Returns null when the cached item id is no longer in the store.
    /// </summary>
    private StoreItemDO GetCachedStoreItem()
    {
        StoreItemDO storeItem = null;
        _domain.Store.StoreItems.TryGetValue(cachedPurchasingItem.ItemId, out storeItem);
        return storeItem;
    }

    /// <summary>
    /// Gem offers always count as affordable; otherwise the price must not exceed the balance, so
    /// price 100 with 80 on hand returns false.
    /// </summary>
    private bool CanUserPurchasePackAgain()
    {
        StoreItemDO storeItem = GetCachedStoreItem();
        return storeItem.Offer.CurrencyType == (int)CurrencyEnum.Gems
            || storeItem.Offer.Price <= _domain.Player.CurrencyOnHand(storeItem.Offer.CurrencyType);
    }

    /// <summary>
    /// Clears the previous reveal's effects and hides navigation, then starts a new purchase of the
    /// cached store item, tagged with this screen's purchase location.
    /// </summary>
    private void OnBuyAnother(iGUIElement element)
    {
        // Clear pack opening created FX.
        WorldSceneSystem.Instance.ClearEffects();

        // Rewinds the unit index, so GU_TopUIHomeButtonEnabled reports false again.
        _contentsIndex = 0;
        Elements.NextButtonsContainer.enabled = false;
        Elements.SquadButtonsContainer.enabled = false;
        Elements.nextButton.enabled = false;

        StoreManager.GetStoreInstance().Purchase(GetCachedStoreItem().Id, PurchaseLocationEnum.PackOpeningScreenView);
    }


    private void OnPurchaseSucceeded()
    {
        _succeeded = true;
    }

    private void OnPurchaseFailed(string s)
    {
        _succeeded = false;
        AudioPoolSystem.Instance.PlayUIErrorSound();
    }

    /// <summary>
    /// A completed purchase reloads the screen only if the last outcome was success: the current
    /// scene is cleaned up and SetupScene loads the new pack contents.
    /// </summary>
    private void OnPurchaseCompleted()
    {
        if (!_succeeded)
        {
            return;
        }
        CleanupScene();
        SetupScene();
    }

    /// <summary>
    /// Training, runes and squad buttons each leave for their own state with null info.
    /// </summary>
    private void OnPackOpenTrainingButton(iGUIElement element = null)
    {
        StateController.Instance.EnterState<ConsumeSelectState>(null, BusyOverlay.BusyOverlayMode.existing, 0f, "CLICKCATCHER_WAIT");
    }

    private void OnPackOpenRunesButton(iGUIElement element)
    {
        StateController.Instance.EnterState<RunesScreenState>(null, BusyOverlay.BusyOverlayMode.existing, 0f, "CLICKCATCHER_WAIT");
    }

    private void OnPackOpenSquadButton(iGUIElement element = null)
    {
        StateController.Instance.EnterState<EditFormationScreenState>(null, BusyOverlay.BusyOverlayMode.existing, 0f, "CLICKCATCHER_WAIT");
    }

    private void OnNextButton(iGUIElement element = null)
    {
        // simulate a tap on the next button
        OnDone(null);
    }

    /// <summary>
    /// Releases the animation's current prefab handle and clears effects, then shows the next unit
    /// or leaves.
    /// </summary>
    private void OnDone(iGUIElement element)
    {
        if (_mpoc != null && _mpoc.currentUnitPrefabHandle != null)
        {
            _mpoc.currentUnitPrefabHandle.Release();
        }

        AudioPoolSystem.Instance.PlayUIButtonClick();

        // Reset unit model and combat FX.
        WorldSceneSystem.Instance.ClearEffects();
        if (_contentsIndex < _domain.PackContents.Units.Count)
        {
            DisplayNextUnit();
        }
        else
        {
            Back();
        }
    }

    /// <summary>
    /// Skip does nothing until the animation reports it is ready to jump to its end.
    /// </summary>
    private void OnSkip(iGUIElement element)
    {
        // Allowing pack open animation to be skipped only after the rune appears to prevent crash bugs.
        if (_mpoc != null && _mpoc.IsReadyForSkipToEnd())
        {
            AudioPoolSystem.Instance.PlayUIButtonClick();
            _mpoc.SkipToEnd();
        }
    }

    /// <summary>
    /// Hides every reward visual, restores default positions and the badge, then releases the
    /// animation prefab and cleans up the animation control. It runs on destroy and before a reload
    /// after a repeat purchase.
    /// </summary>
    public void CleanupScene()
    {
        //place in specific ending places
        Elements.RuneImage.enabled = false;
        Elements.RuneBurstImage.enabled = false;
        Elements.GearImage.enabled = false;
        Elements.GearBurstImage.enabled = false;
        Elements.GearContainer.setPosition(_defaultGearPos);
        Elements.TomeImage.enabled = false;
        Elements.TomeBurstImage.enabled = false;
        Elements.TomeContainer.setPosition(_defaultTomePos);
        Elements.PackCurrencyReward.setPosition(_defaultCurrencyPos);
        Elements.PackCurrencyReward.enabled = false;
        Elements.UnitDetailsContainer.enabled = false;
        _nextDisplayPos = 0;

        ShowRuneBadge("");

        if (_mpoc != null)
        {
            if (_mpoc.currentUnitPrefabHandle != null)
            {
                _mpoc.currentUnitPrefabHandle.Release();
            }
            _mpoc.Cleanup();
        }
    }

    /// <summary>
    /// Picks where to go when the pack is done. Return keys are checked in a fixed order and only
    /// the first one present counts; if its value is false, Back returns with no state change.
    /// </summary>
    private void Back()
    {
        Hashtable transitionInfo = _domain.PackOpenTransitionInfo.TransitionInfo;

        // Go back. Try to end up where we started.
        if (transitionInfo.ContainsKey(RETURN_TO_POST_BATTLE_FLOW))
        {
            bool returnToPostBattleFlow = (bool)transitionInfo[RETURN_TO_POST_BATTLE_FLOW];
            if (returnToPostBattleFlow)
            {
                ReturnToBattleFlow(transitionInfo);
            }
        }
        else if (transitionInfo.ContainsKey(RETURN_TO_ADD_ALLY_SCREEN))
        {
            bool returnToAddAllyScreen = (bool)transitionInfo[RETURN_TO_ADD_ALLY_SCREEN];
            if (returnToAddAllyScreen)
            {
                ReturnToAddAllyScreen(transitionInfo);
            }
        }
        else if (transitionInfo.ContainsKey(RETURN_TO_MAIN_CAMP_SCREEN))
        {
            bool returnToMainCampScreen = (bool)transitionInfo[RETURN_TO_MAIN_CAMP_SCREEN];
            if (returnToMainCampScreen)
            {
                ReturnToMainCampScreen(transitionInfo);
            }
        }
        else if (transitionInfo.ContainsKey(RETURN_TO_CONSUME_SCREEN))
        {
            bool returnToConsumeScreen = (bool)transitionInfo[RETURN_TO_CONSUME_SCREEN];
            if (returnToConsumeScreen)
            {
                ReturnToConsumeScreen(transitionInfo);
            }
        }
        else
        {
            // With no return key, the main screen is entered and reopens the store tabs popup,
            // unless CLEAN_EXIT_KEY is set, in which case null info is passed.
            Hashtable mainScreenInfo = null;
            // There are few cases where just going HomeScreenState again isn't best.
            // If at this point we havent set a transition yet, then show home settings.
            if (!HasTransitionInfoItem(CLEAN_EXIT_KEY))
            {
                mainScreenInfo = new Hashtable() {
                    { "initMainScreenPopup", "StoreTabsPopupView" },
                    {"IgnoreChimeKey", true}
                };
                // Store open has a tab it needs to return to.
                if (transitionInfo.ContainsKey("OpenTabKey"))
                {
                    // Carries the store tab across so the popup reopens on it.
                    mainScreenInfo.Add("OpenTabKey", transitionInfo["OpenTabKey"]);
                }
            }
            _stateController.EnterState<MainScreenState>(mainScreenInfo, BusyOverlay.BusyOverlayMode.rotatingTips);
        }
    }

    /// <summary>
    /// Picks the next post-battle view: player level-up first, then unit level-ups, then event
    /// rewards or battle results. The transition info is cleared at the end in every case.
    /// </summary>
    private void ReturnToBattleFlow(Hashtable transitionInfo)
    {
        BattleMode battleMode = BattleMode.NONE;
        if (transitionInfo.ContainsKey(BattleMatchmakingScreenView.BATTLE_MODE_INFO_KEY))
        {
            var mode = transitionInfo[BattleMatchmakingScreenView.BATTLE_MODE_INFO_KEY];
            // A null mode value falls back to NONE; a missing key is logged and also leaves NONE.
            battleMode = mode != null ? (BattleMode)mode : BattleMode.NONE;
        }
        else
        {
            this.LogError("TransitionInfo didn't contain necessary key: BattleMatchmakingScreenView.BATTLE_MODE_INFO_KEY");
        }

        // Get the current game event from the transitionInfo
        GameEventDO currentGameEvent = null;
        if (transitionInfo.ContainsKey(GameEventDO.CURRENT_GAME_EVENT_KEY))
        {
            currentGameEvent = transitionInfo[GameEventDO.CURRENT_GAME_EVENT_KEY] as GameEventDO;
        }
        else
        {
            this.LogError("TransitionInfo didn't contain necessary key: GameEventDO.CURRENT_GAME_EVENT_KEY");
        }

        if (_domain.Leveling.PlayerLevelPre < _domain.Leveling.PlayerLevelPost)
        {
            UIC.ShowView<PlayerLevelUpPopupView>(transitionInfo);
        }
        else if (_domain.Leveling.AnyUnitsLevelingUp())
        {
            StateController.Instance.EnterState<LevelUpScreenState>(transitionInfo, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT");
        }
        else
        {
            if (battleMode == BattleMode.PVP_EVENT)
            {
                // The event rewards popup needs both a current event and at least one banner
                // award; otherwise plain results are shown.
                if (currentGameEvent != null && _domain.BattleResult.EventBannerAchievementAwards.Count != 0)
                {
                    UIC.ShowView<PVPEventRewardsPopupView>(transitionInfo);
                }
                else
                {
                    UIC.ShowView<BattleResultsPopupView>(transitionInfo);
                }
            }
            else
            {
                UIC.ShowView<BattleResultsPopupView>(transitionInfo);
            }
        }

        _domain.PackOpenTransitionInfo.Clear();
    }

    private void ReturnToAddAllyScreen(Hashtable transitionInfo)
    {
        Hashtable mainScreenInfo = new Hashtable() {
            { "initMainScreenPopup", "AllyScreenView" }
        };

        // There is an optional flag about switching to a different tab.
        if (transitionInfo.ContainsKey("AllyPopupView.OpenTabWhenViewOpens"))
        {
            mainScreenInfo.Add("AllyPopupView.OpenTabWhenViewOpens", transitionInfo["AllyPopupView.OpenTabWhenViewOpens"]);
        }


        StateController.Instance.EnterState<MainScreenState>(mainScreenInfo, BusyOverlay.BusyOverlayMode.rotatingTips);
        _domain.PackOpenTransitionInfo.Clear();
    }

    private void ReturnToMainCampScreen(Hashtable transitionInfo)
    {
        Hashtable mainScreenInfo = new Hashtable();
        // Only the key's presence matters and its value is not read. Without it, the main screen
        // opens with an empty info table.
        if (transitionInfo.ContainsKey(SHOW_NEWSFEED))
        {
            // Go to MainScreenState then to NewsFeedPopupView
            mainScreenInfo.Add("initMainScreenPopup", "NewsFeedPopupView");
        }
        StateController.Instance.EnterState<MainScreenState>(mainScreenInfo, BusyOverlay.BusyOverlayMode.rotatingTips);
        _domain.PackOpenTransitionInfo.Clear();
    }

    private void ReturnToConsumeScreen(Hashtable transitionInfo)
    {
        // The transition info is not forwarded; the consume screen starts with null info.
        StateController.Instance.EnterState<ConsumeSelectState>(null, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT");
        _domain.PackOpenTransitionInfo.Clear();
    }

    private void GotToGemStore()
    {
        // Opens the store popup and switches it to its gems page.
        StoreTabsPopupView view = UIC.ShowView<StoreTabsPopupView>();
        view.SwitchToGemsPage(true);
    }

    /// <summary>
    /// Each event replaces the earlier list rather than merging with it.
    /// </summary>
    private void HandleMissionsUpdated(List<string> updatedMissionIds)
    {
        //cache this to unlock achievements later
        _updatedMissionIds = updatedMissionIds;
    }

    /// <summary>
    /// Grants achievements for the cached ids once, then drops them so a later call does not grant
    /// them again.
    /// </summary>
    private void UnlockAchievements()
    {
        //unlock any new achievements that we've gotten from opening packs
        if (_updatedMissionIds != null && _updatedMissionIds.Count > 0)
        {
            _missionsHelper.UnlockAchievementsForMissionIds(_updatedMissionIds);
            _updatedMissionIds = null;
        }
    }

    /// <summary>
    /// Maps FTUE highlight targets to elements; the Next target resolves to Skip while the
    /// animation is still running.
    /// </summary>
    public override MonoBehaviour GetElementForFtue(FtueHighlightedElements elementType)
    {
        switch (elementType)
        {
            case FtueHighlightedElements.PackOpenScreen_SquadButton: { return Elements.PackOpenSquadButton; }
            case FtueHighlightedElements.PackOpenScreen_ConsumeButton: { return Elements.PackOpenTrainingButton; }
            case FtueHighlightedElements.PackOpenScreen_RuneIcon: { return Elements.RuneImage; }
            case FtueHighlightedElements.PackOpenScreen_NextButton:
                {
                    // skip the pack open rune animation
                    if (Elements.nextButton.enabled)
                    {
                        return Elements.nextButton;
                    }
                    else
                    {
                        return Elements.SkipButton;
                    }
                }
            case FtueHighlightedElements.None:
            default: { return null; }
        }
    }

    /// <summary>
    /// For the Next target while Next is disabled, the calls run skip, next, skip. The method
    /// returns true for every type, including unhandled ones.
    /// </summary>
    public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
    {
        switch (elementType)
        {
            case FtueHighlightedElements.PackOpenScreen_SquadButton: { OnPackOpenSquadButton(); break; }
            case FtueHighlightedElements.PackOpenScreen_ConsumeButton: { OnPackOpenTrainingButton(); break; }
            case FtueHighlightedElements.PackOpenScreen_NextButton:
                {
                    // skip the pack open rune animation
                    if (Elements.nextButton.enabled)
                    {
                        OnNextButton();
                    }
                    else
                    {
                        OnSkip(null);
                        OnNextButton();
                        OnSkip(null);
                    }
                    break;
                }
        }
        return true;
    }

    /// <summary>
    /// Rune highlight: a scrim fades to toOpacity, the rune container is raised one layer above the
    /// scrim so it stays visible, the global top UI fades too, and a glow pulses on the rune.
    /// </summary>
    public override void HighlightElementForFtue(FtueHighlightedElements elementType, float toOpacity, float duration)
    {
        switch (elementType)
        {
            case FtueHighlightedElements.PackOpenScreen_RuneIcon:
                {
                    Elements.PackOpeningFtueScrim.enabled = true;
                    Elements.PackOpeningFtueScrim.fadeTo(0f, toOpacity, 0f, duration);
                    Elements.RuneContainer.setLayer(Elements.PackOpeningFtueScrim.layer + 1);
                    GlobalUi.Instance.Top.FadeForFtue(true, duration, toOpacity);

                    Elements.RuneFtueGlow.enabled = true;
                    UIUtils.PulseElement(Elements.RuneFtueGlow, .25f, toOpacity, .75f);
                    break;
                }
        }
    }

    /// <summary>
    /// Undoes the rune highlight and puts the rune container back on layer 0.
    /// </summary>
    public override void ResetElementHighlightForFtue(FtueHighlightedElements elementType)
    {
        switch (elementType)
        {
            case FtueHighlightedElements.PackOpenScreen_RuneIcon:
                {
                    Elements.PackOpeningFtueScrim.enabled = false;
                    GlobalUi.Instance.Top.FadeForFtue(false, 0, 0);
                    Elements.RuneContainer.setLayer(0);
                    Elements.RuneFtueGlow.enabled = false;
                    break;
                }
        }
    }
}
