/*
 * UIC_LoadState takes the battle's transition info, and UIC_Show builds the queue of unit indices.
 * DisplayNext takes one unit per tap and loads its prefab asynchronously, with _loadingUnit
 * blocking taps until the load finishes. Each new unit's handle replaces the last one, which is
 * released first. UIC_Update runs the XP bar easing, which has up to two phases for a level-up,
 * and keeps the unit turned to the camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shown after a battle when units of the squad level up: one unit at a time on the level-up
/// stage, with its new XP, power and health and its XP bar counting up. A tap shows the next
/// unit; after the last one the results flow goes on (node completion, event rewards or the
/// battle results).
/// </summary>
public class LevelUpScreenView : ScreenView, ILoggable
{
	/// <summary>
	/// Key under which the battle's BattleTransitionInfo arrives and which later screens read
	/// through their own keys.
	/// </summary>
	public static readonly string BATTLE_TRANSITION_INFO = "BATTLE_TRANSITION_INFO";

	private const string STAGE_OBJECT_NAME = "LevelUplLocation";
	/// <summary>
	/// Seconds for each easing phase, so a level-up bar takes up to 4 s.
	/// </summary>
	private const float XP_BAR_EASING_DURATION = 2f;

	private LevelUpScreenElements Elements { get { return _elements as LevelUpScreenElements; } }

	[Inject]
	private LevelUpMessageManager _levelUpMessageManager;

	[Inject]
	private WorldSceneSystem _worldSceneSystem;

	private BattleTransitionInfo _battleTransitionInfo;
	/// <summary>
	/// Indices into _domain.Leveling.Units; the front entry is shown next.
	/// </summary>
	private readonly List<int> _levelingUnitsIndex = new List<int>();
	private GameObject _stageGO;
	/// <summary>
	/// True while a prefab load is in flight; DisplayNext and OnContinue return at once while it is
	/// set.
	/// </summary>
	private bool _loadingUnit;
	private ResourceHandle _unitPrefab;
	private UnitActionsController _unitController;
	private UnitLevelingDO _unitLevelDO;
	private Easing _xpEasing;
	/// <summary>
	/// Marks that the second phase, inside the new level, has started, so it runs only once.
	/// </summary>
	private bool _hasLeveled;

	public override bool GU_TopUIVisible() { return false; }

	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("LevelUpScreenV");
		return base.UIC_Initialize(callback);
	}

	public override bool UIC_LoadState(UIC_Callback callback)
	{
		// The as cast gives null when the item is missing or of another type.
		_battleTransitionInfo = GetTransitionInfoItem(BATTLE_TRANSITION_INFO) as BattleTransitionInfo;
		return base.UIC_LoadState(callback);
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();

		Elements.TitleLabel.label.text = _localizationManager.Localize("LEVEL_UP_TITLE");
		Elements.XP.label.text = _localizationManager.Localize("UNIT_DETAIL_XP");
		Elements.Power.label.text = _localizationManager.Localize("UNIT_DETAIL_POWER");
		Elements.Health.label.text = _localizationManager.Localize("UNIT_DETAIL_HEALTH");
		Elements.TapToContinueLabel.label.text = _localizationManager.Localize("PLAYER_LEVEL_UP_TAP");
		// Hidden until the first unit has loaded and ShowUnit enables it.
		Elements.LevelUpContainer.setEnabled(false);
	}

	public override bool UIC_Show(UIC_Callback callback)
	{
		// The stage is a scene object; the unit and its effect are placed on it.
		_stageGO = GameObject.Find(STAGE_OBJECT_NAME);

		// OnContinue sets it passive again to stop further taps once leaving starts.
		Elements.FullScreenButton.passive = false;

		// Builds the unit queue before DisplayNext takes from it.
		SetLevelingUnits();
		DisplayNext();

		return base.UIC_Show(callback);
	}

	public override bool UIC_Destroy(UIC_Callback callback = null)
	{
		CleanPooledUnit();
		return base.UIC_Destroy(callback);
	}

	public override void UIC_Update()
	{
		base.UIC_Update();
		XpBarEasingUpdate();
		if (_unitController != null)
		{
			_unitController.unitCharacterBase.OrientFigureToCamera();
			_unitController.unitCharacterBase.OrientBaseToZAxis();
		}
	}

	public override bool OnBackPressed()
	{
		// Back behaves like a tap: it shows the next unit or leaves when none are queued.
		if (_levelingUnitsIndex.Count == 0)
		{
			OnContinue();
		}
		else
		{
			DisplayNext();
		}
		return true;
	}

	/// <summary>
	/// Keeps only the units whose level changed; units that only gained XP are skipped.
	/// </summary>
	private void SetLevelingUnits()
	{
		_levelingUnitsIndex.Clear();
		for (int i = 0; i < _domain.Leveling.Units.Count; i++)
		{
			UnitLevelingDO unit = _domain.Leveling.Units[i];
			if (unit.post.level != unit.pre.level)
			{
				_levelingUnitsIndex.Add(i);
			}
		}

		Elements.FullScreenButton.clickUpCallback = DisplayNext;
	}

	/// <summary>
	/// With an empty queue it goes straight on. If no unit changed level, the screen leaves as soon
	/// as it is shown.
	/// </summary>
	private void DisplayNext(iGUI.iGUIElement element = null)
	{
		if (_loadingUnit)
		{
			return;
		}
		if (_levelingUnitsIndex.Count == 0)
		{
			OnContinue();
			return;
		}

		int index = _levelingUnitsIndex[0];
		_levelingUnitsIndex.RemoveAt(0);
		UnitLevelingDO unit = _domain.Leveling.Units[index];
		UnitDO fullUnit = _domain.Roster.GetUnitByUuid(unit.id);

		// Only one unit stays on stage.
		CleanPooledUnit();
		_loadingUnit = true;
		// In the load callback, the prefab is placed, the sound and stage effect play, the tap
		// target is set, and then loading is cleared and the stats are shown.
		ResourceCache.Instance.GetResource(fullUnit.UnitDef.UnitPrefab, delegate(ResourceHandle handle, List<object> payload)
		{
			PrefabLoaded(handle, fullUnit);

			AudioPoolSystem.Instance.PlayUILevelUp(fullUnit.UnitDef.Rarity);
			if (_stageGO != null)
			{
				_worldSceneSystem.PlayLevelUpEffect(_stageGO.transform.position, fullUnit.UnitDef.Rarity);
			}
			if (_unitController != null)
			{
				_unitController.interactionHandler.PlayMeleeAnimation(null);
			}

			// After the last unit, the next tap leaves the screen.
			Elements.FullScreenButton.clickUpCallback = _levelingUnitsIndex.Count == 0 ? (iGUI.iGUIEventCallback)OnContinue : DisplayNext;

			_loadingUnit = false;
			ShowUnit(unit, fullUnit);
		}, null, OnFailedToLoadUnit, null, true);
	}

	/// <summary>
	/// Clears the loading flag and shows an error whose dismissal quits the application.
	/// </summary>
	private void OnFailedToLoadUnit(ResourceError error, List<object> payload)
	{
		this.LogError("Failed to load units " + error.ToString());
		_loadingUnit = false;

		_messageManager.ShowMessage(
			_localizationManager.Localize("ERROR_FAILED_UNIT_LOAD_TITLE"),
			_localizationManager.Localize("ERROR_FAILED_UNIT_LOAD_MESSAGE"),
			delegate { Application.Quit(); });
	}

	/// <summary>
	/// The handle is stored before checking the object, so CleanPooledUnit releases it even when
	/// Get returns null. With no controller found, UIC_Update skips the orientation.
	/// </summary>
	private void PrefabLoaded(ResourceHandle handle, UnitDO unitDO)
	{
		_unitPrefab = handle;
		GameObject unit = (GameObject)_unitPrefab.Get();
		if (unit == null)
		{
			return;
		}
		if (_stageGO != null)
		{
			unit.transform.position = _stageGO.transform.position;
		}
		unit.transform.rotation = Quaternion.identity;

		_unitController = unit.GetComponentInChildren<UnitActionsController>();
		if (_unitController != null)
		{
			_unitController.unitCharacterBase.SetUnitBasePrefabName(unitDO.UnitDef.BasePrefab);
			_unitController.unitCharacterBase.SetFactionPrefabName(unitDO.UnitDef.FactionPrefab);
		}
	}

	private void CleanPooledUnit()
	{
		// The controller is dropped before its handle is released, so UIC_Update no longer touches
		// the released unit.
		_unitController = null;
		if (_unitPrefab != null)
		{
			_unitPrefab.Release();
			_unitPrefab = null;
		}
	}

	/// <summary>
	/// Stat labels show the new value and the gain; XP going from 120 to 170 reads "170 (+50)". The
	/// bar starts at the unit's old progress.
	/// </summary>
	private void ShowUnit(UnitLevelingDO unit, UnitDO fullUnit)
	{
		Elements.LevelUpContainer.setEnabled(true);

		Elements.LevelUpTitleLabel.label.text = _localizationManager.Localize(fullUnit.UnitDef.DefaultName);

		RarityLocalizedNameEnum rarityMessageKey = (RarityLocalizedNameEnum)fullUnit.UnitDef.Rarity;
		Elements.LevelUpRarityLabel.label.text = _localizationManager.Localize(rarityMessageKey.ToString());
		Elements.LevelUpRarityLabel.setColor(RarityUtils.GetColor((RarityEnum)fullUnit.UnitDef.Rarity));

		Elements.LevelUpXPLabel.label.text = unit.post.xp + " (+" + (unit.post.xp - unit.pre.xp) + ")";
		Elements.LevelUpPowerLabel.label.text = unit.post.power + " (+" + (unit.post.power - unit.pre.power) + ")";
		Elements.LevelUpHealthLabel.label.text = unit.post.health + " (+" + (unit.post.health - unit.pre.health) + ")";
		Elements.LevelUpScreen_LevelLabel.label.text = unit.post.level.ToString();

		Elements.LevelXPBar.SetProgress(unit.pre.current_level_xp, unit.pre.next_level_xp, unit.pre.xp);

		_unitLevelDO = unit;
		_hasLeveled = false;
		// A level-up first fills the bar to the old cap; XpBarEasingUpdate then goes on inside the
		// new level.
		_xpEasing = new Easing(XP_BAR_EASING_DURATION, Elements.LevelXPBar.Value,
			unit.pre.level < unit.post.level ? Elements.LevelXPBar.Max : unit.post.xp);

		SetLevelUpRarityHeader((RarityEnum)fullUnit.UnitDef.Rarity);
	}

	private void SetLevelUpRarityHeader(RarityEnum rarity)
	{
		// Enables only the header that matches the rarity, then refreshes the container layout.
		Elements.LevelUpCommonHeader.enabled = rarity == RarityEnum.Common;
		Elements.LevelUpUncommonHeader.enabled = rarity == RarityEnum.Uncommon;
		Elements.LevelUpRareHeader.enabled = rarity == RarityEnum.Rare;
		Elements.LevelUpEpicHeader.enabled = rarity == RarityEnum.Epic;
		Elements.LevelUpLegendaryHeader.enabled = rarity == RarityEnum.Legendary;
		Elements.LevelUpMythicHeader.enabled = rarity == RarityEnum.Mythic;
		Elements.LevelUpContainer.refreshRect();
	}

	/// <summary>
	/// Eases the bar each frame. When a leveled unit's first phase ends, the bar is rebuilt for the
	/// new level and eases from its start to the new XP. For example, going from level 3 to 4 fills
	/// level 3's bar and then runs through level 4. Equal current and next XP means maximum level,
	/// so the bar is left full. Any other finish stops the easing.
	/// </summary>
	private void XpBarEasingUpdate()
	{
		if (_xpEasing == null)
		{
			return;
		}
		Elements.LevelXPBar.Value = _xpEasing.Ease(Time.deltaTime);
		if (!_xpEasing.Finished())
		{
			return;
		}
		if (_unitLevelDO.pre.level < _unitLevelDO.post.level && !_hasLeveled)
		{
			_hasLeveled = true;
			if (_unitLevelDO.post.current_level_xp == _unitLevelDO.post.next_level_xp)
			{
				// Leveled to the maximum: the bar stays full.
				Elements.LevelXPBar.SetProgress(0, _unitLevelDO.post.next_level_xp, _unitLevelDO.post.next_level_xp);
				_xpEasing = null;
			}
			else
			{
				Elements.LevelXPBar.SetProgress(_unitLevelDO.post.current_level_xp, _unitLevelDO.post.next_level_xp, _unitLevelDO.post.current_level_xp);
				_xpEasing = new Easing(XP_BAR_EASING_DURATION, _unitLevelDO.post.current_level_xp, _unitLevelDO.post.xp);
			}
		}
		else
		{
			_xpEasing = null;
		}
	}

	private void OnContinue(iGUI.iGUIElement element = null)
	{
		if (_loadingUnit)
		{
			return;
		}
		// Made passive before any message or transition, so no tap reaches this screen again.
		Elements.FullScreenButton.passive = true;

		// The player level-up message is skipped on the last node of a nexus map. Otherwise, when
		// the manager has a message, it is shown and calls TransitionToNextScreen when done.
		if (!NexusMapDO.IsOnLastNodeOfNexusMap(_battleTransitionInfo) && _levelUpMessageManager.ShouldWeShowLevelUpMessage() != null)
		{
			_levelUpMessageManager.ShowLevelUpMessage(TransitionToNextScreen);
		}
		else
		{
			TransitionToNextScreen(false);
		}
	}

	/// <summary>
	/// Goes on with the results flow as the player level-up popup does after it: node completion
	/// on a first win or a mastered node, event rewards after an event battle that earned banner
	/// awards, else the battle results.
	/// </summary>
	private void TransitionToNextScreen(bool ftueIsChangingScenesForUs)
	{
		// When the flag is true, only the battle system is torn down and the world scene is
		// reactivated, with no next screen entered here.
		Hashtable bundle = new Hashtable();
		if (ftueIsChangingScenesForUs)
		{
			_battleTransitionInfo.BattleScreen.DestroyBattleSystem();
			_worldSceneSystem.SetWorldElementsActive(true);
			_worldSceneSystem.SetCurrentSceneActive(true);
			return;
		}

		// A PVE grind-node battle never goes to node completion, even on a first win; it falls
		// through to the later branches.
		bool battleEndNode = _battleTransitionInfo.BattleMode == BattleMode.PVE &&
			_battleTransitionInfo.Map != null &&
			_battleTransitionInfo.Map.SelectedNode.IsGrindNode;
		bool nodeCompletion = _battleTransitionInfo.BattleMode != BattleMode.PVE_NEXUS &&
			(_battleTransitionInfo.FirstWin || _battleTransitionInfo.MasteredNode);

		if (!battleEndNode && nodeCompletion)
		{
			bundle.Add(PVENodeCompletionScreenView.BATTLE_TRANSITION_INFO, _battleTransitionInfo);
			_stateController.EnterState<PVENodeCompletionScreenState>(bundle, BusyOverlay.BusyOverlayMode.disabled, 0.0f, "CLICKCATCHER_WAIT");
		}
		else if (_battleTransitionInfo.BattleMode == BattleMode.PVP_EVENT && GetTransitionInfoItem("current-game-event") != null && _domain.BattleResult.EventBannerAchievementAwards.Count > 0)
		{
			// Event rewards need a PVP_EVENT battle, a "current-game-event" item in this screen's
			// transition info, and at least one banner award.
			bundle.Add(PVPEventRewardsPopupView.BATTLE_TRANSITION_INFO, _battleTransitionInfo);
			UIC.ShowView<PVPEventRewardsPopupView>(bundle, true, null, BusyOverlay.BusyOverlayMode.disabled, 0.0f);
		}
		else
		{
			// Every other battle goes to the battle results popup.
			bundle.Add(BattleResultsPopupView.BATTLE_TRANSITION_INFO, _battleTransitionInfo);
			UIC.ShowView<BattleResultsPopupView>(bundle, true, null, BusyOverlay.BusyOverlayMode.disabled, 0.0f);
		}
	}
}
