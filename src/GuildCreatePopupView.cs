/*
 * Lets a player outside a guild create one, or a member view or edit its settings;
 * UIC_OnReadyToShow picks the mode from IsPlayerAGuildMember. Loading waits through a Waiter for
 * the emblem smart-object pool and the emblem textures, then reports to the saved callback and
 * fills the emblem strip. Form state is the text fields plus the selected emblem, language,
 * minimum level and status button; blur handlers sanitize text, and ValidateGuildData gates create
 * and save. Create sends every value, save only changed ones, and the domain's response code
 * decides between opening the guild home view and showing an error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using iGUI;

public class GuildCreatePopupView : PopupView
{
    [Inject]
    private GuildHelper _guildHelper;
    
    [Inject]
    private CreateGuildService _createGuildService;

    [Inject]
    private ChangeSettingsService _changeSettingsService;

    /// <summary>
    /// Prefab name handed to SetPrefab in UIC_Initialize, before the base initialization runs.
    /// </summary>
    private const string GUILD_CREATE_POPUP = "GuildCreateV";

    /// <summary>
    /// Keys passed to the localization manager; the TITLE and MESSAGE keys of each error are shown
    /// together as the title and body of one message box.
    /// </summary>
    private const string GUILD_CREATE_TITLE = "GUILD_CREATE_TITLE";
    private const string GUILD_SETTINGS_TITLE = "GUILD_SETTINGS_TITLE";
    private const string GUILD_CREATE_GUILD_NAME_STRING = "GUILD_CREATE_GUILD_NAME";
    private const string GUILD_CREATE_GUILD_STATUS_STRING = "GUILD_CREATE_GUILD_STATUS";
    private const string GUILD_CREATE_GUILD_EMBLEM_STRING = "GUILD_CREATE_GUILD_EMBLEM";
    private const string GUILD_CREATE_GUILD_DESCRIPTION_TITLE_STRING = "GUILD_CREATE_GUILD_DESCRIPTION_TITLE";
    private const string GUILD_CREATE_GUILD_MOTD_TITLE_STRING = "GUILD_CREATE_GUILD_MOTD_TITLE";
    private const string GUILD_CREATE_GUILD_MINIMUM_LEVEL_TITLE_STRING = "GUILD_CREATE_GUILD_MINIMUM_LEVEL_TITLE";
    private const string GUILD_CREATE_GUILD_LANGUAGE_STRING = "GUILD_CREATE_GUILD_LANGUAGE_STRING";
    private const string GUILD_CREATE_SAVE_BUTTON_STRING = "GUILD_CREATE_SAVE_BUTTON";
    private const string GUILD_CREATE_CANCEL_BUTTON_STRING = "GUILD_CREATE_CANCEL_BUTTON";
    private const string GUILD_CREATE_CREATE_GUILD_BUTTON_STRING = "GUILD_CREATE_CREATE_GUILD_BUTTON";
    private const string GUILD_CREATE_CREATE_GUILD_CONFIRMATION_TITLE_STRING = "GUILD_CREATE_CREATE_GUILD_CONFIRMATION_TITLE";
    private const string GUILD_CREATE_CREATE_GUILD_CONFIRMATION_MESSAGE_STRING = "GUILD_CREATE_CREATE_GUILD_CONFIRMATION_MESSAGE";
    private const string ERROR_INVALID_GUILD_NAME_TITLE_STRING = "ERROR_INVALID_GUILD_NAME_TITLE";
    private const string ERROR_INVALID_GUILD_NAME_MESSAGE_STRING = "ERROR_INVALID_GUILD_NAME_MESSAGE";
    private const string ERROR_DUPLICATE_GUILD_NAME_MESSAGE_STRING = "ERROR_DUPLICATE_GUILD_NAME_MESSAGE";
    private const string ERROR_INVALID_GUILD_DESCRIPTION_TITLE_STRING = "ERROR_INVALID_GUILD_DESCRIPTION_TITLE";
    private const string ERROR_INVALID_GUILD_DESCRIPTION_MESSAGE_STRING = "ERROR_INVALID_GUILD_DESCRIPTION_MESSAGE";
    private const string ERROR_INVALID_MOTD_TITLE_STRING = "ERROR_INVALID_MOTD_TITLE";
    private const string ERROR_INVALID_MOTD_MESSAGE_STRING = "ERROR_INVALID_MOTD_MESSAGE";
    private const string ERROR_INVALID_MINIMUM_LEVEL_TITLE_STRING = "ERROR_INVALID_MINIMUM_LEVEL_TITLE";
    /// <summary>
    /// Used with LocalizeAndFormat, which fills in two arguments: the guild unlock level from
    /// config and MAX_PLAYER_LEVEL.
    /// </summary>
    private const string ERROR_INVALID_MINIMUM_LEVEL_MESSAGE_STRING = "ERROR_INVALID_MINIMUM_LEVEL_MESSAGE_PARAMS";
    private const string ERROR_NO_EMBLEM_TITLE_STRING = "ERROR_NO_EMBLEM_TITLE";
    private const string ERROR_NO_EMBLEM_MESSAGE_STRING = "ERROR_NO_EMBLEM_MESSAGE";
    private const string ERROR_MUST_RESOLVE_APPLICATIONS_TITLE_STRING = "ERROR_MUST_RESOLVE_APPLICATIONS_TITLE";
    private const string ERROR_MUST_RESOLVE_APPLICATIONS_MESSAGE_STRING = "ERROR_MUST_RESOLVE_APPLICATIONS_MESSAGE_STRING";
    private const string ERROR_NOT_ENOUGH_GOLD_TITLE_STRING = "ERROR_NOT_ENOUGH_GOLD_TITLE";
    private const string ERROR_NOT_ENOUGH_GOLD_MESSAGE_STRING = "ERROR_NOT_ENOUGH_GOLD_MESSAGE";
    private const string ERROR_GUILD_CANNOT_CHANGE_NAME_TITLE_STRING = "ERROR_GUILD_CANNOT_CHANGE_NAME_TITLE";
    private const string ERROR_GUILD_CANNOT_CHANGE_NAME_MESSAGE_STRING = "ERROR_GUILD_CANNOT_CHANGE_NAME_MESSAGE";
    private const string ERROR_GUILD_NAME_BANNED_TITLE_STRING = "ERROR_GUILD_NAME_BANNED_TITLE";
    private const string ERROR_GUILD_NAME_BANNED_MESSAGE_STRING = "ERROR_GUILD_NAME_BANNED_MESSAGE";
    private const string GUILD_EDIT_DISCLAIMER_STRING = "GUILD_EDIT_DISCLAIMER";

    /// <summary>
    /// Inclusive bounds checked by ValidateGuildData: a name of 4 to 18 characters passes, so 3 or
    /// 19 characters is rejected.
    /// </summary>
    private const int GUILD_NAME_MAX_LENGTH = 18;
    private const int GUILD_NAME_MIN_LENGTH = 4;
    /// <summary>
    /// Description and message of the day have only an upper bound, so an empty value passes
    /// validation.
    /// </summary>
    private const int GUILD_DESCRIPTION_MAX_LENGTH = 150;
    private const int GUILD_MOTD_MAX_LENGTH = 150;
    /// <summary>
    /// Upper bound for the minimum level, used both by ValidateGuildData and by
    /// HandleMinimumLevelBlurred, and shown in the error text.
    /// </summary>
    private const int MAX_PLAYER_LEVEL = 423;

    /// <summary>
    /// Set asynchronously by the callback in CreateSmartObjectPool; PopulateGuildEmblems takes
    /// items from it and CleanGuildEmblemSmartObjects returns them.
    /// </summary>
    private SmartObjectPool _guildEmblemListSmartObjectPool;

    private const string GUILD_EMBLEM_LIST_ITEM_SMART = "GuildEmblemSmart";

    /// <summary>
    /// Callback passed to UIC_LoadUIResources, held back and invoked with (this, true) only once
    /// both resource waits have finished.
    /// </summary>
    private UIC_Callback savedCallback;
    /// <summary>
    /// Shared by both loads: Wait registers a method as a token, and the matching Called in
    /// EmblemsLoaded or SmartObjectPoolReady marks that token done.
    /// </summary>
    private readonly Waiter _resourceWaiter = new Waiter();
    /// <summary>
    /// Every pooled item placed in the emblem list, kept so Clean can shut each one down and give
    /// it back to the pool.
    /// </summary>
    private List<GameObject> _guildEmblemListElementsToClean = new List<GameObject>();

    /// <summary>
    /// Compared by reference against the three status buttons by GetSelectedStatus; it is null
    /// until SetStatusButtonsFromGuild or SetStatusButtonsToDefault runs.
    /// </summary>
    private iGUIButton _selectedGuildStatusButton;
    /// <summary>
    /// Key into GuildIcons; create mode starts it at 0, and ValidateGuildData treats 0 as no emblem
    /// chosen.
    /// </summary>
    private int _selectedEmblem;
    private LanguageType _selectedLanguage;
    private int _selectedMinimumLevel;
    /// <summary>
    /// Value HandleMinimumLevelBlurred falls back to on bad input: the guild's stored level in edit
    /// mode, the config unlock level in create mode.
    /// </summary>
    private int _defaultMinimumLevel;
    /// <summary>
    /// Loaded textures for every guild icon path, read by SetChosenEmblem; Clean releases it and
    /// sets it to null.
    /// </summary>
    private ResourceCollection _emblemCollection;

    /// <summary>
    /// Last keyboard opened by a focus handler; CloseKeyboard deactivates and forgets it when a
    /// field loses focus.
    /// </summary>
    private TouchScreenKeyboard _keyboard;

    /// <summary>
    /// The arrow buttons scroll the emblem strip by 5 items, animated over 1 second.
    /// </summary>
    private static readonly int EMBLEM_SCROLL_DELTA = 5;
    private static readonly float EMBLEM_SCROLL_TIME = 1.0f;

    private GuildCreatePopupElements Elements
    {
        get { return (GuildCreatePopupElements)_elements; }
    }

    public override bool UIC_Initialize(UIC_Callback callback)
    {
        SetPrefab(GUILD_CREATE_POPUP);
        return base.UIC_Initialize(callback);
    }

    public override bool UIC_Destroy(UIC_Callback callback)
    {
        return base.UIC_Destroy(callback);
    }

    /// <summary>
    /// Wires all callbacks, localizes the static labels, and then fills the form from the player's
    /// guild or with creation defaults.
    /// </summary>
    public override void UIC_OnReadyToShow()
    {
        base.UIC_OnReadyToShow();
        if (Elements == null)
        {
            this.LogError("Elements is null");
        }
        else if (Elements.CloseButton == null)
        {
            this.LogError("Close Button is null");
        }
        else
        {
            Elements.CloseButton.clickUpCallback = OnClose;
        }

        // Cancel and Close both go to OnClose, which only destroys the popup; the two Back buttons
        // go to OnBack, which also opens another guild view.
        Elements.CreateGuildButton.clickUpCallback = OnCreateGuild;
        Elements.CancelButton.clickUpCallback = OnClose;
        Elements.BackButton.clickUpCallback = OnBack;
        Elements.BackButton2.clickUpCallback = OnBack;
        Elements.SaveButton.clickUpCallback = OnSave;

        Elements.LeftArrow.clickUpCallback = OnLeftArrow;
        Elements.RightArrow.clickUpCallback = OnRightArrow;
        Elements.ChooseLanguageButton.clickUpCallback = OnChooseLanguage;

        // All three status buttons share one handler, which tells them apart by comparing the
        // clicked element with _selectedGuildStatusButton.
        Elements.StatusOpenButton.clickUpCallback = OnGuildStatusSelect;
        Elements.StatusApplicationOnlyButton.clickUpCallback = OnGuildStatusSelect;
        Elements.StatusClosedButton.clickUpCallback = OnGuildStatusSelect;

        Elements.GuildNameLabel.label.text = _localizationManager.Localize(GUILD_CREATE_GUILD_NAME_STRING);
        Elements.GuildStatusLabel.label.text = _localizationManager.Localize(GUILD_CREATE_GUILD_STATUS_STRING);
        Elements.GuildDescriptionTitleLabel.label.text = _localizationManager.Localize(GUILD_CREATE_GUILD_DESCRIPTION_TITLE_STRING);
        Elements.MessageOfTheDayLabel.label.text = _localizationManager.Localize(GUILD_CREATE_GUILD_MOTD_TITLE_STRING);
        Elements.MinimumLevelLabel.label.text = _localizationManager.Localize(GUILD_CREATE_GUILD_MINIMUM_LEVEL_TITLE_STRING);
        Elements.LanguageLabel.label.text = _localizationManager.Localize(GUILD_CREATE_GUILD_LANGUAGE_STRING);
        Elements.SaveButton.label.text = _localizationManager.Localize(GUILD_CREATE_SAVE_BUTTON_STRING);
        Elements.DisabledSaveButton.label.text = _localizationManager.Localize(GUILD_CREATE_SAVE_BUTTON_STRING);
        Elements.CancelButton.label.text = _localizationManager.Localize(GUILD_CREATE_CANCEL_BUTTON_STRING);
        Elements.CreateGuildLabel.label.text = _localizationManager.Localize(GUILD_CREATE_CREATE_GUILD_BUTTON_STRING);
        // The same config cost shown here is compared against the player's hard currency in
        // OnCreateGuild.
        Elements.CreateGuildCost.label.text = _guildHelper.AbbreviateNumber(_config.GetGuildCreationCost());
        Elements.GuildStatusOpenLabel.label.text = _localizationManager.Localize(GuildHelper.GUILD_STATUS_OPEN_STRING);
        Elements.GuildStatusApplicationOnlyLabel.label.text = _localizationManager.Localize(GuildHelper.GUILD_STATUS_APPLICATION_ONLY_STRING);
        Elements.GuildStatusClosedLabel.label.text = _localizationManager.Localize(GuildHelper.GUILD_STATUS_CLOSED_STRING);
        Elements.NoEditLabel.label.text = _localizationManager.Localize(GUILD_EDIT_DISCLAIMER_STRING);

        // Focus opens the native keyboard for the field; blur closes it and sanitizes or checks
        // the entry.
        Elements.GuildNameTextfield.focusCallback = HandleGuildNameFocus;
        Elements.GuildNameTextfield.blurCallback = HandleGuildNameBlurred;
        Elements.GuildDescriptionTextfield.focusCallback = HandleGuildDescriptionFocus;
        Elements.GuildDescriptionTextfield.blurCallback = HandleGuildDescriptionBlurred;
        Elements.MessageOfTheDayTextfield.focusCallback = HandleMessageOfTheDayFocus;
        Elements.MessageOfTheDayTextfield.blurCallback = HandleMessageOfTheDayBlurred;
        Elements.MinimumLevelTextfield.focusCallback = HandleMinimumLevelFocus;
        Elements.MinimumLevelTextfield.blurCallback = HandleMinimumLevelBlurred;

        if (_guildHelper.IsPlayerAGuildMember())
        {
            Elements.TitleLabel.label.text = _localizationManager.Localize(GUILD_SETTINGS_TITLE);
            GuildRank rank = _guildHelper.GetGuildRank();

            // Recruits see the settings but cannot save: the live Save button is hidden, a
            // disabled copy and a disclaimer appear, and a cover is shown over the form.
            if (rank == GuildRank.RECRUIT)
            {
                Elements.SaveButton.enabled = false;
                Elements.DisabledSaveButton.enabled = true;
                Elements.NoEditLabel.enabled = true;
                Elements.DisabledCover.enabled = true;
            }
            else
            {
                Elements.SaveButton.enabled = true;
                Elements.DisabledSaveButton.enabled = false;
                Elements.NoEditLabel.enabled = false;
                Elements.DisabledCover.enabled = false;
            }
            
            // Edit mode copies the stored guild values into the selection fields;
            // _defaultMinimumLevel becomes the stored level, so invalid level input reverts to it.
            GuildDO guild = _domain.Player.Guild;
            _selectedEmblem = guild.Icon;
            _selectedLanguage = guild.Language;
            _defaultMinimumLevel = guild.MinimumPlayerLevel;
            SetMinimumLevel(guild.MinimumPlayerLevel);

            Elements.GuildNameTextfield.value = guild.Name;
            Elements.GuildDescriptionTextfield.value = guild.Description;
            Elements.MessageOfTheDayTextfield.value = guild.MessageOfTheDay;
            UpdateLanguageButtonLabel();
            SetStatusButtonsFromGuild();

            // Edit mode hides the create button and shows BackButton2 instead of BackButton.
            Elements.CreateGuildButtonContainer.enabled = false;
            Elements.BackButton.enabled = false;
            Elements.BackButton2.enabled = true;
        }
        else
        {
            Elements.TitleLabel.label.text = _localizationManager.Localize(GUILD_CREATE_TITLE);

            // Create mode defaults: status Open, emblem 0 (which validation rejects, so a choice
            // is forced), English US, and a minimum level equal to the config unlock level.
            SetStatusButtonsToDefault();
            _selectedEmblem = 0;
            _selectedLanguage = LanguageType.ENG_US;
            _defaultMinimumLevel = _config.GetGuildLevelUnlock();
            SetMinimumLevel(_config.GetGuildLevelUnlock());

            Elements.GuildNameTextfield.value = string.Empty;
            Elements.GuildDescriptionTextfield.value = string.Empty;
            Elements.MessageOfTheDayTextfield.value = string.Empty;
            UpdateLanguageButtonLabel();

            Elements.CreateGuildButtonContainer.enabled = true;
            Elements.BackButton.enabled = true;
            Elements.BackButton2.enabled = false;
            Elements.SaveButton.enabled = false;
            Elements.NoEditLabel.enabled = false;
            Elements.DisabledCover.enabled = false;
        }

        Injector.Instance.Get<IPlatformSupportPlugin>().PrepareVerticalScrollbarCommonStyle(this);
    }

    /// <summary>
    /// Collects the path of every icon in GuildIcons and requests them all from ResourceCache in
    /// one call; EmblemLoadComplete receives the result.
    /// </summary>
    private void LoadGuildEmblems()
    {
        List<string> iconPathList = new List<string>();
        foreach(KeyValuePair<int, string> iconMapping in _domain.GuildIconList.GuildIcons)
        {
            iconPathList.Add(iconMapping.Value);
        }
        ResourceCache.Instance.GetResources(iconPathList, EmblemLoadComplete);
    }

    /// <summary>
    /// Stores the loaded textures before signalling the waiter, so SetChosenEmblem can use them
    /// once SmartObjectPoolsLoaded runs.
    /// </summary>
    private void EmblemLoadComplete(ResourceCollection resCollection, List<object> payload)
    {
        _emblemCollection = resCollection;
        EmblemsLoaded();
    }

    /// <summary>
    /// Serves both as the token registered with the waiter and as the signal that marks it done.
    /// </summary>
    private void EmblemsLoaded()
    {
        _resourceWaiter.Called(EmblemsLoaded);
    }

    /// <summary>
    /// Turns on exactly one toggle to match the stored status; a status outside these three cases
    /// leaves the buttons and _selectedGuildStatusButton as they were.
    /// </summary>
    private void SetStatusButtonsFromGuild()
    {
        switch(_domain.Player.Guild.Status)
        {
            case GuildStatus.OPEN:
                Elements.StatusOpenButton.Active = true;
                Elements.StatusApplicationOnlyButton.Active = false;
                Elements.StatusClosedButton.Active = false;
                _selectedGuildStatusButton = Elements.StatusOpenButton;
                break;
            case GuildStatus.APPLICATION_ONLY:
                Elements.StatusOpenButton.Active = false;
                Elements.StatusApplicationOnlyButton.Active = true;
                Elements.StatusClosedButton.Active = false;
                _selectedGuildStatusButton = Elements.StatusApplicationOnlyButton;
                break;
            case GuildStatus.CLOSED:
                Elements.StatusOpenButton.Active = false;
                Elements.StatusApplicationOnlyButton.Active = false;
                Elements.StatusClosedButton.Active = true;
                _selectedGuildStatusButton = Elements.StatusClosedButton;
                break;
        }
    }

    /// <summary>
    /// Maps the selected language to its localization key, so the button shows the language name in
    /// the current locale.
    /// </summary>
    private void UpdateLanguageButtonLabel()
    {
        Elements.ChooseLanguageButton.label.text = _localizationManager.Localize(LanguageUtil.GetLocKeyForLanguageType(_selectedLanguage));
    }

    private void SetStatusButtonsToDefault()
    {
        Elements.StatusOpenButton.Active = true;
        Elements.StatusApplicationOnlyButton.Active = false;
        Elements.StatusClosedButton.Active = false;
        _selectedGuildStatusButton = Elements.StatusOpenButton;
    }

    /// <summary>
    /// Returns false without starting the emblem loads when the base reports no pending load;
    /// otherwise it saves the callback and starts both asynchronous loads.
    /// </summary>
    public override bool UIC_LoadUIResources(UIC_Callback callback = null)
    {
        bool pendingLoad = base.UIC_LoadUIResources();
        if (!pendingLoad)
        {
            return false;
        }
        savedCallback = callback;
        
        // Both waits are registered before either load starts; OnFinished names
        // SmartObjectPoolsLoaded as the step after both.
        _resourceWaiter
            .Wait(SmartObjectPoolReady)
            .Wait(EmblemsLoaded)
            .OnFinished(SmartObjectPoolsLoaded);

        CreateSmartObjectPool(GUILD_EMBLEM_LIST_ITEM_SMART, SmartObjectPoolReady);

        LoadGuildEmblems();

        return true;
    }
    
    /// <summary>
    /// Reports success to the saved caller before filling the list; in create mode ChosenEmblem
    /// stays blank until the player clicks an emblem.
    /// </summary>
    private void SmartObjectPoolsLoaded()
    {
        if (savedCallback != null)
        {
            savedCallback(this, true);
        }

        PopulateGuildEmblems();
        if (_guildHelper.IsPlayerAGuildMember())
        {
            SetChosenEmblem(_domain.Player.Guild.Icon);
        }
    }
    
    /// <summary>
    /// Stores whatever pool is returned into the single emblem pool field, whatever the type name,
    /// and then runs the given ready callback.
    /// </summary>
    public void CreateSmartObjectPool(string smartObjectResourceType, Action smartObjectPoolReadyCallback)
    {
        SmartObjectPool.GetOrCreateSmartObjectPool(smartObjectResourceType, delegate(SmartObjectPool pool)
        {
            _guildEmblemListSmartObjectPool = pool;
            smartObjectPoolReadyCallback();
        });
    }

    private void SmartObjectPoolReady()
    {
        _resourceWaiter.Called(SmartObjectPoolReady);
    }

    /// <summary>
    /// Passed to each emblem item as its second callback; it does nothing.
    /// </summary>
    private void SmartElementCallback()
    {
    }

    /// <summary>
    /// Takes one pooled element per GuildIcons entry and initializes it with the icon path and its
    /// dictionary key, so OnEmblemClick later receives that key; every element is recorded for
    /// cleanup, and the strip is scrolled back to the start.
    /// </summary>
    private void PopulateGuildEmblems()
    {
        var dic = _domain.GuildIconList.GuildIcons;
        foreach (var pair in dic)
        {
            var element = _guildEmblemListSmartObjectPool.GetElement();
            var script = SmartObjectUtil.PushListItemWithAllocatedElement<GuildEmblemSmartElements>(Elements.EmblemList, element, -2);
            script.Initialize(pair.Value, pair.Key, OnEmblemClick, SmartElementCallback);
            _guildEmblemListElementsToClean.Add(element);
        }
        Elements.EmblemList.refreshRect();
        Elements.EmblemList.setScrollPosition(Vector2.zero);
    }

    public override bool UIC_Show(UIC_Callback callback = null)
    {
        return base.UIC_Show(callback);
    }

    /// <summary>
    /// Tapping outside the popup behaves like the close button.
    /// </summary>
    public override void UIC_OnScrimClicked()
    {
        OnClose(null);
    }

    public override void UIC_Update()
    {
    }

    public override void UIC_OnRevealed()
    {
        base.UIC_OnRevealed();

        if (this == UIController.Instance.TopMostView(ViewType.Any))
        {
        }
    }

    public override void UIC_OnOccluded(IView occludedBy)
    {
        base.UIC_OnOccluded(occludedBy);
    }

    /// <summary>
    /// Pooled items and textures are released before the base hide runs.
    /// </summary>
    public override bool UIC_Hide(UIC_Callback callback)
    {
        Clean();

        return base.UIC_Hide(callback);
    }

    /// <summary>
    /// After Clean, _emblemCollection is null, so SetChosenEmblem cannot run again until
    /// UIC_LoadUIResources has loaded the textures anew.
    /// </summary>
    public void Clean()
    {
        CleanGuildEmblemSmartObjects();

        if (_emblemCollection != null)
        {
            _emblemCollection.ReleaseAll();
            _emblemCollection = null;
        }
        Elements.ChosenEmblem.image = null;
    }

    /// <summary>
    /// Each item is detached from the list's transform and shut down before it goes back to the
    /// pool; clearing the list afterwards means a second Clean returns nothing twice.
    /// </summary>
    public void CleanGuildEmblemSmartObjects()
    {
        foreach (GameObject obj in _guildEmblemListElementsToClean)
        {
            GuildEmblemSmartElements script = obj.GetComponent<GuildEmblemSmartElements>();
            script.gameObject.transform.parent = null;
            script.Shutdown();
            _guildEmblemListSmartObjectPool.CleanElement(obj);
        }
        _guildEmblemListElementsToClean.Clear();
    }

    /// <summary>
    /// The selected button is the only record of the status. When no button is selected, OPEN is
    /// sent.
    /// </summary>
    private GuildStatus GetSelectedStatus()
    {
        if (_selectedGuildStatusButton == Elements.StatusOpenButton)
        {
            return GuildStatus.OPEN;
        }
        else if (_selectedGuildStatusButton == Elements.StatusApplicationOnlyButton)
        {
            return GuildStatus.APPLICATION_ONLY;
        }
        else if (_selectedGuildStatusButton == Elements.StatusClosedButton)
        {
            return GuildStatus.CLOSED;
        }

        this.LogError("No guild status buttons selected, guild status will be set to Open");
        return GuildStatus.OPEN;
    }

    /// <summary>
    /// Validation and the hard-currency check run first; only then does the purchase confirmation
    /// appear, whose confirm action is OnConfirmCreateGuild.
    /// </summary>
    private void OnCreateGuild(iGUIElement caller)
    {
        if (!ValidateGuildData())
        {
            return;
        }

        // A balance equal to the cost passes; only a strictly smaller balance shows the
        // not-enough-gold message.
        if (_domain.Player.CurrencyOnHand(MasterCurrency.HARD) < _config.GetGuildCreationCost())
        {
            _messageManager.ShowMessage(_localizationManager.Localize(ERROR_NOT_ENOUGH_GOLD_TITLE_STRING), _localizationManager.Localize(ERROR_NOT_ENOUGH_GOLD_MESSAGE_STRING), null, string.Empty, false, false);
            return;
        }

        // The confirmation text gets the typed name and the inactive-player time converted to days
        // by dividing by 86400 seconds; 604800 seconds shows as 7.
        _messageManager.ShowPurchaseMessage(
            _localizationManager.Localize(GUILD_CREATE_CREATE_GUILD_CONFIRMATION_TITLE_STRING),
            _localizationManager.LocalizeAndFormat(GUILD_CREATE_CREATE_GUILD_CONFIRMATION_MESSAGE_STRING, 
                                        Elements.GuildNameTextfield.value, (_config.GetGuildInactivePlayerTimeSeconds() / 86400)), 
            OnConfirmCreateGuild,
            null,
            _localizationManager.Localize(GUILD_CREATE_CREATE_GUILD_BUTTON_STRING),
            _guildHelper.AbbreviateNumber(_config.GetGuildCreationCost()),
            _localizationManager.Localize(GUILD_CREATE_CANCEL_BUTTON_STRING));
    }

    /// <summary>
    /// Reads the form again at confirm time and blocks input before the call; both
    /// CreateGuildSuccess and CreateGuildFailed unblock it.
    /// </summary>
    private void OnConfirmCreateGuild()
    {
        AsyncBlockInput(null)(null);

        var serviceActions = new ServiceActions { Succeeded = CreateGuildSuccess, Failed = CreateGuildFailed };
        _createGuildService.Call(serviceActions, GuildHelper.Build_CreateGuildRequest(Elements.GuildNameTextfield.value, 
                                                                                    Elements.GuildDescriptionTextfield.value, 
                                                                                    Elements.MessageOfTheDayTextfield.value,
                                                                                    _selectedLanguage,
                                                                                    _selectedEmblem,
                                                                                    _selectedMinimumLevel,
                                                                                    GetSelectedStatus()));
    }

    /// <summary>
    /// Validates, returns with no message when nothing differs from the stored guild, then blocks
    /// input and sends only changed values; the name is never sent.
    /// </summary>
    private void OnSave(iGUIElement caller)
    {
        if (!ValidateGuildData())
        {
            return;
        }

        if (!AreAnyFieldsDifferent())
        {
            return;
        }

        AsyncBlockInput(null)(null);

        var serviceActions = new ServiceActions { Succeeded = ChangeSettingsSuccess, Failed = ChangeSettingsFailed };
        _changeSettingsService.Call(serviceActions,
                                    GuildHelper.Build_ChangeSettingsRequest(GetGuildDescriptionForProto(),
                                                                            GetMotDForProto(),
                                                                            GetLanguageForProto(),
                                                                            GetEmblemForProto(),
                                                                            GetMinimumLevelForProto(),
                                                                            GetSelectedStatus()));
    }

    /// <summary>
    /// Plays the close sound and destroys the popup without opening another view.
    /// </summary>
    private void OnClose(iGUIElement caller)
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();

        Destroy();
    }

    /// <summary>
    /// The pending-applications check reads the status selected before this click, so while
    /// Application Only is selected and requests are pending, every status click is refused with a
    /// message.
    /// </summary>
    private void OnGuildStatusSelect(iGUIElement element = null)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();
        iGUIButton button = element as iGUIButton;
        iGUIToggleButton toggleButton = element as iGUIToggleButton;

        if (_guildHelper.IsPlayerAGuildMember() && GetSelectedStatus() == GuildStatus.APPLICATION_ONLY)
        {
            if (_domain.Player.Guild.PendingRequests.Count > 0)
            {
                _messageManager.ShowMessage(_localizationManager.Localize(ERROR_MUST_RESOLVE_APPLICATIONS_TITLE_STRING), _localizationManager.Localize(ERROR_MUST_RESOLVE_APPLICATIONS_MESSAGE_STRING), null, string.Empty, false, false);
                return;
            }
        }

        // Clicking the button that is already selected keeps it on and changes nothing else.
        if (_selectedGuildStatusButton == button)
        {
            // The cast to iGUIToggleButton assumes each status button is a toggle button.
            toggleButton.Active = true;
            return;
        }

        // The clicked button is turned on first, and then the previously selected one is turned
        // off.
        toggleButton.Active = true;
        
        // On the first selection there is no previous button to turn off.
        if (_selectedGuildStatusButton != null)
        {
            toggleButton = _selectedGuildStatusButton as iGUIToggleButton;
            toggleButton.Active = false;
        }

        // Records the clicked element as the new selection.
        if (_selectedGuildStatusButton != button)
        {
            _selectedGuildStatusButton = element as iGUIButton;
        }
        else
        {
            _selectedGuildStatusButton = null;
        }
    }

    /// <summary>
    /// emblemIndex is the GuildIcons key given to the item in PopulateGuildEmblems.
    /// </summary>
    private void OnEmblemClick(int emblemIndex)
    {
        SetChosenEmblem(emblemIndex);
    }

    /// <summary>
    /// Maps the emblem key to its icon path with GetIconAtIndex, looks up that path in the loaded
    /// collection and shows its first resource as a Texture2D; _emblemCollection must already be
    /// loaded.
    /// </summary>
    private void SetChosenEmblem(int emblemIndex)
    {
        _selectedEmblem = emblemIndex;
        Elements.ChosenEmblem.image = _emblemCollection[_domain.GuildIconList.GetIconAtIndex(_selectedEmblem)][0].Get() as Texture2D;
    }

    /// <summary>
    /// Destroys this popup, then opens the guild home view for a member or the guild search view
    /// otherwise; OnBackPressed also routes here.
    /// </summary>
    private void OnBack(iGUIElement caller)
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();
        
        Destroy();

        if (_guildHelper.IsPlayerAGuildMember())
        {
            UIC.ShowView<GuildHomePopupView>(null, true, null, BusyOverlay.BusyOverlayMode.darkenedScreen, 0f);
        }
        else
        {
            UIC.ShowView<GuildFindPopupView>(null, true, null, BusyOverlay.BusyOverlayMode.darkenedScreen, 0f);
        }
    }

    /// <summary>
    /// Takes every emblem to be the same width, the scroll area width over the icon count, and
    /// moves 5 items left from the rounded-up current index; with width 1000, 20 icons and x = 120,
    /// width is 50, index is ceil(2.4) = 3, and the target is (3 - 5) * 50 = -100.
    /// </summary>
    private void OnLeftArrow(iGUIElement caller)
    {
        var itemWidth = Elements.EmblemList.GetScrollArea().width / _domain.GuildIconList.GuildIcons.Count;
        var itemIndex = Mathf.CeilToInt(Elements.EmblemList.getScrollPosition().x / itemWidth);
        Elements.EmblemList.scrollToHorizontal((itemIndex - EMBLEM_SCROLL_DELTA) * itemWidth, EMBLEM_SCROLL_TIME);
    }

    /// <summary>
    /// Same item arithmetic as OnLeftArrow, moving 5 items right; with width 50 and x = 120 the
    /// target is (3 + 5) * 50 = 400.
    /// </summary>
    private void OnRightArrow(iGUIElement caller)
    {
        var itemWidth = Elements.EmblemList.GetScrollArea().width / _domain.GuildIconList.GuildIcons.Count;
        var itemIndex = Mathf.CeilToInt(Elements.EmblemList.getScrollPosition().x / itemWidth);
        Elements.EmblemList.scrollToHorizontal((itemIndex + EMBLEM_SCROLL_DELTA) * itemWidth, EMBLEM_SCROLL_TIME);
    }

    /// <summary>
    /// Passes the current language to the language popup under SELECTED_LANGUAGE_KEY; once that
    /// view is shown, LanguageSelectionCallback is registered on it.
    /// </summary>
    private void OnChooseLanguage(iGUIElement caller)
    {
        Hashtable hashtable = new Hashtable();
        hashtable.Add("SELECTED_LANGUAGE_KEY", _selectedLanguage);
        UIC.ShowView<SelectLanguagePopupView>(hashtable, true, delegate(IView view, bool result)
        {
            SelectLanguagePopupView selectLanguagePopupView = (SelectLanguagePopupView)view;
            selectLanguagePopupView.SetCallback(LanguageSelectionCallback);
        }, BusyOverlay.BusyOverlayMode.darkenedScreen, 0f);
    }

    /// <summary>
    /// Updates both the stored language and the button label, so AreAnyFieldsDifferent sees the
    /// change.
    /// </summary>
    private void LanguageSelectionCallback(LanguageType language)
    {
        _selectedLanguage = language;
        UpdateLanguageButtonLabel();
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure shows its message and returns false, so
    /// one attempt shows at most one error.
    /// </summary>
    private bool ValidateGuildData()
    {
        // Length is measured on the field as it stands; trimming happens only in the blur
        // sanitizer.
        if (Elements.GuildNameTextfield.value.Length < GUILD_NAME_MIN_LENGTH || Elements.GuildNameTextfield.value.Length > GUILD_NAME_MAX_LENGTH)
        {
            _messageManager.ShowMessage(_localizationManager.Localize(ERROR_INVALID_GUILD_NAME_TITLE_STRING), _localizationManager.Localize(ERROR_INVALID_GUILD_NAME_MESSAGE_STRING), null, string.Empty, false, false);
            return false;
        }

        if (Elements.GuildDescriptionTextfield.value.Length > GUILD_DESCRIPTION_MAX_LENGTH)
        {
            _messageManager.ShowMessage(_localizationManager.Localize(ERROR_INVALID_GUILD_DESCRIPTION_TITLE_STRING), _localizationManager.Localize(ERROR_INVALID_GUILD_DESCRIPTION_MESSAGE_STRING), null, string.Empty, false, false);
            return false;
        }

        if (Elements.MessageOfTheDayTextfield.value.Length > GUILD_MOTD_MAX_LENGTH)
        {
            _messageManager.ShowMessage(_localizationManager.Localize(ERROR_INVALID_MOTD_TITLE_STRING), _localizationManager.Localize(ERROR_INVALID_MOTD_MESSAGE_STRING), null, string.Empty, false, false);
            return false;
        }

        // Emblem 0 is the create-mode default and counts as no emblem chosen.
        if (_selectedEmblem == 0)
        {
            _messageManager.ShowMessage(_localizationManager.Localize(ERROR_NO_EMBLEM_TITLE_STRING), _localizationManager.Localize(ERROR_NO_EMBLEM_MESSAGE_STRING), null, string.Empty, false, false);
            return false;
        }

        // Inclusive range from the config unlock level to 423; with an unlock level of 10, 9
        // fails, 10 and 423 pass, and 424 fails.
        if (_selectedMinimumLevel < _config.GetGuildLevelUnlock() || _selectedMinimumLevel > MAX_PLAYER_LEVEL)
        {
            _messageManager.ShowMessage(  _localizationManager.Localize(ERROR_INVALID_MINIMUM_LEVEL_TITLE_STRING), 
                                         _localizationManager.LocalizeAndFormat(ERROR_INVALID_MINIMUM_LEVEL_MESSAGE_STRING, _config.GetGuildLevelUnlock().ToString(), MAX_PLAYER_LEVEL.ToString()), 
                                         null, string.Empty, false, false);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Compares every value OnSave can send with the stored guild and returns true at the first
    /// difference; the name is not compared.
    /// </summary>
    private bool AreAnyFieldsDifferent()
    {
        if (Elements.GuildDescriptionTextfield.value != _domain.Player.Guild.Description)
        {
            return true;
        }

        if (Elements.MessageOfTheDayTextfield.value != _domain.Player.Guild.MessageOfTheDay)
        {
            return true;
        }

        if (_selectedLanguage != _domain.Player.Guild.Language)
        {
            return true;
        }

        if (_selectedEmblem != _domain.Player.Guild.Icon)
        {
            return true;
        }

        if (_selectedMinimumLevel != _domain.Player.Guild.MinimumPlayerLevel)
        {
            return true;
        }

        if (GetSelectedStatus() != _domain.Player.Guild.Status)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each ForProto helper returns the new value only when it differs from the stored guild, and
    /// an empty string or 0 otherwise, so the settings request carries only changed values.
    /// </summary>
    private string GetGuildDescriptionForProto()
    {
        if (Elements.GuildDescriptionTextfield.value != _domain.Player.Guild.Description)
        {
            return Elements.GuildDescriptionTextfield.value;
        }
        return string.Empty;
    }

    private string GetMotDForProto()
    {
        if (Elements.MessageOfTheDayTextfield.value != _domain.Player.Guild.MessageOfTheDay)
        {
            return Elements.MessageOfTheDayTextfield.value;
        }
        return string.Empty;
    }

    /// <summary>
    /// A changed language is sent in LanguageUtil's string form.
    /// </summary>
    private string GetLanguageForProto()
    {
        if (_selectedLanguage != _domain.Player.Guild.Language)
        {
            return LanguageUtil.ConvertLanguageTypeToString(_selectedLanguage);
        }
        return string.Empty;
    }

    private int GetEmblemForProto()
    {
        if (_selectedEmblem != _domain.Player.Guild.Icon)
        {
            return _selectedEmblem;
        }
        return 0;
    }

    private int GetMinimumLevelForProto()
    {
        if (_selectedMinimumLevel != _domain.Player.Guild.MinimumPlayerLevel)
        {
            return _selectedMinimumLevel;
        }
        return 0;
    }

    /// <summary>
    /// Opens the native keyboard with the current text; the third argument turns autocorrection off
    /// for the name and on for description and message of the day.
    /// </summary>
    private void HandleGuildNameFocus(iGUIElement caller)
    {
        _keyboard = TouchScreenKeyboard.Open(((iGUITextfield)caller).value, TouchScreenKeyboardType.ASCIICapable, false, false, false, false);
    }

    private void HandleGuildDescriptionFocus(iGUIElement caller)
    {
        _keyboard = TouchScreenKeyboard.Open(((iGUITextfield)caller).value, TouchScreenKeyboardType.ASCIICapable, true, false, false, false);
    }

    private void HandleMessageOfTheDayFocus(iGUIElement caller)
    {
        _keyboard = TouchScreenKeyboard.Open(((iGUITextfield)caller).value, TouchScreenKeyboardType.ASCIICapable, true, false, false, false);
    }

    /// <summary>
    /// The level field gets a number pad; the blur handler still strips any non-digit.
    /// </summary>
    private void HandleMinimumLevelFocus(iGUIElement caller)
    {
        _keyboard = TouchScreenKeyboard.Open(((iGUITextfield)caller).value, TouchScreenKeyboardType.NumberPad, false, false, false, false);
    }

    /// <summary>
    /// In edit mode any change to the name is reverted to the stored name with a message, and no
    /// sanitizing runs; in create mode the entry is sanitized and a message appears if characters
    /// were removed.
    /// </summary>
    private void HandleGuildNameBlurred(iGUIElement caller)
    {
        CloseKeyboard();

        if (_guildHelper.IsPlayerAGuildMember() && Elements.GuildNameTextfield.value != _domain.Player.Guild.Name)
        {
            Elements.GuildNameTextfield.value = _domain.Player.Guild.Name;
            _messageManager.ShowMessage(_localizationManager.Localize(ERROR_GUILD_CANNOT_CHANGE_NAME_TITLE_STRING), _localizationManager.Localize(ERROR_GUILD_CANNOT_CHANGE_NAME_MESSAGE_STRING), null, string.Empty, false, false);
        }
        else
        {
            if (SanitizeNameEntry(Elements.GuildNameTextfield))
            {
                _messageManager.ShowMessage(_localizationManager.Localize(ERROR_INVALID_GUILD_NAME_TITLE_STRING), _localizationManager.Localize(ERROR_INVALID_GUILD_NAME_MESSAGE_STRING), null, string.Empty, false, false);
            }
        }
    }

    /// <summary>
    /// Reuses the name sanitizer, so description and message of the day lose the same characters.
    /// </summary>
    private void HandleGuildDescriptionBlurred(iGUIElement caller)
    {
        CloseKeyboard();
        
        if (SanitizeNameEntry(Elements.GuildDescriptionTextfield))
        {
             _messageManager.ShowMessage(_localizationManager.Localize(ERROR_INVALID_GUILD_DESCRIPTION_TITLE_STRING), _localizationManager.Localize(ERROR_INVALID_GUILD_DESCRIPTION_MESSAGE_STRING), null, string.Empty, false, false);
        }
    }

    private void HandleMessageOfTheDayBlurred(iGUIElement caller)
    {
        CloseKeyboard();
        
        if (SanitizeNameEntry(Elements.MessageOfTheDayTextfield))
        {
            _messageManager.ShowMessage(_localizationManager.Localize(ERROR_INVALID_MOTD_TITLE_STRING), _localizationManager.Localize(ERROR_INVALID_MOTD_MESSAGE_STRING), null, string.Empty, false, false);
        }
    }

    /// <summary>
    /// Steps in order: the pending-applications check reverts the text and returns, digits are
    /// kept, the text is parsed, and the range is checked; any correction shows one message at the
    /// end.
    /// </summary>
    private void HandleMinimumLevelBlurred(iGUIElement caller)
    {
        bool pessimisticCompletion = false;
        CloseKeyboard();

        if (_guildHelper.IsPlayerAGuildMember() && GetSelectedStatus() == GuildStatus.APPLICATION_ONLY)
        {
            if (_domain.Player.Guild.PendingRequests.Count > 0)
            {
                _messageManager.ShowMessage(_localizationManager.Localize(ERROR_MUST_RESOLVE_APPLICATIONS_TITLE_STRING), _localizationManager.Localize(ERROR_MUST_RESOLVE_APPLICATIONS_MESSAGE_STRING), null, string.Empty, false, false);
                // Only the text is reverted here; _selectedMinimumLevel keeps its previous value
                // because the parse below is skipped.
                Elements.MinimumLevelTextfield.value = _domain.Player.Guild.MinimumPlayerLevel.ToString();
                return;
            }
        }

        if (SanitizeNumberEntry(Elements.MinimumLevelTextfield))
        {
            pessimisticCompletion = true;
        }

        // A failed parse covers empty input and digit strings too large for int, such as
        // 99999999999; both fall back to the default.
        if (!int.TryParse(Elements.MinimumLevelTextfield.value, out _selectedMinimumLevel))
        {
            SetMinimumLevel(_defaultMinimumLevel);
            pessimisticCompletion = true;
        }

        // The lower bound here is 1, not the unlock level; ValidateGuildData enforces the stricter
        // bound at create or save. For "12a", the sanitizer gives "12", a message is shown, and
        // the level becomes 12.
        if (_selectedMinimumLevel <= 0 || _selectedMinimumLevel > MAX_PLAYER_LEVEL)
        {
            SetMinimumLevel(_defaultMinimumLevel);
            pessimisticCompletion = true;
        }

        if (pessimisticCompletion)
        {
            _messageManager.ShowMessage(  _localizationManager.Localize(ERROR_INVALID_MINIMUM_LEVEL_TITLE_STRING), 
                                         _localizationManager.LocalizeAndFormat(ERROR_INVALID_MINIMUM_LEVEL_MESSAGE_STRING, _config.GetGuildLevelUnlock().ToString(), MAX_PLAYER_LEVEL.ToString()), 
                                         null, string.Empty, false, false);
        }
    }

    private void CloseKeyboard()
    {
        if (_keyboard != null)
        {
            _keyboard.active = false;
            _keyboard = null;
        }
    }

    /// <summary>
    /// Trims the ends, drops '&lt;', '&gt;' and every UTF-16 surrogate half, so characters outside
    /// the Basic Multilingual Plane are removed entirely, and always writes the result back.
    /// Returns true only if a character was dropped: "  &lt;Foo&gt;  " gives "Foo" and true, "  Foo
    /// " gives "Foo" and false.
    /// </summary>
    private bool SanitizeNameEntry(iGUITextfield textfield)
    {
        bool doMessage = false;
        StringBuilder builder = new StringBuilder();
        char[] temp = textfield.value.Trim().ToCharArray();
        foreach (char c in temp)
        {
            if (c != '<' && c != '>' && !Char.IsSurrogate(c))
            {
                builder.Append(c);
            }
            else if (!doMessage)
            {
                doMessage = true;
            }
        }

        textfield.value = builder.ToString();

        return doMessage;
    }

    /// <summary>
    /// Keeps only characters for which Char.IsDigit is true, writes the result back, and returns
    /// true if any character was dropped; trimming alone returns false.
    /// </summary>
    private bool SanitizeNumberEntry(iGUITextfield textfield)
    {
        bool doMessage = false;
        StringBuilder builder = new StringBuilder();
        char[] temp = textfield.value.Trim().ToCharArray();
        foreach (char c in temp)
        {
            if (Char.IsDigit(c) && !Char.IsSurrogate(c))
            {
                builder.Append(c);
            }
            else if (!doMessage)
            {
                doMessage = true;
            }
        }

        textfield.value = builder.ToString();

        return doMessage;
    }

    /// <summary>
    /// Routes the back press to OnBack and returns true after it.
    /// </summary>
    public override bool OnBackPressed()
    {
        OnBack(null);
        return true;
    }
    /// <summary>
    /// The service's success callback carries no outcome; the result is read from
    /// _domain.LastGuildResponseCode, and input is unblocked before any branch runs.
    /// </summary>
    private void CreateGuildSuccess()
    {
        UnblockInput();

        // Only a SUCCESS code closes this popup and opens the guild home view; duplicate and
        // banned names leave it open so the player can change the name.
        if (_domain.LastGuildResponseCode == GuildResponseCode.SUCCESS)
        {
            _guildHelper.PersistGuildEventState();

            Destroy();

            UIC.ShowView<GuildHomePopupView>(null, true, null, BusyOverlay.BusyOverlayMode.darkenedScreen, 0f);
        }
        else if (_domain.LastGuildResponseCode == GuildResponseCode.GUILD_NAME_NOT_UNIQUE)
        {
            _messageManager.ShowMessage(_localizationManager.Localize(ERROR_INVALID_GUILD_NAME_TITLE_STRING), _localizationManager.Localize(ERROR_DUPLICATE_GUILD_NAME_MESSAGE_STRING), null, string.Empty, false, false);
        }
        else if (_domain.LastGuildResponseCode == GuildResponseCode.GUILD_CAN_NOT_CHANGE_STATUS_WITH_PENDING_APPLICATIONS)
        {
            // This code and any unlisted code show the guild error message, whose action
            // soft-reboots the game.
            _messageManager.ShowGuildErrorMessage(() => _lifecycleController.SoftReboot());
        }
        else if (_domain.LastGuildResponseCode == GuildResponseCode.GUILD_NAME_CONTAINS_PROFANITY)
        {
            _messageManager.ShowMessage(_localizationManager.Localize(ERROR_GUILD_NAME_BANNED_TITLE_STRING), 
                                       _localizationManager.Localize(ERROR_GUILD_NAME_BANNED_MESSAGE_STRING), 
                                        null, string.Empty, false, false);
        }
        else
        {
            this.LogError("CreateGuildService returned error: " + _domain.LastGuildResponseCode);
            _messageManager.ShowGuildErrorMessage(() => _lifecycleController.SoftReboot());
        }
    }

    /// <summary>
    /// Transport failure only unblocks input; no message is shown here.
    /// </summary>
    private void CreateGuildFailed(string error)
    {
        UnblockInput();
    }

    /// <summary>
    /// Same pattern as CreateGuildSuccess: unblock, then only a SUCCESS code closes into the guild
    /// home view, and every other code shows the soft-reboot error.
    /// </summary>
    private void ChangeSettingsSuccess()
    {
        UnblockInput();

        if (_domain.LastGuildResponseCode == GuildResponseCode.SUCCESS)
        {
            Destroy();

            UIC.ShowView<GuildHomePopupView>(null, true, null, BusyOverlay.BusyOverlayMode.darkenedScreen, 0f);
        }
        else if (_domain.LastGuildResponseCode == GuildResponseCode.GUILD_CAN_NOT_CHANGE_STATUS_WITH_PENDING_APPLICATIONS)
        {
            _messageManager.ShowGuildErrorMessage(() => _lifecycleController.SoftReboot());
        }
        else
        {
            this.LogError("ChangeSettingsService returned error: " + _domain.LastGuildResponseCode);
            _messageManager.ShowGuildErrorMessage(() => _lifecycleController.SoftReboot());
        }
    }

    private void ChangeSettingsFailed(string error)
    {
        UnblockInput();
    }

    /// <summary>
    /// Keeps the stored level and the text field in step; SetMinimumLevel is the single place that
    /// writes both.
    /// </summary>
    private void SetMinimumLevel(int value)
    {
        _selectedMinimumLevel = value;
        Elements.MinimumLevelTextfield.value = value.ToString();
    }
}
