/*
 * Shows, one unit at a time, each unit whose level changed, with its loaded model, its stat gains
 * and an animated XP bar. loadWaiter waits for ViewReady and OnEnter before ReadyToShow runs.
 * showWaiter then waits for ReadyToShow and base OnShow before FadeIn builds the queue of changed
 * units and displays the first. Each full-screen tap calls DisplayNext until the queue is empty,
 * after which the tap runs OnContinue, which moves to the PVE completion screen or the battle
 * results based on transition info. OnUpdate animates the XP bar and keeps the model facing the
 * camera each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelUpScreenGS : GameState, ILoggable
{
	/// <summary>
	/// Resolved through the Injector on every access.
	/// </summary>
	private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }
	public const string LEVEL_UP_KEY = "LevelUpUnit";
	
	private readonly View<LevelUpScreenElements> view = new View<LevelUpScreenElements>();
	private readonly Waiter loadWaiter = new Waiter();
	private readonly Waiter showWaiter = new Waiter();
	private GameObject stageGO;
	private UnitLevelingDO unitLevelDO;
	/// <summary>
	/// Together with unitLevelDO it drives the per-frame XP bar animation; null means no animation
	/// is running.
	/// </summary>
	private Easing xpEasing;
	/// <summary>
	/// Lets the level-up second phase of the XP animation start only once per unit.
	/// </summary>
	private bool hasLeveled;

	/// <summary>
	/// Queue of indices into Domain.Leveling.Units; DisplayNext takes from the front.
	/// </summary>
	private readonly List<int> levelingUnitsIndex = new List<int>();

	public LevelUpScreenGS()
	{
		Initialized = false;
		// FIRST CALLBACK PARAMETERS
		this.loadWaiter.Wait(this.ViewReady).Wait(base.OnEnter).OnFinished(this.ReadyToShow);
		this.showWaiter.Wait(this.ReadyToShow).Wait(base.OnShow).OnFinished(this.FadeIn);
	}

	#region GameState implementations
	private void ViewReady()
	{
		// The root stays invisible until the fade-in.
		this.view.Root.opacity = 0;

		loadWaiter.Called(ViewReady);
		
		this.view.Elements.TitleLabel.label.text = LocalizationManager.Instance.LocalizeString("LEVEL_UP_TITLE");
		this.view.Elements.XP.label.text = LocalizationManager.Instance.LocalizeString("UNIT_DETAIL_XP");
		this.view.Elements.Power.label.text = LocalizationManager.Instance.LocalizeString("UNIT_DETAIL_POWER");
		this.view.Elements.Health.label.text = LocalizationManager.Instance.LocalizeString("UNIT_DETAIL_HEALTH");
	}

	public override void OnEnter()
	{
		this.view.Startup("LevelUpScreenV", this.ViewReady);
		
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
		// Completes the OnEnter step of the load waiter.
		this.loadWaiter.Called(this.OnEnter);
	}
	
	public override void OnUpdate()
	{
		this.XpBarEasingUpdate();
		this.EasingUpdate();
	}

	private void ReadyToShow()
	{
		// Re-arms the load waiter for the next entry.
		this.loadWaiter.Wait(this.ViewReady).Wait(base.OnEnter).OnFinished(this.ReadyToShow);
		
		this.Initialized = true;
		
		this.showWaiter.Called(this.ReadyToShow);
	}

	public override void OnShow()
	{
		// The stage object positions the unit model and the level-up effect.
		stageGO = GameObject.Find("LevelUplLocation");
		this.showWaiter.Called(this.OnShow);
	}

	private void FadeIn()
	{
		// Re-arms showWaiter for the next show.
		this.showWaiter.Wait(this.ReadyToShow).Wait(base.OnShow).OnFinished(this.FadeIn);
		
		ClickCatcher.Instance.ClearWaitMessage();

		// Enables taps on the full-screen button.
		view.Elements.FullScreenButton.passive = false;

		// Builds the queue before DisplayNext takes its first index.
		SetLevelingUnits();
		DisplayNext();

		Transition.FadeIn<LevelUpScreenGS>(this, this.view.FadeIn, this.FadeInFinished, Fade.Screen);
	}

	private void FadeInFinished()
	{
		ClickCatcher.Instance.ClearWaitMessage();
	}

	public override void OnExit()
	{
		// Unload runs after the fade-out finishes.
		Transition.FadeOut<LevelUpScreenGS>(this, this.view.FadeOut, this.Unload, Fade.All);
	}

	private void Unload()
	{
		// Releases the model loaded for the last unit shown.
		CleanPooledUnit();
		
		this.Initialized = false;
		
		this.view.Enabled = false;
		this.view.Shutdown();
	}

	public override void OnShutdown()
	{
		this.view.Shutdown();
	}

	/// <summary>
	/// Queues only units whose level differs before and after; for example, level 3 to 4 is queued
	/// and 5 to 5 is skipped.
	/// </summary>
	private void SetLevelingUnits()
	{
		levelingUnitsIndex.Clear();
		for (int i = 0; i < Domain.Leveling.Units.Count; i++)
		{
			UnitLevelingDO unit = Domain.Leveling.Units[i];
			if (unit.post.level != unit.pre.level)
			{
				levelingUnitsIndex.Add(i);
			}
		}

		view.Elements.FullScreenButton.clickUpCallback = this.DisplayNext;
	}

	#endregion
	
	/// <summary>
	/// Set while a unit model is loading; DisplayNext and OnContinue ignore taps until it clears.
	/// </summary>
	private bool _loadingUnit;
	private UnitDO fullUnit;
	private UnitLevelingDO unit;
	private void DisplayNext(iGUI.iGUIElement element = null)
	{
		if (_loadingUnit)
		{
			return;
		}
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);

		// Removes the front index of the queue.
		int index = levelingUnitsIndex[0];
		levelingUnitsIndex.RemoveAt(0);
		unit = Domain.Leveling.Units[index];
		fullUnit = Domain.Roster.GetUnitByUuid(unit.id);

		// The previous model is released before the next one loads.
		CleanPooledUnit();
		_loadingUnit = true;
		ResourceCache.Instance.GetResource(fullUnit.UnitDef.UnitPrefab, delegate(ResourceHandle handle, List<object> payload)
		{
			PrefabLoaded(handle, fullUnit);
			
			// play sound and effect for leveling new unit
			AudioPoolSystem.Instance.PlayUILevelUp(fullUnit.UnitDef.Rarity);
			WorldSceneSystem.Instance.PlayLevelUpEffect(stageGO.transform.position, fullUnit.UnitDef.Rarity);
			
			// Hook the melee named track to avoid getting clobbering the custom track "LevelUpUnit"
			// (since the level up one is just a pose anyway visually)
			unitController.interactionHandler.PlayMeleeAnimation(null);
			
			// After the last unit, the next tap continues; otherwise it shows the next unit.
			if (levelingUnitsIndex.Count == 0)
			{
				view.Elements.FullScreenButton.clickUpCallback = OnContinue;
			}
			else
			{
				view.Elements.FullScreenButton.clickUpCallback = DisplayNext;
			}

			// Cleared before ShowUnit so taps are accepted again once the unit is on screen.
			_loadingUnit = false;
			ShowUnit(unit);
		}, null, OnFailedToLoadUnit, null, true);
	}

	private void OnFailedToLoadUnit(ResourceError error, List<object> payload)
	{
		this.LogError("Failed to load units " + error.ToString());

		// Dismissing the error message quits the application.
		MessageManager.Instance.ShowMessage(
			LocalizationManager.Instance.LocalizeString("ERROR_FAILED_UNIT_LOAD_TITLE"),
			LocalizationManager.Instance.LocalizeString("ERROR_FAILED_UNIT_LOAD_MESSAGE"),
			delegate { Application.Quit(); });
	}
	
	private void OnContinue(iGUI.iGUIElement element = null)
	{
		if (_loadingUnit)
		{
			return;
		}
		
		// Makes the button passive so further taps do nothing during the transition.
		view.Elements.FullScreenButton.passive = true;
		
		PopupManager.Instance.Hide(true);
		
		//Determine next state based on whether a battle was completed and won.
		if (GetTransitionInfo("nodeCompleted") != null || GetTransitionInfo("nodeMastered") != null)
		{
			//PVE battle came in, go to progress screen.
			Transition.ToState<PVENodeCompletionScreenGS>(TransitionInfo);
		}
		else
		{
			//PVP battle came in, go to battle results screen.
			Transition.ToState<BattleResultsPopupGS>(TransitionInfo);
		}
	}
	
	private ResourceHandle unitPrefab;
	private UnitActionsController unitController;
	
	/// <summary>
	/// Releases the handle once and nulls it, so a second call does nothing.
	/// </summary>
	private void CleanPooledUnit()
	{
		if (unitPrefab != null)
		{
			unitPrefab.Release();
			unitPrefab = null;
		}
	}

	private void PrefabLoaded(ResourceHandle instantiatedObject, UnitDO unitDO)
	{
		unitPrefab = instantiatedObject;
		var unit = (GameObject)unitPrefab.Get();
		// Places the model at the stage object, unrotated.
		unit.transform.position = stageGO.transform.position;
		unit.transform.rotation = Quaternion.identity;

		// This controller is used for the animation call and for the per-frame orientation in
		// EasingUpdate.
		unitController = unit.GetComponentInChildren<UnitActionsController>();

		// Clears the overlay that DisplayNext showed.
		ClickCatcher.Instance.ClearWaitMessage();

		var behavior = unit.GetComponent<UnitActionsController>();
		behavior.unitCharacterBase.SetUnitBasePrefabName(unitDO.UnitDef.BasePrefab);
		behavior.unitCharacterBase.SetFactionPrefabName(unitDO.UnitDef.FactionPrefab);
	}

	private void SetLevelUpRarityHeader(RarityEnum rarity)
	{
		// One header is enabled when the rarity matches one of these five values; all others are
		// disabled.
		view.Elements.LevelUpCommonHeader.enabled = rarity == RarityEnum.Common;
		view.Elements.LevelUpEpicHeader.enabled = rarity == RarityEnum.Epic;
		view.Elements.LevelUpLegendaryHeader.enabled = rarity == RarityEnum.Legendary;
		view.Elements.LevelUpRareHeader.enabled = rarity == RarityEnum.Rare;
		view.Elements.LevelUpUncommonHeader.enabled = rarity == RarityEnum.Uncommon;
		view.Elements.LevelUpContainer.refreshRect();
	}

	/// <summary>
	/// Runs each frame to keep the current model facing the camera.
	/// </summary>
	public void EasingUpdate()
	{
		if (unitController != null)
		{
			unitController.unitCharacterBase.OrientFigureToCamera();
			unitController.unitCharacterBase.OrientBaseToZAxis();
		}
	}
	
	/// <summary>
	/// Animates the bar in up to two phases. Example: level 3 with xp 80 in a 50–100 band, rising
	/// to level 4 with xp 130 in a 100–200 band. The first phase eases 80 to 100. When it finishes,
	/// the unit has leveled, so the band becomes 100–200 and 100 eases to 130. When that finishes,
	/// hasLeveled is set and the state clears.
	/// </summary>
	private	void XpBarEasingUpdate()
	{
		if (xpEasing != null)
		{
			// Advances the easing by the frame's time and shows the returned value.
			var value = xpEasing.Ease(Time.deltaTime);
			view.Elements.LevelXPBar.Value = value;

			// if xp bar is filled
			if (xpEasing.Finished())
			{
				//if unit just leveled up
				if (unitLevelDO.pre.level < unitLevelDO.post.level && !hasLeveled)
				{
					// and has leveled to maximum and xp bar is filled
					if (unitLevelDO.post.current_level_xp == unitLevelDO.post.next_level_xp)
					{
						// If the post-level XP equals the next-level XP, the bar is locked full
						// and the animation ends.
						view.Elements.LevelXPBar.Min = 0;
						view.Elements.LevelXPBar.Value = view.Elements.LevelXPBar.Max = unitLevelDO.post.next_level_xp;
						xpEasing = null;
						unitLevelDO = null;
					}
					else
					{
						view.Elements.LevelXPBar.Value = view.Elements.LevelXPBar.Min = unitLevelDO.post.current_level_xp;
						view.Elements.LevelXPBar.Max = unitLevelDO.post.next_level_xp;
						xpEasing = new Easing(2, unitLevelDO.post.current_level_xp, unitLevelDO.post.xp);
					}
					hasLeveled = true;
				}
				else
				{
					xpEasing = null;
					unitLevelDO = null;
				}
			}
		}
	}

	/// <summary>
	/// Fills the labels, with each stat shown as its post value plus the gain, for example "130
	/// (+50)". It then starts the XP easing from the pre-level band.
	/// </summary>
	private void ShowUnit(UnitLevelingDO unit)
	{
		view.Elements.LevelUpContainer.setEnabled(true);

		UnitDO fullUnit = Domain.Roster.GetUnitByUuid(unit.id);
		view.Elements.LevelUpTitleLabel.label.text = LocalizationManager.Instance.LocalizeString(fullUnit.UnitDef.DefaultName);

		// The rarity value is cast to the localized-name enum, whose name is used as the
		// localization key.
		RarityLocalizedNameEnum rarityMessageKey = (RarityLocalizedNameEnum)fullUnit.UnitDef.Rarity;
		view.Elements.LevelUpRarityLabel.label.text = LocalizationManager.Instance.LocalizeString(rarityMessageKey.ToString());
		view.Elements.LevelUpRarityLabel.setColor(RarityUtils.GetColor((RarityEnum)fullUnit.UnitDef.Rarity));

		view.Elements.LevelUpXPLabel.label.text = unit.post.xp + " (+" + (unit.post.xp - unit.pre.xp) + ")";
		view.Elements.LevelUpPowerLabel.label.text = unit.post.power + " (+" + (unit.post.power - unit.pre.power) + ")";
		view.Elements.LevelUpHealthLabel.label.text = unit.post.health + " (+" + (unit.post.health - unit.pre.health) + ")";
		view.Elements.LevelUpScreen_LevelLabel.label.text = unit.post.level.ToString();

		view.Elements.LevelXPBar.Min = unit.pre.current_level_xp;
		view.Elements.LevelXPBar.Max = unit.pre.next_level_xp;
		
		view.Elements.LevelXPBar.Value = unit.pre.xp;
		
		unitLevelDO = unit;
		hasLeveled = false;
		// A unit that leveled first fills the bar to the end of its old band; otherwise the bar
		// eases straight to the new XP.
		if (unit.pre.level < unit.post.level)
		{
			xpEasing = new Easing(2, view.Elements.LevelXPBar.Value, view.Elements.LevelXPBar.Max);
		}
		else
		{
			xpEasing = new Easing(2, view.Elements.LevelXPBar.Value, unit.post.xp);
		}

		//level of unit might have changed, so update the banner
		SetLevelUpRarityHeader((RarityEnum)fullUnit.UnitDef.Rarity);
	}
	
	/// <summary>
	/// The back button acts like a tap: it continues when the queue is empty and otherwise shows
	/// the next unit.
	/// </summary>
	public override bool OnBackPressed()
	{
		if (levelingUnitsIndex.Count == 0)
		{
			OnContinue();
		}
		else
		{
			DisplayNext();
		}

		return true;
	}
}
