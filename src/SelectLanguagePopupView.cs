/*
 * Shows every LanguageType value as a toggle button labelled with its localized name and, on OK,
 * passes the toggled language to the callback given through SetCallback. UIC_Initialize picks the
 * prefab. UIC_LoadState builds the language table. UIC_LoadUIResources loads the list-item prefab
 * asynchronously and reports through its callback. UIC_Show then reads the current language from
 * transition info and fills the list from that table and prefab, so it depends on both earlier
 * steps. _selectedLanguageButton is the shared selection state: GenerateLanguageList seeds it,
 * OnLanguageSelect changes it, and OnOK reads it.
 */
using UnityEngine;
using iGUI;
using System.Collections.Generic;
using System;

public class SelectLanguagePopupView : PopupView {
    public static readonly string LANGUAGE_LIST_SMART = "ui.LanguageListSmart";
    public const string SELECTED_LANGUAGE_KEY = "SELECTED_LANGUAGE_KEY";

    // prefab references
    private UnityEngine.Object _languageListSmartItemPrefab;

    // resources
    private ResourceHandle _resource;

    // iGUI Elements
    private iGUIButton _selectedLanguageButton;

    // Variables
    private LanguageType _selectedLanguage;
    /// <summary>
    /// Maps each enum value as an int to its localized display name; Dictionary.Add throws on a key
    /// already present, so this is filled once per instance.
    /// </summary>
    private Dictionary<int, string> _AllLanguages = new Dictionary<int, string>();
    /// <summary>
    /// OnOK calls this without a null check, so it must be set before the player confirms a
    /// selection.
    /// </summary>
    private Action<LanguageType> _callback;

    [Inject]
    private IPlatformSupportPlugin _platformSupportPlugin;

    private SelectLanguagePopupElements Elements {
        get{return (SelectLanguagePopupElements) this._elements;}
    }
    
    public override bool UIC_Initialize(UIC_Callback callback) {
        this.SetPrefab("SelectLanguagePopupV");
        _selectedLanguageButton = null;
        return base.UIC_Initialize(callback);
    }

    public override bool UIC_Destroy(UIC_Callback callback) {
        this.Elements.MainListBox.removeAllSilent ();

        if (_resource != null) {
            _resource.Release ();
            _resource = null;
        }

        _selectedLanguageButton = null;

        return base.UIC_Destroy(callback);
    }
    
    public override bool UIC_LoadState(UIC_Callback callback) {
        Array values = Enum.GetValues(typeof(LanguageType));
        // Each boxed enum value is unboxed to int, which relies on LanguageType having int as its
        // underlying type.
        foreach(int val in values) {
            _AllLanguages.Add(val, _localizationManager.Localize(LanguageUtil.GetLocKeyForLanguageType((LanguageType) val)));
        }
        return base.UIC_LoadState(callback);
    }
    
    public override bool UIC_LoadUIResources(UIC_Callback callback = null) {
        // The base call gets no callback; the caller's callback is reported only once the prefab
        // request in LoadPrefabs finishes.
        if (!base.UIC_LoadUIResources()) {
            return false;
        }
        this.LoadPrefabs(callback);
        return true;
    }
    
    private void LoadPrefabs(UIC_Callback callback) {
        // On success the callback reports true only when a handle came back; the error handler
        // logs and reports false.
        _resourceCache.GetResource(LANGUAGE_LIST_SMART, (ResourceHandle resource, List<object> payload) => {
            this.PrefabsLoaded(resource, payload);
            callback(this, resource != null);
        }, null, (ResourceError resError, List<object> payload) => {
            this.LogError("Could not load languages! Quit!");
            callback(this, false);
        });
    }
    
    private void PrefabsLoaded(ResourceHandle resource, List<object> payload) {
        _resource = resource;
        if (_resource == null) {
            return;
        }
        // all resources load together
        _languageListSmartItemPrefab = (GameObject)_resource.Get();
    }

    public override void UIC_OnReadyToShow () {
        base.UIC_OnReadyToShow ();
        this.Elements.TitleLabel.label.text = _localizationManager.Localize ("LANGUAGE_SELECT_TITLE");
        this.Elements.OkButton.label.text = _localizationManager.Localize ("ENTER_NAME_OK_BUTTON");

        this.Elements.OkButton.clickUpCallback = OnOK;
    }
    
    public override bool UIC_Show(UIC_Callback callback) {
        // If the key is missing, _selectedLanguage keeps its earlier or default value, so the
        // initially active item may not match the current language.
        if(this.HasTransitionInfoItem(SELECTED_LANGUAGE_KEY)) {
            _selectedLanguage = (LanguageType)this.GetTransitionInfoItem(SELECTED_LANGUAGE_KEY);
        } else {
            this.LogError ("Transition info key SELECTED_LANGUAGE_KEY is required for this screen");
        }

        // The list is rebuilt on every show, clearing old items and resetting the scroll to the
        // top first.
        this.GenerateLanguageList();
        
        this.Elements.OkButton.passive = false;
        
        return base.UIC_Show (callback);
    }
    
    public void SetCallback(Action<LanguageType> callback) {
        _callback = callback;
    }

    private void GenerateLanguageList() {
        this.Elements.MainListBox.removeAllSilent();
        this.Elements.MainListBox.setScrollPosition(Vector2.zero);
        
        foreach(KeyValuePair<int, string> pair in _AllLanguages) {
            LanguageListSmartElements smartItem = this.Elements.MainListBox.PushListItemSilent<LanguageListSmartElements>(_languageListSmartItemPrefab);

            smartItem.SelectButton.clickUpCallback = OnLanguageSelect;
            // The enum's int value rides on the button so OnOK can turn the pressed button back
            // into a LanguageType.
            smartItem.SelectButton.userData = pair.Key;

            smartItem.ItemLabel.label.text = pair.Value;

            // Only the item matching the current language starts active and becomes the tracked
            // selection.
            if((int)_selectedLanguage == pair.Key) {
                iGUIToggleButton button = smartItem.SelectButton as iGUIToggleButton;
                button.Active = true;
                _selectedLanguageButton = button;
            }
        }
        this.Elements.MainListBox.refreshRect();
    }

    public override void UIC_OnFadeInComplete() {
        _platformSupportPlugin.PrepareVerticalScrollbarCommonStyle(this);
    }
    
    public override bool UIC_Hide(UIC_Callback callback) {
        AudioPoolSystem.Instance.PlayPopupCloseSound();
        return base.UIC_Hide(callback);
    }

    public override void UIC_OnScrimClicked() {
        OnClose();
    }

    private void OnClose(iGUIElement element = null) {
        AudioPoolSystem.Instance.PlayPopupCloseSound();
        Destroy();
    }

    private void OnOK(iGUIElement element = null) {
        // With no selection, OK behaves like closing: close sound, destroy, no callback.
        if(_selectedLanguageButton != null) {
            AudioPoolSystem.Instance.PlayUIButtonClick();
            
            int selectedLanguageIndex = (int)_selectedLanguageButton.userData;
            
            _callback ((LanguageType) selectedLanguageIndex);
            Destroy();
        } else {
            AudioPoolSystem.Instance.PlayPopupCloseSound();
            Destroy();
        }
    }

    /// <summary>
    /// Activates the tapped toggle and deactivates the one tracked before. With A selected, tapping
    /// B leaves B active and tracked. Tapping B again sets it active, then inactive as the previous
    /// one, and clears the tracking, so a second tap deselects.
    /// </summary>
    private void OnLanguageSelect(iGUIElement element = null){
        AudioPoolSystem.Instance.PlayUIButtonClick();
        
        iGUIButton button = element as iGUIButton;
        
        iGUIToggleButton itBtn = element as iGUIToggleButton;
        itBtn.Active = true;
        
        if(_selectedLanguageButton != null) {
            itBtn = _selectedLanguageButton as iGUIToggleButton;
            itBtn.Active = false;
        }
        
        // Compares by reference; a repeat tap on the tracked button clears the selection instead
        // of keeping it.
        if(_selectedLanguageButton != button) {
            _selectedLanguageButton = element as iGUIButton;
        } else {
            _selectedLanguageButton = null;
        }
    }

    public override bool OnBackPressed() {
        OnClose();
        return true;
    }
}
