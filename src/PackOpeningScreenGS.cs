/*
 * Runs the screen that plays the opening of a purchased unit pack, shows the first unit's stats
 * and lets the player buy another pack or move on to other screens. Two waiters gate startup: the
 * load waiter fires OnLoadFinished once both ViewReady and OnEnter have run, and the show waiter
 * fires FadeInScreen once OnEnter, OnShow and OnLoadFinished have all run. After the fade-in,
 * SetupScene requests every unit prefab asynchronously. Once all of them have loaded, the
 * pack-open control plays them and calls ReadyForCleanup, which reveals the details panel and the
 * navigation buttons. Buying again goes through DoPurchase, and a successful purchase rebuilds the
 * scene via CleanupScene and SetupScene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using iGUI;
using Protos;

public class PackOpeningScreenGS : GameState
{
    /// <summary>
    /// Resolved through the injector on every access, so each read sees whatever Domain instance
    /// the injector currently holds.
    /// </summary>
    private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }

    /// <summary>
    /// Callback passed to View.Startup. It wires labels and button handlers, then reports to the
    /// load waiter, which fires OnLoadFinished only after OnEnter has also reported.
    /// </summary>
    private void ViewReady()
    {
        // The root starts fully transparent; the screen only becomes visible through the fade
        // started in FadeInScreen.
        _view.Root.opacity = 0;

        _view.Elements.SkipButton.label.text = LocalizationManager.Instance.LocalizeString("SKIP");
        _view.Elements.BuyAnotherButton.label.text = LocalizationManager.Instance.LocalizeString("BUY_ANOTHER");
        _view.Elements.nextButton.label.text = LocalizationManager.Instance.LocalizeString("DONE");

        _view.Elements.nextButton.clickUpCallback = OnDone;
        _view.Elements.BuyAnotherButton.clickUpCallback = OnBuyAnother;
        _view.Elements.SkipButton.clickUpCallback = OnSkip;
        _view.Elements.PackOpenTrainingButton.clickUpCallback = OnPackOpenTrainingButton;
        _view.Elements.PackOpenRunesButton.clickUpCallback = OnPackOpenRunesButton;
        _view.Elements.PackOpenSquadButton.clickUpCallback = OnPackOpenSquadButton;

        _loadWaiter.Called(ViewReady);
    }

    public override void OnEnter()
    {
        // Reset so UpdateStats shows the first unit of the new pack's contents.
        contentsIndex = 0;
        _view.Startup("PackOpeningScreenV", ViewReady);
        // Reports OnEnter to both waiters. Together with ViewReady it completes loading, and
        // together with OnShow and OnLoadFinished it completes the show sequence.
        _loadWaiter.Called(OnEnter);
        _showWaiter.Called(OnEnter);
    }

    private void OnLoadFinished()
    {
        Initialized = true;

        // Registers the same chain the constructor set up, before Initialized is used again on the
        // next pass through the screen.
        _loadWaiter.Wait(ViewReady).Wait(OnEnter).OnFinished(OnLoadFinished);
        _showWaiter.Called(OnLoadFinished);
    }

    public override void OnShow()
    {
        _showWaiter.Called(OnShow);
    }

    private void FadeInScreen()
    {
        AudioPoolSystem.Instance.StartPackOpeningMusic();
        _view.Elements.UnitDetailsContainer.enabled = false;
        // Registers the show chain again, matching the constructor, so a later entry can reach
        // FadeInScreen.
        _showWaiter.Wait(OnEnter).Wait(OnShow).Wait(OnLoadFinished).OnFinished(FadeInScreen);
        // An empty string hides the badge until ReadyForCleanup supplies the rune count.
        ShowRuneBadge(string.Empty);
        Transition.FadeIn(this, _view.FadeIn, FadeInFinished, Fade.Screen);
    }

    /// <summary>
    /// A null or empty string hides the badge container; any other text is shown as the badge
    /// number.
    /// </summary>
    public void ShowRuneBadge(string numberString)
    {
        if(!string.IsNullOrEmpty(numberString))
        {
            _view.Elements.RuneBadgeContainer.enabled = true;
            _view.Elements.RuneBadgeLabel.label.text = numberString;
        }
        else
        {
            _view.Elements.RuneBadgeContainer.enabled = false;
        }
    }

    private void FadeInFinished()
    {
        // We need to setup our scene asynchronously.
        ClickCatcher.Instance.ClearWaitMessage();
        // The scene is built only after the fade-in completes, with the wait overlay cleared
        // first.
        SetupScene();
    }

    /// <summary>
    /// Given the purchase contents, setup the pack opening animation sequence.
    /// Skip button callback ends the animation and puts it in a stable state.
    /// </summary>
    public void SetupScene()
    {
        _view.Elements.RuneImage.enabled = false;
        _view.Elements.nextButton.enabled = false;
        _view.Elements.BuyAnotherButton.enabled = false;
        _view.Elements.SkipButton.enabled = false;

        _view.Elements.PackOpenTrainingButton.enabled = false;
        _view.Elements.PackOpenRunesButton.enabled = false;
        _view.Elements.PackOpenSquadButton.enabled = false;

        // Emptied so the count check in AsyncPrefabLoadComplete starts from zero. For a three-unit
        // pack, playback starts on the third completed load.
        _packPrefabHandles.Clear();

        // One asynchronous request per unit. The unit travels in the payload so the callback knows
        // which unit's prefab arrived.
        foreach (UnitDO unit in Domain.PackContents.Units)
        {
            ResourceHandle resHandle = null;
            List<object> payload = new List<object>();
            payload.Add(unit);
            resHandle = ResourceCache.Instance.GetResource(unit.UnitDef.UnitPrefab,
                                                                delegate(ResourceHandle resultHandle, List<object> extraPayload) {AsyncPrefabLoadComplete(resultHandle, extraPayload);},
                                                                null,
                                                                null,
                                                                payload,
                                                                true);
        }

        String purchasingItemId = Domain.PurchasingItem.ItemId;
        // Look the item up in the current store data and keep a copy only if it is a unit pack
        if (purchasingItemId != null && Domain.Store.StoreItems.ContainsKey(purchasingItemId))
        {
            int itemType = Domain.Store.StoreItems[purchasingItemId].ItemType;
            // A copy is cached only when the store lists the item with type UnitPackItemType.
            // Otherwise cachedPurchasingItem keeps its earlier value, which DoPurchase later
            // reads.
            if (itemType == UnitPackItemType)
            {
                cachedPurchasingItem = Domain.PurchasingItem.copy();
            }
        }

        // The top bar stays locked while the pack animates; ReadyForCleanup unlocks it.
        GlobalUi.Instance.Top.HomeButtonActive = false;
        GlobalUi.Instance.Top.EnableTopUiButtons(false);
    }

    /// <summary>
    /// Runs once per loaded unit prefab. It configures the prefab from the unit's definition and
    /// starts playback when the last prefab of the pack has arrived.
    /// </summary>
    private void AsyncPrefabLoadComplete(ResourceHandle resHandle, List<object> extraPayload)
    {
        GameObject modelPrefab = (GameObject)resHandle.Get();
        // Index 0 holds the UnitDO that SetupScene put into the payload.
        UnitDO currentUnit = (UnitDO)extraPayload[0];

        UnitActionsController unitActionsController = modelPrefab.GetComponent<UnitActionsController>();
        unitActionsController.unitCharacterBase.SetUnitBasePrefabName(currentUnit.UnitDef.BasePrefab);
        unitActionsController.unitCharacterBase.SetFactionPrefabName(currentUnit.UnitDef.FactionPrefab);
        unitActionsController.interactionHandler.SetMeleePressCallback();
        // Overwritten on each load, so it ends up holding whichever prefab finished last.
        // CleanupScene releases it and PlacePackOpenParticleEffect reads it.
        _currentUnitHandle = resHandle;

        _packPrefabHandles.Add(resHandle);
        // Handles are listed in load-completion order, which can differ from the order of
        // PackContents.Units.
        if (_packPrefabHandles.Count == Domain.PackContents.Units.Count)
        {
            // Looked up again here in case the constructor found no control in the world scene.
            if (_mpoc == null) _mpoc = WorldSceneSystem.Instance.GetComponentInChildren<MockPackOpenControl>();
            if(_mpoc != null) _mpoc.InitializeAndPlay(_packPrefabHandles.ToArray(), ReadyForCleanup);
            else {
                // Without a control there is no animation, so the end state is applied at once and
                // the UI setup below is skipped.
                UnityEngine.Debug.LogError("PackOpeningScreenGS: _mpoc == null");
                ReadyForCleanup();
                UpdateStats();
                return;
            }
        }

        // Setup the UI.
        _view.Elements.nextButton.enabled = false;
        // This runs after every prefab load, not only the last one, and keeps just the Skip button
        // available while the animation plays.
        _view.Elements.BuyAnotherButton.enabled = false;
        _view.Elements.SkipButton.enabled = true;

        _view.Elements.PackOpenTrainingButton.enabled = false;
        _view.Elements.PackOpenRunesButton.enabled = false;
        _view.Elements.PackOpenSquadButton.enabled = false;

        GlobalUi.Instance.Top.view.Enabled = false;

        // Shows the unit at contentsIndex, which is not necessarily the prefab that just loaded.
        UpdateStats();
    }

    /// <summary>
    /// End-of-animation handler, passed to the control's InitializeAndPlay or called directly when
    /// no control exists. It turns the screen from playback mode into its interactive state.
    /// </summary>
    private void ReadyForCleanup()
    {
        _view.Elements.UnitDetailsContainer.enabled = true;
        _view.Elements.UnitDetailsContainer.setScale(0);
        // Pops the details panel in from scale 0 to full size over 0.1 seconds.
        _view.Elements.UnitDetailsContainer.scaleTo(Vector2.one, 0.1f, iTweeniGUI.EaseType.easeOutBounce);
        // Buy Another is offered only when the pack contents allow another purchase.
        _view.Elements.BuyAnotherButton.enabled = Domain.PackContents.CanPurchaseAgain;
        _view.Elements.nextButton.enabled = true;
        _view.Elements.SkipButton.enabled = false;

        _view.Elements.PackOpenTrainingButton.enabled = true;
        _view.Elements.PackOpenRunesButton.enabled = true;
        _view.Elements.PackOpenSquadButton.enabled = true;

        GlobalUi.Instance.Top.view.Enabled = true;

        // Set the rune badge
        ShowRuneBadge(Domain.Runes.GetNumberOfRunesToShowOnBadgeString());

        // Only the first rune's icon is displayed, even when the pack holds several runes.
        if (Domain.PackContents.Runes.Count > 0)
        {
            RuneDefinitionDO definition = Domain.PackContents.Runes[0].RuneDef;
            ResourceCacheUtil.LoadTextureIntoIGUIImage(definition.Icon, _view.Elements.RuneImage, _textureHandles);

            _view.Elements.RuneImage.enabled = true;
        }

        // Finished with our purchase.
        FTUEManager.getInstance().HandleGameStateEventForFtue(FtueScriptEvents.UnitPurchaseFinished);
        
        // Restores the default home action and re-enables the top bar that SetupScene and
        // DoPurchase locked.
        GlobalUi.Instance.Top.Home = GlobalUi.Instance.Top.DefaultHomeAction;
        GlobalUi.Instance.Top.HomeButtonActive = true;
        GlobalUi.Instance.Top.EnableTopUiButtons(true);
    }

    //------------------------------------------------------------------------------------
    public override void OnExit()
    {
        // Textures are released before the fade-out starts; the unit prefab and the control are
        // cleaned up in Unload once the fade-out completes.
        ResourceCacheUtil.ReleaseAndClearResourceHandles(_textureHandles);
        Transition.FadeOut(this, _view.FadeOut, Unload, Fade.All);
    }

    private void Unload()
    {
        Initialized = false;
        _view.Enabled = false;
        // Cleanup runs before the view shuts down, while its elements can still be disabled.
        CleanupScene();
        _view.Shutdown();
    }

    public override void OnShutdown()
    {
        // Here the view is shut down before CleanupScene, the reverse of Unload's order.
        _view.Shutdown();
        CleanupScene();
    }

    //--------------------------------------------------------------------------
    private void UpdateStats()
    {
        // Guards the index against the current contents. An empty pack fails this check, so an
        // error is logged and nothing is shown.
        if (contentsIndex < 0 || contentsIndex >= Domain.PackContents.Units.Count)
        {
            Debug.LogError("Tried to display pack content item that doesn't exist.");
            return;
        }

        UnitDO currentUnit = Domain.PackContents.Units[contentsIndex];
        ShowUnit(currentUnit);
    }

    //------------------------------------------------------------------------------------
    public override iGUIElement GetElementForFtue(FtueHighlightedElements elementType)
    {
        // Maps a tutorial highlight request to the matching widget; unknown types return null.
        if (elementType == FtueHighlightedElements.PackOpenScreen_SquadButton)
        {
            return _view.Elements.PackOpenSquadButton;
        }
        else if (elementType == FtueHighlightedElements.PackOpenScreen_ConsumeButton)
        {
            return _view.Elements.PackOpenTrainingButton;
        }
        else if (elementType == FtueHighlightedElements.PackOpenScreen_RuneIcon)
        {
            return _view.Elements.RuneImage;
        }
        else
        {
            return null;
        }
    }
    
    //------------------------------------------------------------------------------------
    public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
    {
        // FTUE Completion Virtual Button Triggers
        if (elementType == FtueHighlightedElements.PackOpenScreen_SquadButton)
        {
            OnPackOpenSquadButton();
        }
        else if (elementType == FtueHighlightedElements.PackOpenScreen_ConsumeButton)
        {
            OnPackOpenTrainingButton();
        }
        // Reports true for every element type, including types that trigger no action here.
        return true;
    }

    private void ShowUnit(UnitDO currentUnit)
    {
        UnitDefinitionDO tmpUnitDef;
        // A missing definition leaves the labels from the previously shown unit in place.
        if (!Domain.UnitDefinitions.UnitDefinitions.TryGetValue(currentUnit.UnitDefinitionId, out tmpUnitDef))
        {
            Debug.LogError("Unit Definition not found for unit definition id: " + currentUnit.UnitDefinitionId + "");
            return;
        }

        _view.Elements.UnitTitleLabel.label.text = LocalizationManager.Instance.LocalizeString(tmpUnitDef.DefaultName);
        _view.Elements.CurrentLevel.label.text = currentUnit.Level.ToString();
        _view.Elements.MaxLevel.label.text = "/" + tmpUnitDef.MaxLevel;

        string icon = ResourceCacheUtil.FormatEnumAsTextureString((PromoteIconEnum)currentUnit.UnitDef.PromotionLevel);
        ResourceCacheUtil.LoadTextureIntoIGUIImage(icon, _view.Elements.PromoteIcon, _textureHandles);

        _view.Elements.PromoteTitleLabel.label.text = LocalizationManager.Instance.LocalizeString("UNIT_DETAIL_COMBINATION");

        _view.Elements.CritTitleLabel.label.text = LocalizationManager.Instance.LocalizeString("UNIT_DETAIL_CRITICAL");
        _view.Elements.CritLabel.label.text = "" + currentUnit.TrainingLevel + "%";

        _view.Elements.XPTitleLabel.label.text = LocalizationManager.Instance.LocalizeString("UNIT_DETAIL_XP");
        // At max level the bar starts from 0. For example, with XpStart 100, XpEnd 200 and Xp 100,
        // value equals min and the bar is disabled; with Xp 150 it is enabled and half full.
        _view.Elements.XPBar.min = currentUnit.IsMaxLevel() ? 0 : currentUnit.XpStart;
        _view.Elements.XPBar.max = currentUnit.XpEnd;
        _view.Elements.XPBar.value = currentUnit.Xp;
        _view.Elements.XPBar.setEnabled(_view.Elements.XPBar.value > _view.Elements.XPBar.min);

        _view.Elements.PowerTitleLabel.label.text = LocalizationManager.Instance.LocalizeString("UNIT_DETAIL_POWER");
        _view.Elements.PowerLabel.label.text = currentUnit.Power.ToString();

        _view.Elements.HealthTitleLabel.label.text = LocalizationManager.Instance.LocalizeString("UNIT_DETAIL_HEALTH");
        _view.Elements.HPLabel.label.text = currentUnit.Health.ToString();

        _view.Elements.AbilityTitle.label.text = LocalizationManager.Instance.LocalizeString(currentUnit.UnitDef.AbilityNameKey);
        _view.Elements.AbilityDesc.label.text = LocalizationManager.Instance.LocalizeString(currentUnit.UnitDef.AbilityDescriptionKey);

        // The key is built from the initiative value's name, for example
        // "INITIATIVE_DESCRIPTION_FAST".
        _view.Elements.InitiativeLabel.label.text = LocalizationManager.Instance.LocalizeString("INITIATIVE_DESCRIPTION_" + currentUnit.UnitDef.Initiative);
        // At most one of the three icons is enabled; a value other than FAST, MEDIUM or SLOW
        // enables none.
        _view.Elements.InitiativeIconFast.setEnabled(currentUnit.UnitDef.Initiative == Initiative.FAST);
        _view.Elements.InitiativeIconNormal.setEnabled(currentUnit.UnitDef.Initiative == Initiative.MEDIUM);
        _view.Elements.InitiativeIconSlow.setEnabled(currentUnit.UnitDef.Initiative == Initiative.SLOW);

        string factionIcon = UnitFactionUtil.GetUnitFactionIconAsset(currentUnit.UnitDef);
        // An empty asset name hides the faction image instead of loading a texture.
        if (factionIcon != string.Empty)
        {
            _view.Elements.FactionImage.setEnabled(true);
            ResourceCacheUtil.LoadTextureIntoIGUIImage(factionIcon, _view.Elements.FactionImage, _textureHandles);
        }
        else
        {
            _view.Elements.FactionImage.setEnabled(false);
        }

        // The same integer rarity is cast to two enums: one picks the colour and header, the other
        // gives the localization key through its name.
        RarityEnum rarity = (RarityEnum)currentUnit.UnitDef.Rarity;
        RarityLocalizedNameEnum rarityLocalName = (RarityLocalizedNameEnum)currentUnit.UnitDef.Rarity;
        _view.Elements.UnitRarityLabel.label.text = LocalizationManager.Instance.LocalizeString(rarityLocalName.ToString());
        _view.Elements.UnitRarityLabel.setColor(RarityUtils.GetColor(rarity));
        SetRarityHeader(rarity);
    }

    private void SetRarityHeader(RarityEnum rarity)
    {
        // Exactly one header is enabled for the five listed rarities; any other value leaves all
        // five disabled.
        _view.Elements.CommonHeader.enabled = rarity == RarityEnum.Common ? true : false;
        _view.Elements.EpicHeader.enabled = rarity == RarityEnum.Epic ? true : false;
        _view.Elements.LegendaryHeader.enabled = rarity == RarityEnum.Legendary ? true : false;
        _view.Elements.RareHeader.enabled = rarity == RarityEnum.Rare ? true : false;
        _view.Elements.UncommonHeader.enabled = rarity == RarityEnum.Uncommon ? true : false;
    }

    //------------------------------------------------------------------------------------
    void PlacePackOpenParticleEffect(GameObject explosionPrefab, string prefabName){
        // Attaches the effect to the most recently loaded unit model and places it 0.45 units
        // below the model's position.
        if (_currentUnitHandle != null && explosionPrefab != null)
        {
            GameObject model = (GameObject)_currentUnitHandle.Get();
            explosionPrefab.transform.parent = model.transform;
            Vector3 v = model.transform.position;
            v.y -= 0.45f;
            explosionPrefab.transform.position = v;
        }
    }

    //------------------------------------------------------------------------------------
    private void OnBuyAnother(iGUIElement element)
    {
        // Clicks are ignored while the tutorial is controlling input.
        if(FTUEManager.getInstance().IsFtueOverridingInput())
        {
            return;
        }
        
        // A full roster shows the too-many message and starts no purchase.
        if(Domain.Roster.MaxRosterSizeOverflowed())
        {
            MessageManager.Instance.ShowMessage(LocalizationManager.Instance.LocalizeString("MESSAGE_TOO_MANY_HEADER"),LocalizationManager.Instance.LocalizeString("MESSAGE_TOO_MANY_BODY"));
        }
        else
        {
            AudioPoolSystem.Instance.PlayUIButtonClick();
            WorldSceneSystem.Instance.ClearEffects();
            // Reset so the rebuilt scene shows the first unit of the new pack.
            this.contentsIndex = 0;
            DoPurchase();
        }
    }
    //------------------------------------------------------------------------------------
    private void OnPackOpenTrainingButton(iGUIElement element=null)
    {
        Transition.ToState<TrainingScreenGS>();
    }

    //------------------------------------------------------------------------------------
    private void OnPackOpenRunesButton(iGUIElement element)
    {
        Transition.ToState<RunesScreenGS>();
    }

    //------------------------------------------------------------------------------------
    private void OnPackOpenSquadButton(iGUIElement element=null)
    {
        Transition.ToState<EditFormationScreenGS>();
    }

    //------------------------------------------------------------------------------------
    private void OnDone(iGUIElement element)
    {
        // Releases the unit prefab handle held by the control before leaving the screen.
        if (_mpoc != null && _mpoc.currentUnitPrefabHandle != null)
        {
            _mpoc.currentUnitPrefabHandle.Release();
        }
        AudioPoolSystem.Instance.PlayUIButtonClick();
        WorldSceneSystem.Instance.ClearEffects();
        Back();
    }

    //------------------------------------------------------------------------------------
    private void OnSkip(iGUIElement element)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();
        // The Skip click sound plays even when no control exists.
        if (_mpoc != null) _mpoc.SkipToEnd();
    }


    //------------------------------------------------------------------------------------
    public void CleanupScene()
    {
        // Resets the widgets that ReadyForCleanup turned on, releases the last loaded prefab and
        // lets the control tear down its scene. Unload, OnShutdown and a successful repurchase all
        // call it.
        _view.Elements.RuneImage.enabled = false;
        _view.Elements.UnitDetailsContainer.enabled = false;
        ShowRuneBadge(string.Empty);

        if (_currentUnitHandle != null)
        {
            _currentUnitHandle.Release();
            // Cleared so a second cleanup does not release the same handle again.
            _currentUnitHandle = null;
        }
        if (_mpoc != null)
        {
            _mpoc.Cleanup();
        }
    }
    //------------------------------------------------------------------------------------
    private void Back()
    {
        // Shows rotating tips during the move to the main screen, then opens the store popup on
        // top of it with the chime flag set.
        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.rotatingTips);
        Transition.ToState<MainScreenGS>();
        Hashtable hashtable = new Hashtable();
        hashtable.Add("IgnoreChimeKey", "true");
        PopupManager.Instance.Show<StoreTabsScreenGS>(hashtable);
    }

    //------------------------------------------------------------------------------------
    private void DoPurchase()
    {
        // Block the purchase if the roster is already full
        if(Domain.Roster.MaxRosterSizeOverflowed())
        {
            // The roster is checked again here, and this path also plays the error sound.
            AudioPoolSystem.Instance.PlayUIErrorSound();
            MessageManager.Instance.ShowMessage(LocalizationManager.Instance.LocalizeString("MESSAGE_TOO_MANY_HEADER"),LocalizationManager.Instance.LocalizeString("MESSAGE_TOO_MANY_BODY"));
            return;
        }

        // Compares against the cached item. For example, a price of 300 with 250 on hand in that
        // currency fails, and the message offers a jump to the gem store.
        if (cachedPurchasingItem.Price > Domain.Player.CurrencyOnHand(cachedPurchasingItem.CurrencyType))
        {
            AudioPoolSystem.Instance.PlayUIErrorSound();
            MessageManager.Instance.ShowMessage(LocalizationManager.Instance.LocalizeString("MESSAGE_CANT_AFFORD_HEADER"),LocalizationManager.Instance.LocalizeString("MESSAGE_CANT_AFFORD_BODY"),GotToGemStore);
            return;
        }
        AudioPoolSystem.Instance.PlayCoinSound();

        // Locks the top bar and darkens the screen until OnPurchaseCompleted clears the wait
        // message.
        GlobalUi.Instance.Top.HomeButtonActive = false;
        GlobalUi.Instance.Top.EnableTopUiButtons(false);
        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.darkenedScreen);

        StoreTransactionRequest request = new StoreTransactionRequest(){
            ItemId = cachedPurchasingItem.ItemId,
            PaymentCurrency = cachedPurchasingItem.CurrencyType,
        };

        ServiceActions response = new ServiceActions(){
            Succeeded = OnPurchaseSucceeded,
            Failed = OnPurchaseFailed,
            Completed = OnPurchaseCompleted
        };

        // The result comes back through the three callbacks: Succeeded or Failed set _succeeded,
        // and Completed acts on it.
        Services.BuyItem.Invoke(response, request);
    }

    private void GotToGemStore()
    {
        Hashtable hashtable = new Hashtable();
        // Opens the store popup flagged for its gems section.
        hashtable.Add("GemsStoreKey", true);
        PopupManager.Instance.Show<StoreTabsScreenGS>(hashtable);
    }

    //------------------------------------------------------------------------------------
    private void OnPurchaseSucceeded()
    {
        _succeeded = true;
    }

    //------------------------------------------------------------------------------------
    private void OnPurchaseFailed(string s)
    {
        _succeeded = false;
        AudioPoolSystem.Instance.PlayUIErrorSound();
    }

    //------------------------------------------------------------------------------------
    private void OnPurchaseCompleted()
    {
        // Reads the flag set by the Succeeded or Failed callback. On success the scene is torn
        // down and rebuilt from the new pack contents before the overlay is removed.
        if (!_succeeded)
        {
            ClickCatcher.Instance.ClearWaitMessage();
        }
        else
        {
            this.CleanupScene();
            SetupScene();
            ClickCatcher.Instance.ClearWaitMessage();
        }
    }

   //------------------------------------
   public override bool OnBackPressed()
   {
        // While the home button is inactive (during playback or a purchase), Back acts as Skip and
        // is consumed. Otherwise false leaves the back press unhandled here.
        if (!GlobalUi.Instance.Top.HomeButtonActive)
        {
            OnSkip(null);
            return true;
        }
        return false;
   }

    //------------------------------------
    private const int UnitPackItemType = (int)StoreItemType.CurrencyPack;

    /// <summary>
    /// Index into PackContents.Units of the unit whose stats are displayed.
    /// </summary>
    private int contentsIndex;

    /// <summary>
    /// Purchase data for Buy Another, taken from Domain.PurchasingItem in SetupScene. DoPurchase
    /// reads its item id, price and currency.
    /// </summary>
    private PurchasingItemDO cachedPurchasingItem;

    private readonly View<PackOpeningScreenElements> _view = new View<PackOpeningScreenElements>();

    /// <summary>
    /// Fires OnLoadFinished after ViewReady and OnEnter.
    /// </summary>
    private readonly Waiter _loadWaiter = new Waiter();
    /// <summary>
    /// Fires FadeInScreen after OnEnter, OnShow and OnLoadFinished.
    /// </summary>
    private readonly Waiter _showWaiter = new Waiter();

    private ResourceHandle _currentUnitHandle;
    /// <summary>
    /// One handle per unit prefab of the current pack, handed as an array to the control once
    /// complete.
    /// </summary>
    private List<ResourceHandle> _packPrefabHandles = new List<ResourceHandle>();
    /// <summary>
    /// Collects every texture loaded for the rune, promote and faction images; OnExit releases them
    /// all together.
    /// </summary>
    private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();

    private UnitDO _currUnitData;

    /// <summary>
    /// The world-scene component that plays the pack animation. It may be null, and then the
    /// animation is skipped.
    /// </summary>
    private MockPackOpenControl _mpoc;

    /// <summary>
    /// Outcome of the last purchase, written by the Succeeded and Failed callbacks.
    /// </summary>
    private bool _succeeded;

    //------------------------------------
    public PackOpeningScreenGS()
    {
        _mpoc = WorldSceneSystem.Instance.GetComponentInChildren<MockPackOpenControl>();
        Initialized = false;

        // Declares the prerequisites of each waiter. OnLoadFinished and FadeInScreen register the
        // same chains again after they fire.
        _loadWaiter.Wait(ViewReady).Wait(OnEnter).OnFinished(OnLoadFinished);
        _showWaiter.Wait(OnEnter).Wait(OnShow).Wait(OnLoadFinished).OnFinished(FadeInScreen);
    }
}
