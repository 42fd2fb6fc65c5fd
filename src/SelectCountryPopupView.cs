/*
 * Country picker popup that lists localized country names and stores the chosen country. Country
 * keys come from localization and are sorted with the US first, then by localized name. Each key
 * is kept on a toggle button in the list. A list item prefab is loaded before the list is built.
 * OK passes the code taken from the selected key to geolocation and to the email and SMS plugin,
 * then opens the ally popup. Closing, going back or pressing OK with nothing selected just closes
 * the popup.
 */
using System.Collections.Generic;
using iGUI;
using UnityEngine;

public class SelectCountryPopupView : PopupView
{
	public static readonly string COUNTRY_LIST_SMART = "ui.CountryListSmart";
	/// <summary>
	/// This key is always sorted to the top of the list.
	/// </summary>
	public static readonly string COUNTRY_US_CODE = "COUNTRY_NAME_US";
	
    [Inject]
    private GeolocationHelper _geolocationHelper;
    [Inject]
    private IEmailAndSmsPlugin _emailSmsPlugin;
	
	private UnityEngine.Object _countryListSmartItemPrefab;
	private ResourceHandle _resource;

	private List<string> _AllCountries = new List<string>();
	
	/// <summary>
	/// The toggle button currently selected, or null when nothing is chosen; OK relies on it.
	/// </summary>
	private iGUIButton _selectedCountryButton;
	
    [Inject]
    private IPlatformSupportPlugin _platformSupportPlugin;
    
    private SelectCountryPopupElements Elements
    {
        get { return (SelectCountryPopupElements)_elements; }
    }
    
	public override bool UIC_Initialize(UIC_Callback callback)
	{	
		SetPrefab("SelectCountryPopupV");
		
		_selectedCountryButton = null;
		
		return base.UIC_Initialize(callback);
	}
	
	public override bool UIC_Destroy(UIC_Callback callback)
	{
		Elements.MainListBox.removeAllSilent();
		if (_resource != null)
		{
			_resource.Release();
			_resource = null;
		}
		
		_selectedCountryButton = null;
		
		return base.UIC_Destroy(callback);		
	}
	
	public override bool UIC_LoadState(UIC_Callback callback)
	{
		// Keys are appended to the list, and sorting needs the localization manager because it
		// compares translated names.
		_AllCountries.AddRange(_localizationManager.GetAllCountries());
		_AllCountries.Sort(CountrySortingFunc);
		
		return base.UIC_LoadState(callback);
	}
	
	public override bool UIC_LoadUIResources(UIC_Callback callback = null)
	{
        // Returns true once loading has started; whether the prefab arrived is reported later
        // through the callback.
        if (!base.UIC_LoadUIResources(null))
            return false;
		
		LoadPrefabs(callback);

        return true;
	}
	
	void LoadPrefabs(UIC_Callback callback)
	{
		_resourceCache.GetResource(COUNTRY_LIST_SMART,
			(ResourceHandle resource, List<object> payload) =>
			{
				PrefabsLoaded(resource, payload);
				// A null handle reports failure to the view controller; a load error also
				// reports failure.
				callback(this, resource != null);
			},
			null,
			(ResourceError resError, List<object> payload) =>
			{
				this.LogError("Could not load ally screen assets for pve map! Quit!");
				callback(this, false);
			});
	}
	
	void PrefabsLoaded(ResourceHandle resource, List<object> payload)
	{
		_resource = resource;
		if (_resource == null)
			return;
		// The prefab stays unset when the handle is null; the list is then built from it anyway.
		_countryListSmartItemPrefab = (GameObject)_resource.Get();
		
	}
	
	public override void UIC_OnReadyToShow()
	{
        base.UIC_OnReadyToShow();

		Elements.TitleLabel.label.text = _localizationManager.Localize("COUNTRY_SELECT_TITLE");
		Elements.OkButton.label.text = _localizationManager.Localize("ENTER_NAME_OK_BUTTON");
		Elements.OkButton.clickUpCallback = OnOK;
	}
	
	public override bool UIC_Show(UIC_Callback callback)
	{
		GenerateCountryList();
		
		Elements.OkButton.passive = false;
		
		return base.UIC_Show(callback);
	}
	
	void GenerateCountryList()
	{
		Elements.MainListBox.removeAllSilent();
		Elements.MainListBox.setScrollPosition(Vector2.zero);
		
		foreach (string country in _AllCountries)
		{
			// Each button keeps the raw country key in userData; OK reads it from there.
			CountryListSmartElements elements = SmartObjectUtil.PushListItemSilent<CountryListSmartElements>(Elements.MainListBox, _countryListSmartItemPrefab);
			elements.CountryButton.clickUpCallback = OnCountrySelect;
			elements.CountryButton.userData = country;
			elements.CountryLabel.label.text = _localizationManager.Localize(country);
		}
		
		Elements.MainListBox.refreshRect();
	}

	public override void UIC_OnFadeInComplete()
	{
		_platformSupportPlugin.PrepareVerticalScrollbarCommonStyle(this);
	}

	public override bool UIC_Hide(UIC_Callback callback)
	{
		AudioPoolSystem.Instance.PlayPopupCloseSound();
		
		return base.UIC_Hide(callback);
	}
	
	public override void UIC_OnScrimClicked()
	{
		OnClose();
	}
	
	void OnClose(iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayPopupCloseSound();
		
		Destroy();
	}
	
	int CountrySortingFunc(string country1, string country2)
	{
		// The US check runs before the name comparison, so its translated name does not affect its
		// place. All other keys are compared by localized text with string.CompareTo.
		string localizedCountryString1 = _localizationManager.Localize(country1);
		string localizedCountryString2 = _localizationManager.Localize(country2);

		if (country1 == country2)
		{
			return 0;
		}
		
		if (country1 == COUNTRY_US_CODE)
		{
			return -1;
		}
		
		if (country2 == COUNTRY_US_CODE)
		{
			return 1;
		}
		
		return localizedCountryString1.CompareTo(localizedCountryString2);
	}
	
	void OnOK(iGUIElement element = null)
	{
		if (_selectedCountryButton != null)
		{
			string selectedCountryKey = _selectedCountryButton.userData as string;
			
			// The code is the third part of the key when split on underscores; for example,
			// "COUNTRY_NAME_US" gives "US".
			string countryCode = selectedCountryKey.Split('_')[2];
            _geolocationHelper.SetCountryCode(countryCode);

            _emailSmsPlugin.Configure(countryCode);

            AudioPoolSystem.Instance.PlayUIButtonClick();

			// The ally popup opens with this popup's transition info before this popup is
			// destroyed.
			UIC.ShowView<AllyPopupView>(TransitionInfo, true, null, BusyOverlay.BusyOverlayMode.darkenedScreen);
			Destroy();
		}
		else
		{
			AudioPoolSystem.Instance.PlayPopupCloseSound();
			Destroy();
		}
	}
	
	void OnCountrySelect(iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		
		iGUIButton btn = element as iGUIButton;
		iGUIToggleButton toggButton = element as iGUIToggleButton;
		// Only the newly tapped button is activated here, and any earlier selection is turned off
		// below. Tapping the selected country again leaves it inactive and clears the selection.
		toggButton.Active = true;
		
		//deactivate prior selected button
		if (_selectedCountryButton != null)
		{
			toggButton = _selectedCountryButton as iGUIToggleButton;
			toggButton.Active = false;
		}

		//if this is  a new country selection
		if (_selectedCountryButton != btn)
			_selectedCountryButton = element as iGUIButton;
		else
			_selectedCountryButton = null;

	}
	
	public override bool OnBackPressed()
	{
		OnClose();
		return true;
	}
}
