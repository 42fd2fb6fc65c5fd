/*
 * Fills one hub event tile from a map event object and reports clicks through the EnterClicked and
 * OnUnlockEvent actions. SetData releases the textures held for the previous event. It then shows
 * either the unlock panel, when the event is locked, or an enter or continue button whose tint
 * reflects commitment to another event. While the tile is enabled, a coroutine rewrites the title
 * every second with the formatted time string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using iGUI;
using UnityEngine;

public class PVEHubNexusEventSmartElements : Elements {
	private static readonly string TITLE_FORMAT_LOC_KEY = "PVE_HUB_NEXUS_EVENT_TITLE_FORMAT";
    private static readonly string ENTER_LOC_KEY = "PVE_HUB_EVENT_ENTER_BUTTON";
    private static readonly string CONTINUE_LOC_KEY = "PVE_HUB_NEXUS_EVENT_CONTINUE_BUTTON";
    private static readonly string UNLOCK_EVENT_LOC_KEY = "BUTTON_LOCKED";
    private static readonly string NEXUS_EVENT_UNLOCKED_LOC_KEY = "BUTTON_UNLOCKED";
    private static readonly string NEXUS_EVENT_LOCKED_NO_KEY_LOC_KEY = "GAUNTLET_START_TIMER";
    /// <summary>
    /// Timer icon shown in place of a key icon when a locked event needs no key item.
    /// </summary>
    private static readonly string NEXUS_EVENT_LOCKED_NO_KEY_ICON = "tex.IconTimer";

    [SerializeField]
    private iGUILabel _categoryLabel;

    [SerializeField]
    private iGUIImage _categoryImage;

    [SerializeField]
    private iGUILabel _title;

    [SerializeField]
    private iGUIButton _enter;

    [SerializeField]
    private iGUIButton _committedEnter;

    [SerializeField]
    private iGUIImage _image;

    [SerializeField]
    private iGUIContainer _container;

    [SerializeField]
    private iGUIContainer _unlockEventContainer;

    [SerializeField]
    private iGUIButton _unlockEventButton;

    [SerializeField]
    private iGUIImage _unlockEventRequiredItemImage;

    [SerializeField]
    private iGUILabel _unlockEventRequiredItemQuantityLabel;

    [SerializeField]
    private iGUILabel _unlockEventButtonLabel;

    [Inject]
    private LocalizationManager _lm;

    [Inject]
    private NexusTimeFormatHelper _timeFormatter;

	/// <summary>
	/// Null until SetData runs; EventId and the title coroutine both check for this.
	/// </summary>
	private NexusMapEventDO _nexusEvent;

	public string EventId { get { return _nexusEvent != null ? _nexusEvent.Id : string.Empty; } }
    
    /// <summary>
    /// Tint for an action that is not available right now: entering while committed to another
    /// event, or unlocking without the needed item.
    /// </summary>
    public Color CommittedElsewhereColor;

    public Action<NexusMapEventDO> EnterClicked;

    public Action<NexusMapEventDO> OnUnlockEvent;

    /// <summary>
    /// SetData and OnDestroy release and clear these before anything new loads, so handles do not
    /// build up when the tile is reused.
    /// </summary>
    private List<ResourceHandle> _resourceHandles = new List<ResourceHandle>();

    public float AbsoluteWidth {
        get { return _container == null ? 0f : _container.getAbsoluteRect().width; }
    }

    public float RelativeWidth {
        get { return _container == null ? 0f : _container.positionAndSize.width; }
    }

    public RectOffset Margin {
        get { return _container == null ? new RectOffset() : _container.margin; }
    }

    /// <summary>
    /// Injection must happen before SetData or the coroutine uses _lm or _timeFormatter.
    /// </summary>
    private void Awake() {
        this.Inject();
        _enter.clickUpCallback = HandleEnterButtonClicked;
        _committedEnter.clickUpCallback = HandleEnterButtonClicked;
        _unlockEventButton.clickUpCallback = HandleUnlockEvent;
    }

    /// <summary>
    /// Started and stopped by name, so OnDisable halts the same routine and the title refresh runs
    /// only while the tile is enabled.
    /// </summary>
    private void OnEnable() {
        StartCoroutine("UpdateTimeRemaining");
    }

    private void OnDisable() {
        StopCoroutine("UpdateTimeRemaining");
    }

    private void OnDestroy() {
        ClearResourceHandles();
    }

    private IEnumerator UpdateTimeRemaining() {
        while(true) {
            // Before SetData this only waits. Afterwards it redraws the same title SetData writes,
            // so the time string updates once per second.
            if (_nexusEvent != null) {
                _title.label.text = _lm.LocalizeAndFormat(TITLE_FORMAT_LOC_KEY, _lm.Localize(_nexusEvent.TitleLocKey), _timeFormatter.FormatNexusHubTimeString(_nexusEvent, false));
            }
            yield return new WaitForSeconds(1f);
        } 
    }

    public NexusMapEventDO CurrentNexusEvent {
        get { return _nexusEvent; }
    }

    private void ColorizeNexusKeyImage(NexusKeyDefinitionDO keyDef) {
        _unlockEventRequiredItemImage.backgroundColor = keyDef.TintColor;
    }

    public void SetData(NexusMapEventDO nexusEvent) {
        ClearResourceHandles();
        _nexusEvent = nexusEvent;

        _categoryLabel.label.text = _lm.Localize(_nexusEvent.CategoryLocKey);
        _categoryImage.setBackgroundColor(_nexusEvent.CategoryColor);
        _title.label.text = _lm.LocalizeAndFormat(TITLE_FORMAT_LOC_KEY, _lm.Localize(_nexusEvent.TitleLocKey), _timeFormatter.FormatNexusHubTimeString(_nexusEvent, false)); //dealt with by coroutine in OnEnable

        ResourceCacheUtil.LoadTextureIntoIGUIImage(_nexusEvent.HubImageName, _image, _resourceHandles);


        // NeededUnlockItem pairs an item id with a quantity. An id of 0 means no key item, which
        // switches the label and icon to the timer versions.
        if (_nexusEvent.IsLocked) {
			KeyValuePair<int, int> neededUnlockItem = _nexusEvent.NeededUnlockItem;
            _committedEnter.setEnabled(false);
            _enter.setEnabled(false);
            _unlockEventContainer.setEnabled(true);

            _unlockEventButtonLabel.label.text = _lm.Localize(neededUnlockItem.Key != 0 ? 
                                                              UNLOCK_EVENT_LOC_KEY : 
                                                              NEXUS_EVENT_LOCKED_NO_KEY_LOC_KEY);

            // White when the player holds the item, otherwise the committed-elsewhere tint; the
            // background and the label get the same colour.
            Color panelColor = _nexusEvent.PlayerHasNeededUnlockItem ? Color.white : CommittedElsewhereColor;
            _unlockEventButtonLabel.setBackgroundColor(panelColor);
            _unlockEventButtonLabel.setLabelColor(panelColor);

            // The tint is passed as a load callback only when a key definition exists for the id;
            // otherwise the icon loads untinted.
            Action action = null;
            NexusKeyDefinitionDO keyDef = _domain.NexusKeyDefinitions.GetKeyDefinition(neededUnlockItem.Key);
            if (keyDef != null) {
                action = () => { ColorizeNexusKeyImage(keyDef); };
            }

            ResourceCacheUtil.LoadTextureIntoIGUIImage(neededUnlockItem.Key != 0 ? 
                                                       CurrencyEnumHelper.GetIconFromInventoryId(neededUnlockItem.Key, true) : 
                                                       NEXUS_EVENT_LOCKED_NO_KEY_ICON, 
                                                       _unlockEventRequiredItemImage, 
                                                       _resourceHandles,
                                                       action);

            // The quantity label shows only above one: a cost of 1 shows just the icon, while 3
            // shows the icon and the number 3.
            _unlockEventRequiredItemQuantityLabel.setEnabled(neededUnlockItem.Value > 1);
            _unlockEventRequiredItemQuantityLabel.label.text = neededUnlockItem.Value.ToString();
        } else {
            // Commitment state comes from the popup's event collection. If either lookup fails,
            // committedElsewhere stays false and the tile shows as enterable in white.
            PVEHubPopupView popup = UIC.GetView<PVEHubPopupView>();
            PVEHubNexusEventSmartCollection parent = null;
            if(popup != null) {
                parent = popup.GetEventSmartCollection();
            } else {
                Debug.LogError("Couldn't find PVEHubPopupView!");
            }

            //can only enter one event at a time. see if we have committed to another event
            bool committedElsewhere = false;
            if(parent != null) {
                committedElsewhere = parent.IsCommittedToAnEvent();
            } else {
                Debug.LogWarning("Couldn't find parent collection for NexusEventSmartObject.");
            }

            //if we've committed to this one, show a "continue" button instead
            bool isCommittedToThisEvent = nexusEvent.IsCommitted();
            _enter.setEnabled(!isCommittedToThisEvent);
            _committedEnter.setEnabled(isCommittedToThisEvent);

            _unlockEventContainer.setEnabled(false);

            iGUIButton button = isCommittedToThisEvent ? _committedEnter : _enter;
            // Tinted only when this event is not the committed one and another event is; a
            // committed event's continue button stays white.
            Color panelColor = !isCommittedToThisEvent && committedElsewhere ? CommittedElsewhereColor : Color.white;
            button.setBackgroundColor(panelColor);
            button.setLabelColor(panelColor);

            string key = ENTER_LOC_KEY;
            // An event that needed a key and is now unlocked gets the unlocked text instead of the
            // plain enter text.
            if (_nexusEvent.IsUnlocked && _nexusEvent.NeededUnlockItem.Key != 0) {
                key = NEXUS_EVENT_UNLOCKED_LOC_KEY;
            }
            button.label.text = _lm.Localize(isCommittedToThisEvent ? CONTINUE_LOC_KEY : key);
        }
    }

    private void ClearResourceHandles() {
        foreach (ResourceHandle handle in _resourceHandles) {
            handle.Release();
        }
        _resourceHandles.Clear();
    }

    /// <summary>
    /// Both enter buttons share this handler and pass the current event, which is null if SetData
    /// never ran.
    /// </summary>
    private void HandleEnterButtonClicked(iGUIElement element) {
        if(EnterClicked != null) {
            EnterClicked(_nexusEvent);
        }
    }

    private void HandleUnlockEvent(iGUIElement caller) {
        if (OnUnlockEvent != null) {
            OnUnlockEvent(_nexusEvent);
        }
    }
}
