/*
 * Runs a debug options screen as a game state: it loads a view, wires its buttons and switches to
 * developer settings and server debug services, and fades the screen in once it is ready. The
 * constructor arms a waiter with two waits, one reported at the end of ViewReady and one by
 * OnEnter, and the waiter's finish runs FadeIn. Switch handlers write straight to settings held by
 * Client, EASPProxy, MessageManager and LocalizationManager. Service buttons block input with an
 * invisible click catcher, and each service callback clears it. OnExit fades out, then Unload
 * shuts the view down.
 */
using UnityEngine;
using iGUI;
using System.Collections;
using System.Collections.Generic;

public class DebugOptionsScreenGS : GameState {
	// The game state code reads the prefs as LocalPrefs.X; this is the injector's one.
	private static LocalPrefs LocalPrefs { get { return Injector.Instance.Get<LocalPrefs>(); } }
	private readonly View<DebugOptionsScreenElements> view = new View<DebugOptionsScreenElements>();
	private readonly Waiter LoadWaiter = new Waiter();
	
	/// <summary>
	/// Screen size captured once at construction; resolution scaling always multiplies this base,
	/// so repeated toggles do not compound.
	/// </summary>
	private Vector2 _BaseRes = new Vector2();
	
	public DebugOptionsScreenGS() {
		_BaseRes.x = Screen.width;
		_BaseRes.y = Screen.height;
		
		this.Initialized = false;
		
		// FadeIn runs only after the waiter has been told about both listed calls.
		LoadWaiter
			.Wait(ViewReady)
			.Wait(base.OnEnter)
			.OnFinished(FadeIn);
	}
	
	private void ViewReady() {
		// The root starts fully transparent so the fade-in can raise its opacity from zero.
		this.view.Root.opacity = 0;
		
		view.Elements.ExitButton.clickUpCallback = OnExitButtonClick;
		view.Elements.ResetProfile.clickUpCallback = OnResetButtonClick;
		view.Elements.FPSButton.clickUpCallback = OnFPSButtonClick;
		view.Elements.ToggleResolution.clickUpCallback = OnResolutionToggle;
		
		// With server debug options off, the server buttons get no click callbacks, are made
		// passive, and the unit grant container is disabled.
		if (Config.Instance.GetServerDebugOptionsEnabled()) {
			view.Elements.RunesButton.clickUpCallback = OnGiveMeRunesButtonClick;
			view.Elements.CreamButton.clickUpCallback = OnMakeMeRichButtonClick;
			view.Elements.UnitsButton.clickUpCallback = OnGiveMeUnitsButtonClick;
			view.Elements.LevelUpButton.clickUpCallback = OnLevelUpButtonClick;
			view.Elements.HighEndSquadButton.clickUpCallback = OnHighEndSquadButtonClick;
		} else {
			view.Elements.RunesButton.passive = true;
			view.Elements.CreamButton.passive = true;
			view.Elements.UnitsButton.passive = true;
			view.Elements.HighEndSquadButton.passive = true;
			view.Elements.LevelUpButton.passive = true;
			view.Elements.GrantUnitsContainer.enabled = false;
		}
		
		// The image download runs as a coroutine, so the view finishes its wiring without waiting
		// for it.
		CoroutineCreator.Instance.StartCoroutine(LoadButtonImage("http://mtv.mtvnimages.com/onair/pimp_my_ride/season6/NEW_main_image_6_07/pimp-my-ride_281x211.jpg?quality=0.85", view.Elements.HighEndSquadButton));
		
		view.Elements.DevStoreSwitch.valueChangeCallback += DevStoreSwitchChanged;
		// Each switch is set to show the current value of the setting it controls.
		view.Elements.DevStoreSwitch.value = Client.Instance.GetDevStoreEnabled();
		
		view.Elements.DevSuspendPurchaseProcessingSwitch.valueChangeCallback += DevSuspendPurchaseProcessingChanged;
		view.Elements.DevSuspendPurchaseProcessingSwitch.value = EASPProxy.devSuspendPurchaseProcessing;
		
		view.Elements.DevTreatReceiptsAsLooseSwitch.valueChangeCallback += DevTreatReceiptsAsLooseChanged;
		view.Elements.DevTreatReceiptsAsLooseSwitch.value = EASPProxy.devSimulateLooseReceipts;
		
		// Applies the dev-store dependency once for the initial values; DevStoreSwitchChanged
		// repeats it on every change.
		UpdatePurchaseOptions();

		view.Elements.LogErrorPopupSwitch.valueChangeCallback += DebugLogErrorChanged;
		view.Elements.LogErrorPopupSwitch.value = MessageManager.Instance.GetDebugLogErrorAsPopup();
		
		view.Elements.LanguageDropDownList.removeAll();
		// "NONE" sits at index 0 and stands for no override; LanguageChanged maps index 0 to
		// ENG_US.
		view.Elements.LanguageDropDownList.addOption("NONE");
		for(int i = 0; i < LocalizationManager.ALL_LANGUAGE_CODES.Length; i++) 	{
			view.Elements.LanguageDropDownList.addOption(LocalizationManager.ALL_LANGUAGE_CODES[i]);
			Debug.Log ("SystemLanguage language "+LocalizationManager.ALL_LANGUAGE_CODES[i]);
		}
		view.Elements.LanguageDropDownList.valueChangeCallback += LanguageChanged;
		string lang = LocalizationManager.Instance.GetOverrideLanguage();
		// Selects the option whose text equals the override language; with no match the selection
		// is left unchanged, and with duplicate texts the last match wins.
		for (int ilang = 0; ilang < view.Elements.LanguageDropDownList.options.Count; ilang++) {
			if(lang == view.Elements.LanguageDropDownList.options[ilang].text ) {
				view.Elements.LanguageDropDownList.selectedIndex = ilang;
			}
		}
		view.Elements.SynergyIDLabel.label.text= "SynergyID: " + EASPClientLocator.GetEASPClient().GetSynergyID();
		view.Elements.SellIDLabel.label.text= "SellID: " + EASPClientLocator.GetEASPClient().GetSellID();
		view.Elements.LanguageDropDownList.passive = true;
		
		// Reports readiness to the waiter, which together with OnEnter's report lets FadeIn run.
		LoadWaiter.Called(ViewReady);
	}
	
	/// <summary>
	/// With the dev store on, both purchase switches become passive; with it off, both respond to
	/// input again.
	/// </summary>
	private void UpdatePurchaseOptions() {
		bool inStoreProcessing = view.Elements.DevStoreSwitch.value;

		view.Elements.DevSuspendPurchaseProcessingSwitch.passive = inStoreProcessing;
		view.Elements.DevTreatReceiptsAsLooseSwitch.passive = inStoreProcessing;
	}
	private void OnResolutionToggle(iGUIElement caller = null) {
		// For a 1280x720 base and a scale of 0.5 this requests 640x360, fullscreen, at refresh
		// rate 40; the int casts drop any fraction.
		Screen.SetResolution((int)(_BaseRes.x * view.Elements.ResolutionScale.value),(int)(_BaseRes.y * view.Elements.ResolutionScale.value),true,40);
	}
	
	private IEnumerator LoadButtonImage(string url, iGUIButton button)
	{
	   WWW www = new WWW(url);
	   yield return www;
	   // LoadImageIntoTexture resizes the 128x128 placeholder to the downloaded image's size; the
	   // label text is then cleared so only the image shows.
	   Texture2D tex = new Texture2D(128, 128);
	   www.LoadImageIntoTexture(tex);
	   button.label.image = tex;
	   button.label.text = string.Empty;
	}
	
	private void FadeIn() {
		// Registers the same two waits again so the waiter is armed for the next entry into this
		// state.
		LoadWaiter
			.Wait(ViewReady)
			.Wait(base.OnEnter)
			.OnFinished(FadeIn);
		
		this.Initialized = true;
		Transition.FadeIn<DebugOptionsScreenGS>(this, view.FadeIn, FadeInFinished, Fade.Screen);
	}
	
	public override void OnEnter() {
		// The view calls ViewReady once loaded, and OnEnter then reports its own call to the
		// waiter.
		view.Startup("DebugOptionsScreenV", ViewReady, false);
		LoadWaiter.Called(this.OnEnter);
	}
	
	public override void OnExit() {
		Transition.FadeOut<DebugOptionsScreenGS>(this, view.FadeOut, Unload, Fade.All);
	}
	
	private void FadeInFinished() {
		ClickCatcher.Instance.ClearWaitMessage();
	}
	
	/// <summary>
	/// Runs as the fade-out completion: clears Initialized and disables the view before shutting it
	/// down.
	/// </summary>
	private void Unload() {
		this.Initialized = false;
		view.Enabled = false;
		view.Shutdown();
	}
	
	public override void OnShutdown() {
		view.Shutdown();
	}

	private void DebugLogErrorChanged(iGUIElement element = null) {
		// Reads the new value from the switch that raised the event.
		iGUISwitch switchElement = element as iGUISwitch;
		MessageManager.Instance.SetDebugLogErrorAsPopup(switchElement.value);
	}
	private void DevStoreSwitchChanged(iGUIElement element = null) {
		iGUISwitch switchElement = element as iGUISwitch;
		
		Client.Instance.SetDevStoreEnabled(switchElement.value);
		// The store screen is refreshed so a dev-store change shows in its UI.
		StoreTabsScreenGS.RefreshUI(); // update sell price etc.
		
		UpdatePurchaseOptions();
	}
	
	private void DevSuspendPurchaseProcessingChanged(iGUIElement element = null) {
		iGUISwitch switchElement = element as iGUISwitch;
		
		EASPProxy.devSuspendPurchaseProcessing = switchElement.value;
	}
	private void DevTreatReceiptsAsLooseChanged(iGUIElement element = null) {
		iGUISwitch switchElement = element as iGUISwitch;
		
		EASPProxy.devSimulateLooseReceipts = switchElement.value;
	}
	private void LanguageChanged(iGUIElement element = null) {
		MessageManager.Instance.ShowMessage("Language Changed","You must restart the app for language changes to take effect", null);
		iGUIDropDownList dropDown = element as iGUIDropDownList;
		// A negative index is clamped to 0; for example, -1 becomes 0 and loads ENG_US, while
		// index 3 loads the text of option 3. The restart message is shown first in every case.
		if(dropDown.selectedIndex < 0 ) {
			dropDown.selectedIndex = 0;
		}
		if(dropDown.selectedIndex > 0 ) {
			string lang = dropDown.options[dropDown.selectedIndex].text;
			Debug.Log("DebugOptionsScreenGS LanguageChanged "+ lang);
			LocalizationManager.Instance.LoadLanguage(lang, false);
		} else {
			LocalizationManager.Instance.LoadLanguage("ENG_US", false);
		}
	}
	
	private void OnExitButtonClick(iGUIElement element = null) {
		Transition.ToState<MainScreenGS>();
	}

	private void OnResetButtonClick(iGUIElement element = null) {
		// Local prefs are wiped before the server reset is requested, so they are gone even if the
		// call fails.
		LocalPrefs.DeleteAll();
		// The invisible click catcher blocks input until one of the callbacks below clears it.
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
		Services.ResetPlayer.Invoke(new ServiceActions
		{
		    Completed = () => {Debug.Log("Complete"); ClickCatcher.Instance.ClearWaitMessage();},
		    Succeeded = () => {Debug.Log("Succeeded"); ClickCatcher.Instance.ClearWaitMessage();},
		    Failed = (error) => {Debug.Log("Failed " + error); ClickCatcher.Instance.ClearWaitMessage();},
		});
	}

	private void OnMakeMeRichButtonClick(iGUIElement element = null) {
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
		// Only success returns to the main screen; on failure the player stays here.
		Services.MakeMeRich.Invoke(new ServiceActions
		{
		    Completed = () => {Debug.Log("Complete"); ClickCatcher.Instance.ClearWaitMessage();},
		    Succeeded = () => {Debug.Log("Succeeded"); ClickCatcher.Instance.ClearWaitMessage(); Transition.ToState<MainScreenGS>();},
		    Failed = (error) => {Debug.Log("Failed " + error); ClickCatcher.Instance.ClearWaitMessage();},
		});
	}
	
	private void OnFPSButtonClick(iGUIElement element = null) {
		// Looks the object up by name on each click and turns on its FPS component, then clears
		// any wait message.
		GameObject g = GameObject.Find("_Systems");
		g.GetComponent<FPS>().enabled = true;
		ClickCatcher.Instance.ClearWaitMessage();
	}
	
	private void OnGiveMeRunesButtonClick(iGUIElement element = null) {
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
		Services.GrantAllRunes.Invoke(new ServiceActions
		{
		    Completed = () => {Debug.Log("Complete"); ClickCatcher.Instance.ClearWaitMessage();},
		    Succeeded = () => {Debug.Log("Succeeded"); ClickCatcher.Instance.ClearWaitMessage(); Transition.ToState<MainScreenGS>();},
		    Failed = (error) => {Debug.Log("Failed " + error); ClickCatcher.Instance.ClearWaitMessage();},
		});
	}
	
	/// <summary>
	/// Sends the unit list exactly as typed into UnitDefField through the grant service; success
	/// returns to the main screen.
	/// </summary>
	private void OnGiveMeUnitsButtonClick(iGUIElement element = null) {
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
		Services.GrantAllUnits.Invoke(new ServiceActions
		{
		    Completed = () => {Debug.Log("Complete"); ClickCatcher.Instance.ClearWaitMessage();},
		    Succeeded = () => {Debug.Log("Succeeded"); ClickCatcher.Instance.ClearWaitMessage(); Transition.ToState<MainScreenGS>();},
		    Failed = (error) => {Debug.Log("Failed " + error); ClickCatcher.Instance.ClearWaitMessage();},
		}, new Protos.GetRosterRequest {
			UnitDefList = view.Elements.UnitDefField.value
		});
	}
	
	/// <summary>
	/// Unlike the other grant buttons, success here stays on this screen.
	/// </summary>
	private void OnLevelUpButtonClick(iGUIElement element = null) {
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
		Services.IncreaseSquadLevel.Invoke(new ServiceActions
		{
		    Completed = () => {Debug.Log("Complete"); ClickCatcher.Instance.ClearWaitMessage();},
		    Succeeded = () => {Debug.Log("Succeeded"); ClickCatcher.Instance.ClearWaitMessage();},
		    Failed = (error) => {Debug.Log("Failed " + error); ClickCatcher.Instance.ClearWaitMessage();},
		}, new Protos.IncreaseSquadLevelRequest());
	}

	private void OnBagOfGemsButtonClick(iGUIElement element = null) {
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
		Services.BuyItem.Invoke(new ServiceActions
		{
		    Completed = () => {Debug.Log("Complete"); ClickCatcher.Instance.ClearWaitMessage();},
		    Succeeded = () => {Debug.Log("Succeeded"); ClickCatcher.Instance.ClearWaitMessage(); Transition.ToState<MainScreenGS>();},
		    Failed = (error) => {Debug.Log("Failed " + error); ClickCatcher.Instance.ClearWaitMessage();},
		}, new Protos.StoreTransactionRequest {
			Receipt = "863030",
			PaymentCurrency = CurrencyEnum.REAL_WORLD_CURRENCY.GetHashCode(),
		});
	}
	
	private void OnHighEndSquadButtonClick(iGUIElement element = null) {
		// A fixed list in the same comma-separated form UnitDefField supplies, sent through the
		// same grant service as the units button.
		var params1 = "41,121,125,157,161,225,229,233,333,337,341,345,357,361,365,369,377,381,385,389,393,401,405";
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
		Services.GrantAllUnits.Invoke(new ServiceActions
		{
		    Completed = () => {Debug.Log("Complete"); ClickCatcher.Instance.ClearWaitMessage();},
		    Succeeded = () => {Debug.Log("Succeeded"); ClickCatcher.Instance.ClearWaitMessage(); Transition.ToState<MainScreenGS>();},
		    Failed = (error) => {Debug.Log("Failed " + error); ClickCatcher.Instance.ClearWaitMessage();},
		}, new Protos.GetRosterRequest {
			UnitDefList = params1
		});
	}
}
