/*
 * Drives a modal loading overlay at the top depth. It either darkens the screen or shows a
 * please-wait panel holding a rotating tip, an FTUE picture and message, or a weighted-random
 * interstitial. Callers use ShowWaitMessage to pick a mode and show the view, and ClearWaitMessage
 * to hide it. Both rely on currentMode, which UIC_OnReadyToShow resets to disabled. In tips mode
 * the show time is stamped so the clear path can hold the overlay up for at least one second, and
 * interstitial textures are tracked in _textureHandles and released in UIC_Destroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using iGUI;

internal class BusyOverlayView : GlobalView
{
	/// <summary>
	/// ClearWaitMessage measures the elapsed milliseconds in tips mode against this floor, in
	/// seconds.
	/// </summary>
	private const float MIN_LOADING_DURATION_SECONDS = 1.0f;

	[Inject]
	private TimeInfo _timeInfo;

	public BusyOverlay.BusyOverlayMode currentMode;
	/// <summary>
	/// Timestamp in milliseconds from TimeInfo, set each time tips mode is entered.
	/// </summary>
	private long _timeTipsLastShownMS;
	/// <summary>
	/// Filled in UIC_OnReadyToShow in the same order as _tipLocalizationKeys. ShowTip uses one
	/// index for both arrays, so they must keep equal length and matching order.
	/// </summary>
	private iGUIImage[] _tipImages;
	private int _tipCount;

	/// <summary>
	/// Index into BACKGROUND_NAMES of the last FTUE picture shown; -1 before any has been chosen.
	/// </summary>
	private int _currentLoadingImageIndex = -1;

	private static string[] _tipLocalizationKeys = 
	{ 
		"HELPOVERLAY_PANEL_1_2", 
		"CONSUME_FTUE_CONSUME_HOW_TO", 
		"HELPOVERLAY_PANEL_3_2", 
		"HELPOVERLAY_PANEL_3_3", 
		"HELPOVERLAY_PANEL_4_0", 
		"HELPOVERLAY_PANEL_4_1", 
		"HELPOVERLAY_PANEL_4_2",
		"HELPOVERLAY_PANEL_4_3",
		"HELPOVERLAY_PANEL_4_4"
	};

	private class FTUELoadingValues
	{
		public string messageLocKey;
		public string imageName;

		public FTUELoadingValues(string messageLocKey, string imageName)
		{
			this.messageLocKey = messageLocKey;
			this.imageName = imageName;
		}
	}

	private static readonly FTUELoadingValues[] BACKGROUND_NAMES = 
	{
		new FTUELoadingValues ("LOADING_MESSAGE_FTUE_01", "LoadingArt/loadingart1"), 
		new FTUELoadingValues ("LOADING_MESSAGE_FTUE_02", "LoadingArt/loadingart2"), 
		new FTUELoadingValues ("LOADING_MESSAGE_FTUE_03", "LoadingArt/loadingart3"), 
		new FTUELoadingValues ("LOADING_MESSAGE_FTUE_04", "LoadingArt/loadingart4"), 
		new FTUELoadingValues ("LOADING_MESSAGE_FTUE_05", "LoadingArt/loadingart5")
	};

	/// <summary>
	/// Handles of the textures loaded into the interstitial image, all released together in
	/// UIC_Destroy.
	/// </summary>
	private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();

	/// <summary>
	/// Scrim opacity captured the first time an override is applied; -1 means nothing has been
	/// captured yet.
	/// </summary>
	private float _originalOpacity = -1;

	private BusyOverlayElements Elements
	{
		get
		{
			return (BusyOverlayElements)BaseElements;
		}
	}

	public override bool GU_TopUIHomeButtonEnabled()
	{
		return false;
	}

	public override bool GU_TopUIEnabled()
	{
		return false;
	}

	public override bool Modal
	{
		get
		{
			return true;
		}
	}

	public override int InitialDepth
	{
		get
		{
			// This should always be the top dog when it comes to UI
			return 100;
		}
	}

	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("Prefabs/BusyOverlayV");
		SetUseBuiltInResources(true);
		return base.UIC_Initialize(callback);
	}

	public override bool UIC_Destroy(UIC_Callback callback)
	{
		ResourceCacheUtil.ReleaseAndClearResourceHandles(_textureHandles);
		return base.UIC_Destroy(callback);
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();

		_tipImages = new iGUIImage[]
		{
			Elements.HelpOverlayPanel_1_3,
			Elements.HelpOverlayPanel_2_2,
			Elements.HelpOverlayPanel_3_3,
			Elements.HelpOverlayPanel_3_4,
			Elements.HelpOverlayPanel_4_1,
			Elements.HelpOverlayPanel_4_2,
			Elements.HelpOverlayPanel_4_3,
			Elements.HelpOverlayPanel_4_4,
			Elements.HelpOverlayPanel_4_5
		};
		currentMode = BusyOverlay.BusyOverlayMode.disabled;

		// Preloads the texture of every interstitial with a positive weight, active or not, into
		// the same image, keeping each handle for release.
		foreach (InterstitialMessageDO interstitialMessage in _domain.InterstitialMessages.InterstitialMessages)
		{
			if (interstitialMessage.LoadingScreenWeight > 0)
			{
				ResourceCacheUtil.LoadTextureIntoIGUIImage(interstitialMessage.TextureKey, Elements.BusyOverlay_InterstitialImage, _textureHandles);
			}
		}

		_tipCount = _tipImages.Length;
	}

	// For busy Overlay to ignore all input controls
	public override void SetPassiveInputMode(bool passive)
	{
		// do nothing.
	}

	public bool IsWaitMessageShowing()
	{
		return Visible &&
			(currentMode == BusyOverlay.BusyOverlayMode.rotatingTips || currentMode == BusyOverlay.BusyOverlayMode.darkenedScreen);
	}

	public void ShowWaitMessage(BusyOverlay.BusyOverlayMode mode, string tipsMessageKey, UIC_Callback onShownCallback = null)
	{
		// A non-negative override sets the scrim opacity, and the prefab's opacity is saved once
		// so a later call without an override can restore it. If no override was ever applied, the
		// saved value stays -1 and nothing is restored.
		if (mode == BusyOverlay.BusyOverlayMode.darkenedScreen)
		{
			float newOpacity = UIC.GetScrimOpacityOverride();
			if (newOpacity >= 0)
			{
				if (_originalOpacity < 0)
				{
					_originalOpacity = Elements.DarkenedScreen_BackgroundImage.opacity;
				}

				Elements.DarkenedScreen_BackgroundImage.opacity = newOpacity;
			}
			else if (_originalOpacity > 0)
			{
				Elements.DarkenedScreen_BackgroundImage.opacity = _originalOpacity;
			}
		}

		// The element layout is rebuilt only when the overlay is inactive or the mode changes, so
		// repeated calls in the same mode keep the tip already on screen.
		if (!Active || currentMode != mode)
		{
			switch (mode)
			{
			case BusyOverlay.BusyOverlayMode.rotatingTips:
				Elements.DarkenedScreenContainer.enabled = false;
				Elements.TipsContainer.enabled = true;
				Elements.TipsLoadingIndicator.enabled = true;
				Elements.WaitingLabel.label.text = _localizationManager.Localize(tipsMessageKey);

				// A loaded player who has not finished the FTUE sees the FTUE picture and message
				// instead of a tip or interstitial.
				bool ftue = _domain.Player != null &&  !_domain.Player.FTUEComplete;
				Elements.ClickCatcherFTUEMessageContainer.setEnabled(ftue);
				Elements.ClickCatcherFTUELoadingImage.setEnabled(ftue);
				// Both content containers start disabled; ShowTip or ShowInterstitial turns the
				// chosen one back on.
				Elements.BusyOverlayTipsImageContainer.setEnabled(false);
				Elements.BusyOverlay_InterstitialContainer.setEnabled(false);
				Elements.BusyOverlay_PleaseWaitContainer.setEnabled(true);

				if (ftue)
				{
					ShowFtueTip();
				}
				else
				{
					ShowRandomTipOrInterstitial();
				}

				_timeTipsLastShownMS = _timeInfo.GetCurrentTimestampMS();
				break;
			case BusyOverlay.BusyOverlayMode.darkenedScreen:
				Elements.DarkenedScreenContainer.enabled = true;
				Elements.DarkenedScreenLoadingIndicator.enabled = true;
				Elements.TipsContainer.enabled = false;
				break;
			case BusyOverlay.BusyOverlayMode.existing:
				// Don't change anything, keep the overlay in its current mode.
				break;
			default: // disabled
				Elements.DarkenedScreenContainer.enabled = false;
				Elements.TipsContainer.enabled = false;
				break;
			}
		}

		// existing never becomes currentMode, so IsWaitMessageShowing and ClearWaitMessage keep
		// seeing the last real mode.
		if (mode != BusyOverlay.BusyOverlayMode.existing)
		{
			currentMode = mode;
		}

		// An overlay that is already visible reports success to the callback at once instead of
		// going through Show.
		if (!Visible)
		{
			Show(onShownCallback);
		}
		else if (onShownCallback != null)
		{
			onShownCallback(this, true);
		}
	}

	public void ClearWaitMessage()
	{
		if (currentMode == BusyOverlay.BusyOverlayMode.rotatingTips)
		{
			// Example: shown 400 ms ago gives a delay of 1 - 0.4 = 0.6 s; shown 1500 ms ago gives
			// -0.5, which is clamped to 0.
			float timeElapsed = _timeInfo.GetCurrentTimestampMS() - _timeTipsLastShownMS;
			float delay = MIN_LOADING_DURATION_SECONDS - (timeElapsed / 1000f);
			delay = Math.Max(0, delay);
			_coroutineCreator.DelayAction(ClearWaitMessageFadeFinished, delay);
		}
		else
		{
			ClearWaitMessageFadeFinished();
		}
	}

	private void ClearWaitMessageFadeFinished()
	{
		// The check runs after any delay, so a request made during the wait keeps the overlay up.
		if (BusyOverlay.IsAnyShowing())
		{
			// someone else needs it
			return;
		}

		Hide();
	}

	/// <summary>
	/// Picks by weight: the config tip weight plus the weights of active interstitials. Example:
	/// tip weight 50 and active weights 30 and 20 give a total of 100. Draws 0-49 show a tip, 50-79
	/// the first interstitial and 80-99 the second.
	/// </summary>
	public void ShowRandomTipOrInterstitial()
	{

		int tipWeight = _config.GetTipLoadingScreenWeight();
		int totalWeight = tipWeight;
		
		foreach(InterstitialMessageDO message in _domain.InterstitialMessages.InterstitialMessages)
		{
			if(message.Active)
			{
				totalWeight += message.LoadingScreenWeight;
			}			
		}
		
		// Random.Range with int bounds excludes the upper bound, so randomInt falls between 0 and
		// totalWeight - 1.
		int randomInt = UnityEngine.Random.Range(0, totalWeight);
		
		if(randomInt < tipWeight)
		{
			int tipIndex = UnityEngine.Random.Range(0, _tipCount);
			ShowTip(tipIndex);
		}
		else
		{
			// Subtracts each active weight until the remainder fits inside one. Inactive messages
			// are skipped here just as in the total, which keeps the ranges aligned.
			randomInt -= tipWeight;
			foreach(InterstitialMessageDO message in _domain.InterstitialMessages.InterstitialMessages)
			{
				if (message.Active)
				{	
					if(randomInt < message.LoadingScreenWeight)
					{
						ShowInterstitial(message);
						break;
					}
					else
					{
						randomInt -= message.LoadingScreenWeight;
					}
				}
			}
			
		}
	}

	public void ShowTip(int tipIndex)
	{
		Elements.BusyOverlayTipsImageContainer.setEnabled(true);

		Elements.TipLabel.label.text = _localizationManager.Localize(_tipLocalizationKeys[tipIndex]);
		// Enables only the picture whose index matches the tip and hides the rest.
		for (int i = 0; i < _tipImages.Length; ++i)
		{
			_tipImages[i].setEnabled(i == tipIndex);
		}
	}

	public void ShowInterstitial(InterstitialMessageDO message)
	{
		Elements.BusyOverlay_InterstitialContainer.setEnabled(true);
		Elements.BusyOverlay_PleaseWaitContainer.setEnabled(false);

		Elements.BusyOverlay_InterstitialHeaderLabel.label.text = _localizationManager.Localize(message.TitleKey);
		Elements.BusyOverlay_InterstitialTextLabel.label.text = _localizationManager.Localize(message.LoadingScreenTextKey);
		Elements.BusyOverlay_InterstitialSubtextLabel.label.text = _localizationManager.Localize(message.LoadingScreenSubtextKey);
		// A non-positive ExpireTime means no countdown. Otherwise the seconds left against
		// server-adjusted time are shown, clamped at zero; e.g. ExpireTime 1000 with now 940 shows
		// 60 seconds.
		if(message.ExpireTime <= 0)
		{
			Elements.BusyOverlay_InterstitialDurationLabel.setEnabled(false);
		}
		else
		{
			Elements.BusyOverlay_InterstitialDurationLabel.setEnabled(true);
			long seconds = message.ExpireTime - _domain.DeviceInfo.ServerAdjustedCurrentTime;
			seconds = Mathf.Max((int)seconds, 0);			
			Elements.BusyOverlay_InterstitialDurationLabel.label.text = TimeUtil.ShortTimeString(seconds);
		}
		// The handle joins _textureHandles, so this texture is released with the others on
		// destroy.
		ResourceCacheUtil.LoadTextureIntoIGUIImage(message.TextureKey, Elements.BusyOverlay_InterstitialImage, _textureHandles);
	}

	private void ShowFtueTip()
	{
		FTUELoadingValues loadingValues = GetNewFTUELoadingValues ();

		Elements.ClicCatcherFTUELoadingMessage.label.text = _localizationManager.Localize(loadingValues.messageLocKey);
	
		// The old texture is unloaded only after the new one is assigned, so the image never
		// points at an unloaded asset. A failed load is logged and leaves the image empty.
		Texture oldTex = Elements.ClickCatcherFTUELoadingImage.image;

		Texture newTex = Resources.Load(loadingValues.imageName) as Texture; 
		if (newTex == null)
		{
			this.LogWarning("Not able to load the new FTUE loading image " + loadingValues.imageName);
		}
		Elements.ClickCatcherFTUELoadingImage.image = newTex;

		if (oldTex != null)
		{
			Resources.UnloadAsset (oldTex);
		}
	}

	private FTUELoadingValues GetNewFTUELoadingValues()
	{
		// Adds an offset of 1 to Length - 1, modulo the length, so the same picture never appears
		// twice in a row; e.g. index 3 plus offset 4 gives 7 % 5 = 2.
		_currentLoadingImageIndex = (_currentLoadingImageIndex + UnityEngine.Random.Range (1, BACKGROUND_NAMES.Length)) % BACKGROUND_NAMES.Length;
		return BACKGROUND_NAMES [_currentLoadingImageIndex];
	}
}
