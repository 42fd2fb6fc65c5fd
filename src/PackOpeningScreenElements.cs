/*
 * Holds the pack-opening reveal screen's elements and builds its unit details panel. Initialize
 * hides the squad buttons, the next and buy-another buttons, the unit details container and the
 * rune images, then waits one frame before asking the resource cache for the "ui.UnitDetailsSmart"
 * prefab. On success the prefab is pushed into UnitDetailsContainer, and the screen's callback is
 * handed to the new panel's own Initialize, so the caller hears back once that panel reports
 * ready. Shutdown undoes these steps in reverse and copes with a load that never finished.
 */
using UnityEngine;
using iGUI;
using System;
using System.Collections.Generic;

/// <summary>
/// Pack-opening reveal screen; it loads the unit details panel asynchronously during Initialize.
/// </summary>
public class PackOpeningScreenElements : Elements {

	/// <summary>
	/// Initialize uses this injected instance when it is set and otherwise asks the injector for
	/// one.
	/// </summary>
	[Inject] protected CoroutineCreator _coroutineCreator;

	[HideInInspector] public iGUIContainer RuneContainer;
	[HideInInspector] public iGUIImage RuneImage;
	[HideInInspector] public iGUIImage RuneFtueGlow;
	[HideInInspector] public iGUIImage RuneBurstImage;

	[HideInInspector] public iGUIContainer GearContainer;
	[HideInInspector] public iGUIImage GearImage;
	[HideInInspector] public iGUIImage GearBurstImage;

	[HideInInspector] public iGUIContainer TomeContainer;
	[HideInInspector] public iGUIImage TomeImage;
	[HideInInspector] public iGUIImage TomeBurstImage;

	[HideInInspector] public iGUIContainer PackCurrencyReward;
	[HideInInspector] public iGUIImage PackCurrencyReward_Icon;
	[HideInInspector] public iGUILabel PackCurrencyReward_Amount;
	[HideInInspector] public iGUIImage PackCurrencyBurstImage;
	
	[HideInInspector] public iGUIImage PackOpeningFtueScrim;
	
	[HideInInspector] public iGUIContainer RuneBadgeContainer;
	[HideInInspector] public iGUILabel RuneBadgeLabel;

	[HideInInspector] public iGUIImage InitiativeIconFast;
	[HideInInspector] public iGUIImage InitiativeIconNormal;
	[HideInInspector] public iGUIImage InitiativeIconSlow;

	[HideInInspector] public iGUIButton nextButton;
	[HideInInspector] public iGUIButton BuyAnotherButton;
	[HideInInspector] public iGUIButton SkipButton;

	[HideInInspector] public iGUIButton PackOpenTrainingButton;
	[HideInInspector] public iGUIButton PackOpenRunesButton;
	[HideInInspector] public iGUIButton PackOpenSquadButton;

	[HideInInspector] public iGUIContainer UnitDetailsContainer;
	[HideInInspector] public iGUIContainer SquadButtonsContainer;
	[HideInInspector] public iGUIContainer NextButtonsContainer;

	// The unit details of the game-state pack opening screen (PackOpeningScreenGS).
	[HideInInspector] public iGUIProgressBar XPBar;
	[HideInInspector] public iGUILabel UnitTitleLabel;
	[HideInInspector] public iGUILabel UnitRarityLabel;
	[HideInInspector] public iGUILabel CurrentLevel;
	[HideInInspector] public iGUILabel MaxLevel;
	[HideInInspector] public iGUILabel XPTitleLabel;
	[HideInInspector] public iGUILabel PowerTitleLabel;
	[HideInInspector] public iGUILabel PowerLabel;
	[HideInInspector] public iGUILabel HealthTitleLabel;
	[HideInInspector] public iGUILabel HPLabel;
	[HideInInspector] public iGUILabel CritTitleLabel;
	[HideInInspector] public iGUILabel CritLabel;
	[HideInInspector] public iGUILabel InitiativeLabel;
	[HideInInspector] public iGUILabel PromoteTitleLabel;
	[HideInInspector] public iGUILabel AbilityTitle;
	[HideInInspector] public iGUILabel AbilityDesc;
	[HideInInspector] public iGUIImage FactionImage;
	[HideInInspector] public iGUIImage PromoteIcon;
	[HideInInspector] public iGUIImage CommonHeader;
	[HideInInspector] public iGUIImage UncommonHeader;
	[HideInInspector] public iGUIImage RareHeader;
	[HideInInspector] public iGUIImage EpicHeader;
	[HideInInspector] public iGUIImage LegendaryHeader;
    
    /// <summary>
    /// Assigned only in the success path of the load; Shutdown releases it if it was set.
    /// </summary>
    private ResourceHandle _unitDetailsResourceHandle;

    /// <summary>
    /// Stays null until the prefab has loaded, so UnitDetails returns null before that point or
    /// after a failed load.
    /// </summary>
    private UnitDetailsSmartElements _unitDetails;
    public UnitDetailsSmartElements UnitDetails {
        get {
            return _unitDetails;
        }
    }

    public override void Initialize( Action initializedCallback )
	{
		// These are set before the deferred load starts, so the elements are already hidden during
		// the frame it waits.
		SquadButtonsContainer.enabled = false;
		nextButton.enabled = false;
		BuyAnotherButton.enabled = false;
		UnitDetailsContainer.enabled = false;
		RuneImage.enabled = false;
		RuneBurstImage.enabled = false;

		(_coroutineCreator ?? Injector.Instance.Get<CoroutineCreator>(null, null)).DelayActionOneFrame( () => {
			ResourceCache.Instance.GetResource( "ui.UnitDetailsSmart", ( ResourceHandle handle, List<object> payload ) => {
	            _unitDetailsResourceHandle = handle;
	            var prefab = _unitDetailsResourceHandle.Get() as GameObject;
	            // The panel becomes a list item under UnitDetailsContainer, which Shutdown later
	            // empties with removeAll.
	            _unitDetails = SmartObjectUtil.PushListItem<UnitDetailsSmartElements>(UnitDetailsContainer, prefab);
	            // The screen's callback is passed on here instead of being called directly, so
	            // readiness is reported by the panel; the lore flip flag is set right after this
	            // call.
	            _unitDetails.Initialize(initializedCallback);
	            _unitDetails.EnableLoreFlipAnimation = true;
	        }, null, ( ResourceError resError, List<object> payload ) => {
                // initializedCallback still runs on failure, so the screen does not wait forever.
                // _unitDetails then stays null, which Shutdown tolerates.
                Log.Error("Unable to obtain ui.UnitDetailsSmart from resource cache");
                initializedCallback();
	        });
		});
    }

    /// <summary>
    /// Shutdown releases whatever Initialize managed to assign; _unitDetails and the handle
    /// may still be null.
    /// </summary>
    public override void Shutdown()
    {
        // The panel is shut down before removeAll takes it out of its container, and the prefab
        // handle is released last.
        if (_unitDetails != null) _unitDetails.Shutdown();
        UnitDetailsContainer.removeAll();
        if (_unitDetailsResourceHandle != null) _unitDetailsResourceHandle.Release();
    }
}
