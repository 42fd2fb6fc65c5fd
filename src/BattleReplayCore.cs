/*
 * Replays a battle whose outcome is already recorded in BattleSystemData, turning each recorded
 * action into animations, VFX, sounds and floating messages. PlayBattle loads the rune icons, then
 * BattleIntroSequence shows rune, faction and event bonuses before PlayBattleAction(0) starts the
 * action loop. Each action hands callbacks to the actor's UnitActionsController: UpdateStats
 * applies the stat deltas and queues messages in _BattleMessages, DisplayBattleMessaging shows
 * them in order, and CheckNextAction either chains the same actor's next action or sends the actor
 * back. PlayAbilityComplete and DelayActionCompleted then advance _currentBattleActionIndex.
 * Coroutines run on a hidden surrogate component because this class is not a MonoBehaviour.
 * PlayBattle reads _battleSystem on its first line, so SetBattleSystem has to be called first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using iGUI;

public class BattleReplayCore
{
    /// <summary>
    /// Supplies BattleResult, whose opponent reward tables are read for crit, faction and survivor
    /// rewards.
    /// </summary>
    [Inject]
    private Domain _domain;

    /// <summary>
    /// Pause that DelayActionCompleted waits before it advances to the next action.
    /// </summary>
    private const float DELAY_BETWEEN_ACTIONS = 0.25f;
    /// <summary>
    /// How long each queued message stays fully shown before its 0.15 second fade-out starts.
    /// </summary>
    private const float BATTLE_MESSAGING_DELAY = 0.76f;
    private const float FACTION_POINTBURST_DELAY = 0.25f;
    private const float INTRO_ACTION_DELAY = 1f;			// delay between rune/faction bonuses before battle
    private const float INIT_DISPLAY_DELAY = 1f;
    /// <summary>
    /// AbilityId value that marks a round boundary in BattleActions. Such an action plays no
    /// ability; it only updates the round counter and the crit auras for the round that follows.
    /// </summary>
    private const string NEWROUND_IDENTIFIER = "NEWROUND";

    private BattleSystemData _battleSystemData;
    private BattleUnits _battleUnits;
    /// <summary>
    /// Index into BattleActions of the action being played. DelayActionCompleted and the chaining
    /// path in CheckNextAction advance it, and OnUnitCentered and CreateTargetMarkers read it
    /// rather than taking an index.
    /// </summary>
    private int _currentBattleActionIndex = 0;
    /// <summary>
    /// Invoked once the last action has finished, after the survivor bonus message when there is
    /// one.
    /// </summary>
    private System.Action _replayComplete;

    private BattleSystem _battleSystem;
    /// <summary>
    /// Textures for the message panels and the initiative bar, looked up by the names in
    /// BATTLE_ICON_ASSETS.
    /// </summary>
    private ResourceCollection _icons;

    /// <summary>
    /// Set by StopReplay. PlayBattleAction and DelayActionCompleted return early while it is true.
    /// </summary>
    private bool _forceStopReplay = false;

    /// <summary>
    /// Messages waiting for DisplayBattleMessaging, keyed by BattleMessagesOrdering values. Because
    /// the dictionary is sorted, enumerating Values gives ascending key order, so for example
    /// DAMAGE (3) shows before HEAL (8). Each key holds one message at a time.
    /// </summary>
    private SortedDictionary<int, BattleMessage> _BattleMessages = new SortedDictionary<int, BattleMessage>();

    /// <summary>
    /// Rune icons loaded by LoadIcons and read by DisplayRunes; Destroy releases them.
    /// </summary>
    private ResourceCollection _runeIcons;

    /// <summary>
    /// 2999 is the highest queue below Unity's Transparent queue (3000). Highlighted units draw
    /// after everything in the default Geometry queue (2000), and DEFAULT_RENDER_QUEUE_VALUE puts
    /// them back there.
    /// </summary>
    private const int UPPER_RENDER_QUEUE_BOUND = 2999;
    private const int DEFAULT_RENDER_QUEUE_VALUE = 2000;
    /// <summary>
    /// Time scale weight that OnUnitCentered applies on a crit action. DisplayBattleMessaging
    /// resets it to 1 after the messages.
    /// </summary>
    private const float CRIT_TIME_SCALE_FACTOR = 0.65f;
    /// <summary>
    /// Local y offset that lifts the stun VFX above a giant unit's head.
    /// </summary>
    private const float LARGE_UNIT_WORLDSPACE_OFFSET = 1f;

	/// <summary>
	/// BuffType value of the team runes that DisplayInitMessage counts as initiative steps.
	/// </summary>
	private const string BUFF_TYPE_INITIATIVE = "initiative";

    /// <summary>
    /// Found by name at the end of the intro; the dust VFX is placed at its position.
    /// </summary>
    private GameObject _battleStageGO;
    /// <summary>
    /// Dust effect spawned in OnUnitCentered, returned to the pool in PlayAbilityComplete.
    /// </summary>
    private GameObject _dustFxGO;
    /// <summary>
    /// Camera filter found by name in the intro and toggled by HightlightUnitsForAction.
    /// </summary>
    private GameObject _filterGO;

    private BattleReplayCoreCoroutineSurrogate _coroutineSurrogate;

    /// <summary>
    /// Font size restored on a message label after each message;
    /// CRITICAL_POINTBURST_DYNAMIC_FONT_SIZE is used while a crit message is shown.
    /// </summary>
    private const float DEFAULT_POINTBURST_DYNAMIC_FONT_SIZE = 0.175f;
    private const float CRITICAL_POINTBURST_DYNAMIC_FONT_SIZE = 0.3f;

	/// <summary>
	/// Pool names passed to BattleSystem.GetVFXFromPool.
	/// </summary>
	public const string CRIT_AURA_NAME = "vfx.vfx_crit_charge_pre";
	public const string CRIT_STRIKE_NAME = "vfx.fx_crit_pre";
	public const string STUN_EFFECT_NAME = "vfx.vfx_stunned_pre";
	public const string CURSE_POWER_EFFECT_NAME = "vfx.fx_status_curse_power_pre";
	public const string CURSE_HEALTH_EFFECT_NAME = "vfx.fx_status_curse_health_pre";
	public const string BUFF_INIT_NAME = "vfx.vfx_powerup_pre";
	public const string DEBUFF_INIT_NAME = "vfx.eff_initiativedown_pre";
	public const string BUFF_POWER_NAME = "vfx.vfx_powerup_pre";
	public const string DEBUFF_POWER_NAME = "vfx.vfx_powerdown_pre";
	public const string HEAL_EFFECT_NAME = "vfx.fx_heal_pre";
	public const string BATTLE_TARGET_NAME = "vfx.fx_eff_target_marker_pre";
	public const string BATTLE_DUST_NAME = "vfx.fx_placeunit_noLoop_pre";

	private const string BATTLE_STAGE_NAME = "BattleStage";
	private const string BATTLE_FILTER_NAME = "BattleCameraFilter";

	/// <summary>
	/// Heal and faction bonus numbers get a leading plus, e.g. 5 becomes "+5".
	/// </summary>
	private const string POSITIVE_NUMBER_POINT_BURST_FORMAT = "+{0}";
	/// <summary>
	/// Damage is formatted from its absolute value, so it shows without a sign; the red label
	/// colour marks it as damage.
	/// </summary>
	private const string NEGATIVE_NUMBER_POINT_BURST_FORMAT = "{0}";
	private const string PERCENT_POINT_BURST_FORMAT = "+{0}%";
	private const string FACTION_DAMAGE_FORMAT = "{0} (+{1})";
	private const string GENERIC_GAME_CHANGER_BONUS_TEXT = "NEXUS_EVENT_BONUS";

	/// <summary>
	/// Order matters. The values of BattleIcons, BattleMessageContainers and
	/// EventGameChangerEffectIcons are indexes into this array, e.g. DAMAGE = 8 selects
	/// "tex.damage_numerical" and REWARD_SURVIVOR = 29 selects "tex.survivorbonus_reward".
	/// Inserting or moving an entry shifts every icon after it.
	/// </summary>
	public static readonly string[] BATTLE_ICON_ASSETS = new string[] {
		"tex.Ico_Power",
		"tex.Ico_InitiativeHourglass_fast",
		"tex.Ico_InitiativeHourglass_slow",
		"tex.Ico_InitiativeHourglass_normal",
		"tex.buff_health_numerical",//4
		"tex.buff_initiative",
		"tex.buff_power",
		"tex.buff_power_numerical",
		"tex.damage_numerical",//8
		"tex.debuff_initiative",
		"tex.debuff_power",
		"tex.debuff_stunned",
		"tex.factionbonus_power",//12
		"tex.runebonus_health",
		"tex.runebonus_power",
		"tex.battle_damage_crit",
		"tex.battle_damge_faction_blue",//16
		"tex.battle_damge_faction_red",
		"tex.battle_damge_faction_black",
		"tex.battle_damge_faction_white",
		"tex.battle_crit_faction_blue",//20
		"tex.battle_crit_faction_red",
		"tex.battle_crit_faction_black",
		"tex.battle_crit_faction_white",
		"tex.battle_initiative_slow",
		"tex.battle_initiative_normal",
		"tex.battle_initiative_quick",
		"tex.battle_crit_reward",
		"tex.factionbonus_reward",
		"tex.survivorbonus_reward",
		"tex.battle_nobonus",
		"tex.softcurrency",
		//GAMECHANGERS
		"tex.shadow_rune_legendary",
		"tex.Ico_BuffXP",
		"tex.Ico_Health",
		"tex.Ico_Initiative",
		"tex.empty_rune_slot",
		"tex.Ico_CritChance",
		"tex.xp_nonumber",
		"tex.debuff_curse_power",
		"tex.debuff_curse_health"
	};

	/// <summary>
	/// Indexes into BATTLE_ICON_ASSETS. Only POWER_ICON is read here, for the faction bonus
	/// message.
	/// </summary>
	private enum BattleIcons
	{
		POWER_ICON = 0,
		INIT_FAST_ICON = 1,
		INIT_SLOW_ICON = 2,
		INIT_NORMAL_ICON = 3,
	}

	/// <summary>
	/// Each value is the BATTLE_ICON_ASSETS index of the icon shown with that message, which is why
	/// the values are not sequential (INIT_SLOW is 24, INIT_NORMAL 25, INIT_FAST 26). The container
	/// type also decides colour and font size in DisplayBattleMessaging.
	/// </summary>
	public enum BattleMessageContainers
	{
        HEAL = 4,
		BUFF_INIT = 5,
		BUFF_POWER = 6,
		DAMAGE = 8,
		DEBUFF_INIT = 9,
		DEBUFF_POWER = 10,
		DEBUFF_STUNNED = 11,
		BUFF_FACTION_BONUS = 12,
		INIT_NORMAL = 25,
        INIT_FAST = 26,
        INIT_SLOW = 24,
		DAMAGE_CRIT = 15,
		BUFF_FACTION_BONUS_BLUE = 16,
		BUFF_FACTION_BONUS_RED = 17,
		BUFF_FACTION_BONUS_BLACK = 18,
		BUFF_FACTION_BONUS_WHITE = 19,
		BUFF_FACTION_BONUS_BLUE_CRIT = 20,
		BUFF_FACTION_BONUS_RED_CRIT = 21,
		BUFF_FACTION_BONUS_BLACK_CRIT = 22,
		BUFF_FACTION_BONUS_WHITE_CRIT = 23,
		REWARD_CRIT = 27,
		REWARD_FACTION = 28,
		REWARD_SURVIVOR = 29,
		DEBUFF_CURSE_POWER = 39,
		DEBUFF_CURSE_HEALTH = 40
	}

	/// <summary>
	/// Localization keys for the reward messages.
	/// </summary>
	private const string CRIT_AWARD_LOC_KEY = "BATTLE_CRITICAL_AWARD_MESSAGE";
	private const string FACTION_AWARD_LOC_KEY = "BATTLE_FACTION_AWARD_MESSAGE";
	private const string SURVIVOR_AWARD_LOC_KEY = "BATTLE_SURVIVOR_AWARD_MESSAGE";
	/// <summary>
	/// For example, a quantity of 15 gives "+ 15 ".
	/// </summary>
	private const string REWARD_QUANTITY_FORMAT = "+ {0} ";

	/// <summary>
	/// Unit id of the actor that last played. CheckNextAction compares the next action's UnitId
	/// with it to decide whether to chain in place. It is cleared after round markers and
	/// status-ending actions so those never chain.
	/// </summary>
	private string _lastUUIDToAct = string.Empty;

	/// <summary>
	/// Only PVP_EVENT and PVE_NEXUS run the game changer phase of the intro.
	/// </summary>
	private BattleMode _currentBattleMode;

	/// <summary>
	/// Team picks the panel: 0 is the actor panel, 1 the team-one panel and 2 the team-two panel.
	/// ContainerType picks the icon and styling.
	/// </summary>
	private struct BattleMessage
	{
		public int Team;
		public BattleMessageContainers ContainerType;
		public string PrimaryMessage;
		public string SecondaryMessage;
	}

	//Ordering defined here to ensure that the battle messages are displayed in the proper sequence
	private enum BattleMessagesOrdering
	{
		INIT                        = 0,
		BUFF_FACTION_BONUS          = 1,
		FACTION_REWARDS             = 2,
		/// <summary>
		/// Every damage variant, crit or faction coloured, uses this one key. A later target of the
		/// same action replaces the earlier target's damage message.
		/// </summary>
		DAMAGE                      = 3,
		CRIT_REWARDS                = 4,
		DEBUFF_INIT                 = 5,
		DEBUFF_POWER                = 6,
		DEBUFF_STUNNED              = 7,
		HEAL                        = 8,
		BUFF_INIT                   = 9,
		BUFF_POWER                  = 10,
		DEBUFF_CURSE_POWER          = 11,
		DEBUFF_CURSE_HEALTH         = 12
	}

	/// <summary>
	/// The round label shows this value and PlayBattleAction then increments it. The first round
	/// therefore shows 1 and leaves it at 2.
	/// </summary>
	private int _currentRound = 1;

	/// <summary>
	/// Action whose targets carry markers during a chain of same-actor actions; -1 once the actor
	/// has been sent back.
	/// </summary>
	private int _initiatingActionIndex = -1;

	/// <summary>
	/// Reward messages are queued only for targets whose team matches this value.
	/// </summary>
	private int PLAYER_MESSAGE_TEAM_ID = 2;

    private int _totalBattleBonusRewards = 0; //Keep track of how much the player gets from this battle.

    /// <summary>
    /// Creates the host on first use, so no coroutine can start before something reads this
    /// property. Destroy removes the GameObject.
    /// </summary>
    private BattleReplayCoreCoroutineSurrogate CoroutineSurrogate
    {
        get
        {
            if (_coroutineSurrogate == null)
            {
                GameObject b = new GameObject("BattleReplayCoreCoroutineSurrogate");
                // Hidden from the hierarchy and not saved with the scene.
                b.hideFlags = HideFlags.HideAndDontSave;
                this._coroutineSurrogate = b.AddComponent<BattleReplayCoreCoroutineSurrogate>();
            }
            return this._coroutineSurrogate;
        }
    }

	public BattleMode CurrentBattleMode
	{
		get{return this._currentBattleMode;}
		set{this._currentBattleMode = value;}
	}

	/// <summary>
	/// Stores the replay inputs and starts the icon load. The intro and the action loop follow from
	/// LoadIcons or IconLoadComplete.
	/// </summary>
	public void PlayBattle(BattleSystemData data, BattleUnits units, System.Action completedCallback)
	{
		// The gold counter stays invisible until the first crit, faction or survivor reward fades
		// it in.
		this._battleSystem.view.Elements.PlayerGoldCounterContainer.setOpacity(0.0f);

		//Set up the battle units
		//Load them from the battle data
		this._battleSystemData = data;
		this._battleUnits = units;
		this._replayComplete = completedCallback;
		this.LoadIcons();
	}

	/// <summary>
	/// Returns a distinct list of required icons from a list of runes.
	/// </summary>
	IEnumerable<string> GetIconsRequiredForRunes(IEnumerable<IRuneDO> runes)
	{
		// Duplicates can remain here; LoadIcons removes them by collecting the names into a
		// HashSet.
		List<string> requiredIcons = new List<string>();

		foreach (IRuneDO rune in runes)
		{
			requiredIcons.Add(rune.Icon);
			requiredIcons.Add(rune.BuffTypeIcon);
			requiredIcons.AddRange(rune.TopIcons); //Get all the top-level icons
		}

		requiredIcons.RemoveAll(string.IsNullOrEmpty); //Remember to remove empties, otherwise we'll get infinites
		return requiredIcons;
	}

	/// <summary>
	/// Gathers every icon named by the player, player-unit, opponent and opponent-unit runes and
	/// loads them before the intro starts.
	/// </summary>
	private void LoadIcons()
	{
        var iconSet = new HashSet<string>();

        //Player Runes
        iconSet.AddRange(GetIconsRequiredForRunes(_battleSystemData.PlayerRunes.Cast<IRuneDO>()));
        //Player Unit Runes
        iconSet.AddRange(GetIconsRequiredForRunes(_battleSystemData.PlayerUnitRunes.Cast<IRuneDO>()));
        //Opponent Runes
        iconSet.AddRange(GetIconsRequiredForRunes(_battleSystemData.OpponentRunes.Cast<IRuneDO>()));
        //Opponent Unit Runes
        iconSet.AddRange(GetIconsRequiredForRunes(_battleSystemData.OpponentUnitRunes.Cast<IRuneDO>()));

        // With no icons to load and no FTUE hold, the intro starts at once and _runeIcons stays
        // unset. An FTUE hold takes the load path even for an empty set, so the hold check runs
        // again in IconLoadComplete.
        if (iconSet.Count == 0 && !FTUEManager.Instance.ScriptWantsBattleToWait())
        {
            //No icons required!
            StartBattleIntro();
        }
        else
        {
            //Load the icons asynchronously
            ResourceCache.Instance.GetResources(new List<string>(iconSet), IconLoadComplete);
        }
	}

    /// <summary>
    /// Callback from ResourceCache. When the FTUE script holds the battle, the intro does not start
    /// here and must be started later through StartBattleIntro.
    /// </summary>
    private void IconLoadComplete(ResourceCollection resCollection, List<object> payload)
    {
        _runeIcons = resCollection;

        if (!FTUEManager.Instance.ScriptWantsBattleToWait())
        {
            StartBattleIntro();
        }
    }

	/// <summary>
	/// Public so a held battle can be released externally. Each call starts a new intro coroutine.
	/// </summary>
	public void StartBattleIntro()
	{
        this.CoroutineSurrogate.StartCoroutine(this.BattleIntroSequence());
	}

	/// <summary>
	/// Also takes the battle message textures that the message and initiative displays index with
	/// BATTLE_ICON_ASSETS.
	/// </summary>
	public void SetBattleSystem(BattleSystem bs)
	{
		this._battleSystem = bs;
		this._icons = bs.BattleMessageTextureCollection;
	}

	/* ------------------------
	 * Begin Battle
	 ****/
	private void PlayBattleAction(int actionIndex)
	{
		// StopReplay sets this flag. Returning here ends the loop because nothing then calls
		// PlayAbilityComplete.
		if(_forceStopReplay) {
			return;
		}
		// actionIndex equals _currentBattleActionIndex for every caller here, and later steps use
		// both interchangeably.
		BattleActionDO ba = _battleSystemData.BattleActions[actionIndex];
		var tempTargetUnitGOs = new List<GameObject>();

		//Start a New Round
		if(ba.AbilityId == NEWROUND_IDENTIFIER || actionIndex == 0)
		{
            //Update round display
            (_battleSystem.view.Elements.CounterLabel as iGUILabel).label.text = _currentRound.ToString();
			// Action 0 counts as a round start even when it is not a round marker, so the first
			// round is numbered and its crits are prepared.
			_currentRound++;

			// Crit auras for the coming round are attached before any of its actions play.
			this.SearchForCrit(actionIndex);

			//If this action says new round, then cancel out and display the next actions
			if(ba.AbilityId == NEWROUND_IDENTIFIER)
			{
				// A round marker plays nothing, so it goes straight to completion, which schedules
				// the next action after the usual delay.
				_lastUUIDToAct = string.Empty;
				PlayAbilityComplete(actionIndex);
				return;
			}
		}

		//This is the actions primary unit
		_lastUUIDToAct = ba.UnitId;
		GameObject actorGO = _battleUnits.UnitCollection[ba.UnitId];
		UnitActionsController uac = actorGO.GetComponent<UnitActionsController>();
		UnitVFXController uVFX = actorGO.GetComponent<UnitVFXController>();
		UnitStats stats = actorGO.GetComponent<UnitStats>();

		//Check the actors global ails, if there is a change in state
		//then play that and skip the entire ability
		bool stateChange = false;
		// Only the first un-state in list order is handled, e.g. a list with UNSTUNNED then
		// UNPOISONED clears only the stun VFX. The whole ability is skipped in that case.
		foreach(StatusAilments ga in ba.GlobalStatusAilments)
		{
			if(ga == StatusAilments.UNSTUNNED)
			{
				this._battleSystem.CleanupVFX(stats.StunnedVFX);
				stateChange = true;
				break;
			}
			if(ga == StatusAilments.UNPOISONED)
			{
				this._battleSystem.CleanupVFX(stats.CursePowerVFX);
				stateChange = true;
				break;
			}
			if(ga == StatusAilments.UNBURNING)
			{
				this._battleSystem.CleanupVFX(stats.CurseHealthVFX);
				stateChange = true;
				break;
			}
		}

		if(stateChange)
		{
			//Make sure to clear the last uuid to act,
			//This is because we will skip the whole attack an d move onto the next ability
			//Which may be the same unit
			_lastUUIDToAct = string.Empty;
			PlayAbilityComplete(actionIndex);
			return;
		}

		//Get all the target characters
		bool shouldPlayFactionFX = false;	//Only once
		// A target missing from UnitCollection makes the dictionary lookup throw. The actor's
		// faction effect plays at most once even when several targets carry a positive faction
		// delta.
		foreach(BattleTargetDO target in ba.Targets)
		{
			tempTargetUnitGOs.Add(_battleUnits.UnitCollection[target.UnitId]);
			if(target.HealthFactionDelta > 0 && !shouldPlayFactionFX)
			{
				shouldPlayFactionFX = true;
                uVFX.PlayFactionEffect((UnitFaction)stats.Faction.Value);
			}
		}

        DisplayInitMessage(stats);
		// Markers are created for the current action and later cleared through
		// _initiatingActionIndex, which is set right after.
		CreateTargetMarkers(_currentBattleActionIndex);

		// In a same-actor chain this keeps pointing at the first action unless a chained action
		// replays its animation and comes back through here.
		this._initiatingActionIndex = _currentBattleActionIndex;
		if(ba.Crit)
		{
			this.HightlightUnitsForAction(actionIndex, true);
		}
		// The controller drives the animation and calls back into this class: UpdateStats applies
		// deltas, PlayBattleMessages shows the queued messages, OnUnitCentered fires when the
		// actor reaches centre, and PlayAbilityComplete ends the action.
		uac.PlayAbility(
			this.PlayAbilityComplete,
			this.UpdateStats,
			this.PlayBattleMessages,
			actionIndex,
			tempTargetUnitGOs,
			_battleSystemData.BattleActions[actionIndex].Crit,
            this.OnUnitCentered);
	}

	/// <summary>
	/// Scans the actions after actionIndex up to the next round marker or the end of the list.
	/// Every crit actor without a crit aura gets one attached, and the charge sound plays once when
	/// at least one aura was added.
	/// </summary>
	private void SearchForCrit(int actionIndex)
	{
		//If the ENTIRE round is a crit, we need to apply the crit VFX
		//and play the sound
		bool playCritSound = false;

		//Since crits aren't always first, lets check the whole round.....
		for(int i = actionIndex + 1; i < _battleSystemData.BattleActions.Count; i++)
		{
			BattleActionDO ba = _battleSystemData.BattleActions[i];
			if(ba.AbilityId == NEWROUND_IDENTIFIER)
			{
				break;
			}
			if(ba.Crit)
			{
				// Skipping actors that already carry an aura keeps a unit with several crits in
				// one round at a single aura. DisplayBattleEffect removes it when the crit lands.
				if(_battleUnits.UnitCollection[ba.UnitId].GetComponent<UnitVFXController>()._critAuraVfx == null)
				{
					GameObject critGO = this._battleSystem.GetVFXFromPool(CRIT_AURA_NAME);
					critGO.transform.parent = _battleUnits.UnitCollection[ba.UnitId].transform;
					critGO.transform.localPosition = new Vector3();
					_battleUnits.UnitCollection[ba.UnitId].GetComponent<UnitVFXController>()._critAuraVfx = critGO;
					critGO.SetActive(true);
					playCritSound = true;
				}
			}
		}
		if(playCritSound)
		{
			AudioPoolSystem.Instance.PlaySoundEffect(AudioPoolSystem.Instance.CombatCriticalCharge, false);
		}
	}

	/// <summary>
	/// Runs after each action: waits DELAY_BETWEEN_ACTIONS, advances the index, then either plays
	/// the next action or wraps up the battle.
	/// </summary>
	private IEnumerator DelayActionCompleted()
	{
		// The stop flag is checked only before the wait. After it, PlayBattleAction checks the
		// flag again.
		if(_forceStopReplay) {
			yield break;
		}
		yield return new WaitForSeconds(DELAY_BETWEEN_ACTIONS);

		_currentBattleActionIndex++;
		// Past the last action: hide the initiative bar and return every lingering status VFX to
		// the pool before reporting completion.
		if(_currentBattleActionIndex >= _battleSystemData.BattleActions.Count)
		{
			//We are at the completion of the battle	            
			var initiativeBar = _battleSystem.view.Elements.InitiativeContainer;
			initiativeBar.enabled = false;
			(_battleSystem.view.Elements.InitiativeLabel as iGUILabel).label.text = string.Empty;
			_battleSystem.view.Elements.InitiativeIcon.image = null;

			foreach(GameObject go in _battleUnits.UnitCollection.Values)
			{
				//Cleanup lingering VFX
				UnitStats st = go.GetComponent<UnitStats>();
				this._battleSystem.CleanupVFX(st.StunnedVFX);
				this._battleSystem.CleanupVFX(st.CursePowerVFX);
				this._battleSystem.CleanupVFX(st.CurseHealthVFX);
				this._battleSystem.CleanupVFX(st.PowerVFX);
				this._battleSystem.CleanupVFX(st.InitVFX);
			}

			// A non-empty survivor reward list delays _replayComplete until the survivor message
			// has finished; DisplaySurvivorBonusMessage invokes it.
			if (_domain.BattleResult.Opponent != null && _domain.BattleResult.Opponent.SurvivingUnitRewards.Count > 0)
			{
				//Display the survivor message
				this.CoroutineSurrogate.StartCoroutine(this.DisplaySurvivorBonusMessage(_replayComplete));
			}
			else
			{
				//Otherwise finish here
				_replayComplete();
			}
		}
		else
		{
			this.PlayBattleAction(_currentBattleActionIndex);
		}
	}

	/// <summary>
	/// Turns the camera filter on or off and moves the actor and all targets of the action into the
	/// raised or default render queue, so highlighted units stand out over the filtered scene.
	/// </summary>
	private void HightlightUnitsForAction(int aIndex, bool enableFilter)
	{
		string actorUUID = _battleSystemData.BattleActions[aIndex].UnitId;

		// Actions without an actor leave the filter and render queues as they are.
		if(string.IsNullOrEmpty(actorUUID))
		{
			return;
		}

		_filterGO.GetComponent<BattleFilterController>().EnableFilter = enableFilter;

		//Switch the unit's render queue to the top for better visibility
		var tempUUIDGO = _battleUnits.UnitCollection[_battleSystemData.BattleActions[aIndex].UnitId];
		if(enableFilter && tempUUIDGO != null)
		{
			// Both the character mesh and the unit's base renderer are changed so they draw in the
			// same queue.
			tempUUIDGO.GetComponentInChildren<SkinnedMeshRenderer>().material.renderQueue = UPPER_RENDER_QUEUE_BOUND;
			tempUUIDGO.GetComponent<UnitCharacterBase>().UnitBase.GetComponent<Renderer>().material.renderQueue = UPPER_RENDER_QUEUE_BOUND;
		}
		else if(tempUUIDGO != null)
		{
			tempUUIDGO.GetComponentInChildren<SkinnedMeshRenderer>().material.renderQueue = DEFAULT_RENDER_QUEUE_VALUE;
			tempUUIDGO.GetComponent<UnitCharacterBase>().UnitBase.GetComponent<Renderer>().material.renderQueue = DEFAULT_RENDER_QUEUE_VALUE;
		}

		GameObject tempGO;
		foreach(BattleTargetDO target in _battleSystemData.BattleActions[aIndex].Targets)
		{
			tempGO = _battleUnits.UnitCollection[target.UnitId];
			if(enableFilter && tempGO != null)
			{
				tempGO.GetComponentInChildren<SkinnedMeshRenderer>().material.renderQueue = UPPER_RENDER_QUEUE_BOUND;
				tempGO.GetComponent<UnitCharacterBase>().UnitBase.GetComponent<Renderer>().material.renderQueue = UPPER_RENDER_QUEUE_BOUND;
			}
			else if(tempGO != null)
			{
				tempGO.GetComponentInChildren<SkinnedMeshRenderer>().material.renderQueue = DEFAULT_RENDER_QUEUE_VALUE;
				tempGO.GetComponent<UnitCharacterBase>().UnitBase.GetComponent<Renderer>().material.renderQueue = DEFAULT_RENDER_QUEUE_VALUE;
			}
		}
	}

	/// <summary>
	/// Ends an action. Initiative is spent, so the actor's initiative VFX is returned and
	/// CurrentInitiative reset to 0, highlighting is undone, the dust VFX is returned, and the
	/// delayed advance is scheduled.
	/// </summary>
	private void PlayAbilityComplete(int aIndex)
	{
		string actorUUID = _battleSystemData.BattleActions[aIndex].UnitId;

		// Round markers and actions without a UnitId skip the actor reset but still advance.
		if(!string.IsNullOrEmpty(actorUUID))
		{
			UnitStats actorUS = _battleUnits.UnitCollection[actorUUID].GetComponent<UnitStats>();
			this._battleSystem.CleanupVFX(actorUS.InitVFX);
			actorUS.InitVFX = null;
			actorUS.CurrentInitiative = 0;
		}

		HightlightUnitsForAction(aIndex, false );

		//Cleanup any remaining VFX here
		this._battleSystem.CleanupVFX(_dustFxGO);

        //Sleep for a little while before starting the next action
        this.CoroutineSurrogate.StartCoroutine(this.DelayActionCompleted());
	}

	/// <summary>
	/// Upserts by slot. A second message for the same BattleMessagesOrdering key replaces the
	/// first, so per action and per slot only the last target's message is shown.
	/// </summary>
	private void AddMessageWithKey(int key, BattleMessage message)
	{
		if(_BattleMessages.ContainsKey(key))
		{

			_BattleMessages[key] = message;

		}
		else
		{
			_BattleMessages.Add(key, message);
		}
	}

	/// <summary>
	/// Shakes the target's GameObject by (0.25, 0, 1) for 0.25 seconds.
	/// </summary>
	private void shakeUnit(BattleTargetDO battleTargetDO)
	{
		iTweeniGUI.ShakePosition( _battleUnits.UnitCollection[battleTargetDO.UnitId], new Vector3(0.25f, 0, 1 ), 0.25f );
	}   

	/// <summary>
	/// Applies every target's health, initiative and power deltas, updates the animator and health
	/// bar, queues the target's messages through DisplayBattleEffect, and keeps the team health
	/// totals in step.
	/// </summary>
	private void UpdateStats(int aIndex)
	{
		UnitFactionDO actorFaction = _battleUnits.UnitCollection[_battleSystemData.BattleActions[aIndex].UnitId].GetComponent<UnitStats>().Faction;

		foreach(BattleTargetDO target in _battleSystemData.BattleActions[aIndex].Targets)
		{
			// A target without a UnitId is logged and skipped; the remaining targets still apply.
			if(string.IsNullOrEmpty(target.UnitId))
			{
				Debug.LogError("UnitId was not set! Skipping this target");
				continue;
			}
			//Health was updated here
			//This delta here includes faction + medallion bonus + damage dealt
			int healthDelta = target.HealthDelta + target.HealthFactionDelta;
			// The team total is clamped so it loses no more than the unit's remaining health. For
			// example, a unit at 10 health taking -25 sets its own Health to -15 but subtracts
			// only 10 from the team total.
			int tempTeamHealth = healthDelta;
			UnitStats ustats = _battleUnits.UnitCollection[target.UnitId].GetComponent<UnitStats>();

			if(ustats.Health + healthDelta < 0)
			{
				tempTeamHealth = -(int)Mathf.Abs(ustats.Health);
			}

			// Deltas are applied before DisplayBattleEffect runs, so the buff state checks there
			// see the new values.
			ustats.Health += healthDelta;
			ustats.CurrentInitiative += target.InitiativeDelta;
			ustats.Power += target.PowerDelta;

			// The animator receives the new health as a float parameter.
			_battleUnits.UnitCollection[target.UnitId].GetComponent<Animator>().SetFloat("Health", ustats.Health);
			_battleUnits.UpdateUnitHealthBar(target.UnitId, ustats.PercentageHealth);

			DisplayBattleEffect(target, actorFaction, aIndex);

			//Play a damaged animation
			if(healthDelta < 0 && ustats.Health > 0)
			{
				_battleUnits.UnitCollection[target.UnitId].GetComponent<Animator>().SetBool("Damaged", true);
				shakeUnit(target);
			}

			//Play a death animation
			if(ustats.Health <= 0)
			{
				DissolveUnitEffect(_battleUnits.UnitCollection[target.UnitId]);
				// Dead stops the death sound and shake from repeating when a dead unit is targeted
				// again; the dissolve itself is started on every such hit.
				if(!ustats.Dead)
				{
					_battleUnits.UnitCollection[target.UnitId].GetComponent<UnitActionsController>().sfxController.PlayDeathSound();
					ustats.Dead = true;
					shakeUnit(target);
				}

				//Cleanup the VFX from an previous status ails
				this._battleSystem.CleanupVFX(ustats.StunnedVFX);
				this._battleSystem.CleanupVFX(ustats.CursePowerVFX);
				this._battleSystem.CleanupVFX(ustats.CurseHealthVFX);
				this._battleSystem.CleanupVFX(ustats.PowerVFX);
				this._battleSystem.CleanupVFX(ustats.InitVFX);
			}

			//Keep track of total health
			switch(_battleUnits.GetUnitTeam(target.UnitId))
			{
				// Team ids other than 1 and 2 update neither total.
				case 1:
					_battleUnits.playerOneTeamHealth += tempTeamHealth;
					break;
				case 2:
					_battleUnits.playerTwoTeamHealth += tempTeamHealth;
					break;
			}
		}
	}

	//Displays appropriate messages
	public void PlayBattleMessages(int aIndex)
	{
		// All three panels are cleared before the queued messages for this action are shown.
		HideAllBattleMessages();

		var action = _battleSystemData.BattleActions[aIndex];
		var actorGO = _battleUnits.UnitCollection[action.UnitId];
		string actionId = action.ActionId;

		// The coroutine ends in CheckNextAction, which continues the replay from here.
		this.CoroutineSurrogate.StartCoroutine(DisplayBattleMessaging(actionId, actorGO.GetComponent<UnitActionsController>()));
	}

	/// <summary>
	/// Called by the actor's controller when it reaches centre stage. It reads
	/// _currentBattleActionIndex, so it must fire while that action is still current.
	/// </summary>
	public void OnUnitCentered()
	{
		if(_battleSystemData.BattleActions[_currentBattleActionIndex].Crit)
		{
            // Crit actions play slowed. DisplayBattleMessaging restores the weight to 1 after the
            // messages.
            _battleSystem.SetTimeScaleWeight(CRIT_TIME_SCALE_FACTOR);
		}
		// The pool may return null, in which case no dust is shown; PlayAbilityComplete returns
		// whatever was stored.
		_dustFxGO = _battleSystem.GetVFXFromPool(BATTLE_DUST_NAME);
		if(_dustFxGO != null)
		{
			_dustFxGO.SetActive(true);
			_dustFxGO.transform.position = _battleStageGO.transform.position;
		}

		GameObject actorGO = _battleUnits.UnitCollection[_battleSystemData.BattleActions[_currentBattleActionIndex].UnitId];
		UnitAudio ua = actorGO.GetComponent<UnitAudio>();
		ua.PlayLandCenterSound();
	}

	/// <summary>
	/// Shows the queued messages one at a time in BattleMessagesOrdering order. Each message fades
	/// in over 0.15 s while rising 0.5 units, holds for BATTLE_MESSAGING_DELAY, fades out over 0.15
	/// s, and then has its panel reset. Afterwards it clears the queue, restores the time scale and
	/// hands on to CheckNextAction.
	/// </summary>
	private IEnumerator DisplayBattleMessaging(string actionId, UnitActionsController actorUAC)
	{
		foreach(BattleMessage message in _BattleMessages.Values)
		{
			iGUILabel messageLabel = null;
			iGUILabel secondaryMessageLabel = null;
			iGUIContainer messageContainer = null;
			iGUIImage messageImage = null;

			// Team picks one of three panel sets. The secondary label carries faction bonus
			// numbers and reward quantities.
			switch(message.Team)
			{
				case 0:
					messageLabel = _battleSystem.view.Elements.MessageLabelActor;
					secondaryMessageLabel = _battleSystem.view.Elements.MessageBonusLabelActor;
					messageImage = _battleSystem.view.Elements.MessageImageActor;
					messageContainer = _battleSystem.view.Elements.ActorMessage;
					break;

				case 1:
					messageLabel = _battleSystem.view.Elements.MessageLabelOne;
					secondaryMessageLabel = _battleSystem.view.Elements.MessageBonusLabelOne;
					messageImage = _battleSystem.view.Elements.MessageImageOne;
					messageContainer = _battleSystem.view.Elements.TeamOneMessage;
					break;

				case 2:
					messageLabel = _battleSystem.view.Elements.MessageLabelTwo;
					secondaryMessageLabel = _battleSystem.view.Elements.MessageBonusLabelTwo;
					messageImage = _battleSystem.view.Elements.MessageImageTwo;
					messageContainer = _battleSystem.view.Elements.TeamTwoMessage;
					break;
			}

			// start is kept so the panel's rectangle can be restored after the move-up tween.
			Rect start = new Rect(messageContainer.positionAndSize);
			Rect target = new Rect(messageContainer.positionAndSize);

			// set texture and messages
			messageImage.image = (Texture2D)_icons.GetFirst(BATTLE_ICON_ASSETS[(int)message.ContainerType]).Get();
			messageLabel.label.text = message.PrimaryMessage;
			//sometimes there isn't a secondary message
			if(secondaryMessageLabel != null)
			{
				secondaryMessageLabel.label.text = message.SecondaryMessage ?? string.Empty;
			}
			// set opacity to 0
			messageContainer.opacity = 0.0f;

			// Crit variants enlarge the font. Every damage variant gets a red primary label, and
			// rewards switch to a white primary with a green secondary.
			bool isCrit = (message.ContainerType == BattleMessageContainers.DAMAGE_CRIT ||
				message.ContainerType == BattleMessageContainers.BUFF_FACTION_BONUS_BLACK_CRIT    ||  
				message.ContainerType == BattleMessageContainers.BUFF_FACTION_BONUS_RED_CRIT      ||
				message.ContainerType == BattleMessageContainers.BUFF_FACTION_BONUS_BLUE_CRIT     ||
				message.ContainerType == BattleMessageContainers.BUFF_FACTION_BONUS_WHITE_CRIT);

			bool isDamage = (isCrit ||
				message.ContainerType == BattleMessageContainers.DAMAGE ||
				message.ContainerType == BattleMessageContainers.BUFF_FACTION_BONUS_BLACK ||
				message.ContainerType == BattleMessageContainers.BUFF_FACTION_BONUS_BLUE ||
				message.ContainerType == BattleMessageContainers.BUFF_FACTION_BONUS_RED ||
				message.ContainerType == BattleMessageContainers.BUFF_FACTION_BONUS_WHITE);
			
			bool isReward = (message.ContainerType == BattleMessageContainers.REWARD_CRIT ||
				message.ContainerType == BattleMessageContainers.REWARD_FACTION);
			
			messageLabel.setColor(isDamage ? UIUtils.StyleRed : Color.white);
			secondaryMessageLabel.setColor(UIUtils.StyleRed);

			// Reward colouring runs after the generic colouring and overrides it.
			if (isReward)
			{
				messageLabel.setColor(Color.white);
				secondaryMessageLabel.setColor(UIUtils.StyleGreen);
			}

			if (isCrit)
			{
				messageLabel.dynamicFontSize = CRITICAL_POINTBURST_DYNAMIC_FONT_SIZE;
			}

			// enable it
			messageContainer.refreshRect();
			messageContainer.enabled = true;

			// fade in
			messageContainer.fadeTo(1.0f, 0.15f);

			// move up a bit
			target.y -= 0.5f;
			messageContainer.moveTo(start, target, 0.15f);

			// Crit and faction rewards animate currency from the message towards the gold counter
			// and add to the running total, except while an FTUE script is in play, when only the
			// message is shown.
			if (message.ContainerType == BattleMessageContainers.REWARD_CRIT && !FTUEManager.Instance.IsFtueScriptInPlay())
			{
				_battleSystem.view.Elements.PlayerGoldCounterContainer.fadeTo(1.0f, 0.15f);

				Rect mRect = messageContainer.getAbsoluteRect();
				// The particle start point lies at 75% of the panel's right edge and 62.5% of its
				// bottom edge, e.g. xMax 400 and yMax 200 give (300, 125).
				Vector2 startingMPos = new Vector2(mRect.xMax-(mRect.xMax/4), mRect.yMax - (mRect.yMax * 0.375f));
				mRect = _battleSystem.view.Elements.PlayerGoldImage.getAbsoluteRect();
				Vector2 endingMPos = new Vector2(mRect.x, mRect.y);
				_battleSystem.view.Elements.CurrencyParticleAnimation(startingMPos, endingMPos, false);
				CurrencyRewardDO reward;
				// Reward messages are queued only when this actionId is present in the reward
				// table, so the lookup repeats the one made in DisplayBattleEffect.
				_domain.BattleResult.Opponent.CritRewards.TryGetValue(actionId, out reward);
				_totalBattleBonusRewards += reward.Quantity;

				_battleSystem.view.Elements.PlayerGoldLabel.label.text = _totalBattleBonusRewards.ToString();
			}

			if (message.ContainerType == BattleMessageContainers.REWARD_FACTION && !FTUEManager.Instance.IsFtueScriptInPlay())
			{
				_battleSystem.view.Elements.PlayerGoldCounterContainer.fadeTo(1.0f, 0.15f);							

				Rect mRect = messageContainer.getAbsoluteRect();
				Vector2 startingMPos = new Vector2(mRect.xMax-(mRect.xMax/4), mRect.yMax - (mRect.yMax * 0.375f));
				mRect = _battleSystem.view.Elements.PlayerGoldImage.getAbsoluteRect();
				Vector2 endingMPos = new Vector2(mRect.x, mRect.y);
				_battleSystem.view.Elements.CurrencyParticleAnimation(startingMPos, endingMPos, false);
				CurrencyRewardDO reward;
				_domain.BattleResult.Opponent.OpposingFactionRewards.TryGetValue(actionId, out reward);
				_totalBattleBonusRewards += reward.Quantity;

				_battleSystem.view.Elements.PlayerGoldLabel.label.text = _totalBattleBonusRewards.ToString();
			}

			// The label, image and font are cleared and reset after the fade so the next message
			// starts from a clean panel.
			yield return new WaitForSeconds(BATTLE_MESSAGING_DELAY);

			// fade out
			messageContainer.fadeTo(0.0f, 0.15f);

			//Sleep for a sec
			yield return new WaitForSeconds(0.15f);

			iTweeniGUI.Stop(messageContainer.gameObject);
			// The panel is snapped back to its starting rectangle because the move-up tween
			// shifted it 0.5 units.
			messageContainer.positionAndSize = start;
			messageLabel.dynamicFontSize = DEFAULT_POINTBURST_DYNAMIC_FONT_SIZE;

			// disable it
			messageContainer.refreshRect();
			messageContainer.enabled = false;

			messageImage.image = null;
			messageLabel.label.text = string.Empty;
		}

		// Clearing here keeps messages from one action out of the next.
		_BattleMessages.Clear();

        // Undoes the crit slowdown set in OnUnitCentered.
        _battleSystem.SetTimeScaleWeight(1f);        

		//Move the actor back
		CheckNextAction(actorUAC);
	}

	/// <summary>
	/// Sums every surviving unit reward into one message on the actor panel, adds it to the gold
	/// total, and calls messageComplete after the same fade timing plus 0.75 s more.
	/// </summary>
	private IEnumerator DisplaySurvivorBonusMessage(System.Action messageComplete)
	{
		string survivorMessageText = LocalizationManager.Instance.Localize(SURVIVOR_AWARD_LOC_KEY);
		//Only one message here contains the surviving bonuses
		int totalSurvivorBonus = 0;
		foreach(CurrencyRewardDO bonus in _domain.BattleResult.Opponent.SurvivingUnitRewards)
		{
			totalSurvivorBonus += bonus.Quantity;
		}

		var messageLabel = _battleSystem.view.Elements.MessageLabelActor;
		var secondaryMessageLabel = _battleSystem.view.Elements.MessageBonusLabelActor;
		var messageContainer = _battleSystem.view.Elements.ActorMessage;
		var messageImage = _battleSystem.view.Elements.MessageImageActor;

		//Setup the proper label/images
		messageLabel.setColor(Color.white);
		secondaryMessageLabel.setColor(UIUtils.StyleGreen);
		messageLabel.label.text = survivorMessageText;
		// For example, rewards of 10 and 5 show "+ 15 ".
		secondaryMessageLabel.label.text = string.Format(REWARD_QUANTITY_FORMAT, totalSurvivorBonus);
		messageImage.image = (Texture2D)_icons.GetFirst(BATTLE_ICON_ASSETS[(int)BattleMessageContainers.REWARD_SURVIVOR]).Get();

		Rect start = new Rect(messageContainer.positionAndSize);
		Rect target = new Rect(messageContainer.positionAndSize);

		messageContainer.opacity = 0.0f;
        messageContainer.refreshRect();

		// enable it
		messageContainer.enabled = true;

		// fade in
		messageContainer.fadeTo(1.0f, 0.15f);

		// move up a bit
		target.y -= 0.5f;
		messageContainer.moveTo(start, target, 0.15f);

		//Animate some gold for all of our survivors. Note that this is the TELL THAT THERE ARE SURVIVING UNITS
		_battleSystem.view.Elements.PlayerGoldCounterContainer.fadeTo(1.0f, 0.15f);

		Rect mRect = messageContainer.getAbsoluteRect();
		Vector2 startingMPos = new Vector2(mRect.xMax-(mRect.xMax/4), mRect.yMax - (mRect.yMax * 0.375f));
		mRect = _battleSystem.view.Elements.PlayerGoldImage.getAbsoluteRect();
		Vector2 endingMPos = new Vector2(mRect.x, mRect.y);
		_battleSystem.view.Elements.CurrencyParticleAnimation(startingMPos, endingMPos, false);

		_totalBattleBonusRewards += totalSurvivorBonus;
		_battleSystem.view.Elements.PlayerGoldLabel.label.text = _totalBattleBonusRewards.ToString();

		yield return new WaitForSeconds(BATTLE_MESSAGING_DELAY);

		// fade out
		messageContainer.fadeTo(0.0f, 0.15f);

		//Sleep for a sec
		yield return new WaitForSeconds(0.15f);

		iTweeniGUI.Stop(messageContainer.gameObject);
		messageContainer.positionAndSize = start;
		messageLabel.dynamicFontSize = DEFAULT_POINTBURST_DYNAMIC_FONT_SIZE;

		// disable it
		messageContainer.refreshRect();
		messageContainer.enabled = false;

		messageImage.image = null;
		messageLabel.label.text = string.Empty;
		yield return new WaitForSeconds(0.75f);

		messageComplete();
	}

	/// <summary>
	/// Resets all three message panels to empty and disabled before a new batch of messages.
	/// </summary>
	private void HideAllBattleMessages()
	{
		_battleSystem.view.Elements.MessageLabelActor.label.text = string.Empty;
		_battleSystem.view.Elements.MessageImageActor.image = null;
		_battleSystem.view.Elements.ActorMessage.enabled = false;

		_battleSystem.view.Elements.MessageLabelOne.label.text = string.Empty;
		_battleSystem.view.Elements.MessageBonusLabelOne.label.text = string.Empty;
		_battleSystem.view.Elements.MessageImageOne.image = null;
		_battleSystem.view.Elements.TeamOneMessage.enabled = false;

		_battleSystem.view.Elements.MessageLabelTwo.label.text = string.Empty;
		_battleSystem.view.Elements.MessageBonusLabelTwo.label.text = string.Empty;
		_battleSystem.view.Elements.MessageImageTwo.image = null;
		_battleSystem.view.Elements.TeamTwoMessage.enabled = false;
	}

	/// <summary>
	/// Picks the slow, medium or fast label and icon for the actor's initiative and fades the
	/// initiative bar in. It returns without display only when messaging is disabled and no FTUE
	/// script is in play.
	/// </summary>
	private void DisplayInitMessage(UnitStats actorStats)
	{
		if(!_battleSystem.EnableMessaging && !FTUEManager.Instance.IsFtueScriptInPlay())
		{
			return;
		}

		//Initiative
		// -------MEDALLION-----------------
		var relevantRunes = actorStats.Team == 1 ? _battleSystemData.PlayerRunes : _battleSystemData.OpponentRunes;
		// Sums the BuffValue of all initiative runes on the actor's team. Team 1 reads PlayerRunes
		// and any other team reads OpponentRunes.
		int runeAmount = 0;
		foreach(RuneDO rune in relevantRunes)
		{
			//Check if this unit is affected by this rune
			if(rune.BuffType == BUFF_TYPE_INITIATIVE)
			{
				runeAmount += rune.BuffValue;
			}
		}

		UnitStats.Initiative tempInit = actorStats.Init;
		// Each rune point raises the tier one step and UltraFast is the ceiling, e.g. Slow with 2
		// points becomes Fast, and Fast with 3 points stays at UltraFast after the first.
		for(int runeIndex = 0; runeIndex < runeAmount; runeIndex++)
		{
			//Move the unit's initiative up based on the amount of runes
			if(tempInit == UnitStats.Initiative.Slow)
			{
				tempInit = UnitStats.Initiative.Medium;
			}
			else if(tempInit == UnitStats.Initiative.Medium)
			{
				tempInit = UnitStats.Initiative.Fast;
			}
			else if(tempInit == UnitStats.Initiative.Fast)
			{
				tempInit = UnitStats.Initiative.UltraFast;
			}
		}

		int fastIcon = (int)BattleMessageContainers.INIT_FAST;
		int normalIcon = (int)BattleMessageContainers.INIT_NORMAL;
		int slowIcon = (int)BattleMessageContainers.INIT_SLOW;

		// -------INITIATIVE-----------------

		int init = 0;
		// The tier is turned into the top of its roll range from Config before the unit's current
		// initiative modifier is added.
		switch(tempInit)
		{
			case UnitStats.Initiative.Slow:
				init = Config.Instance.GetInitiativeRollRangeSlowHigh();
				break;
			case UnitStats.Initiative.Medium:
				init = Config.Instance.GetInitiativeRollRangeMediumHigh();
				break;
			case UnitStats.Initiative.Fast:
				init = Config.Instance.GetInitiativeRollRangeFastHigh();
				break;
			case UnitStats.Initiative.UltraFast:
				init = Config.Instance.GetInitiativeRollRangeUltraFastHigh();
				break;
			default:
				break;
		}

		//Factor in the initiative modification
		init += actorStats.CurrentInitiative;

		// The sum is classified against the slow and medium upper bounds. UltraFast lands in fast
		// unless a negative CurrentInitiative pulls it below the medium bound.
		if(init <= Config.Instance.GetInitiativeRollRangeSlowHigh())
		{
			(_battleSystem.view.Elements.InitiativeLabel as iGUILabel).label.text = LocalizationManager.Instance.Localize("INITIATIVE_SLOW");
			_battleSystem.view.Elements.InitiativeIcon.image = (Texture2D)_icons.GetFirst(BATTLE_ICON_ASSETS[slowIcon]).Get();
		}
		else if(init <= Config.Instance.GetInitiativeRollRangeMediumHigh())
		{
			(_battleSystem.view.Elements.InitiativeLabel as iGUILabel).label.text = LocalizationManager.Instance.Localize("INITIATIVE_MEDIUM");
			_battleSystem.view.Elements.InitiativeIcon.image = (Texture2D)_icons.GetFirst(BATTLE_ICON_ASSETS[normalIcon]).Get();
		}
		else
		{
			(_battleSystem.view.Elements.InitiativeLabel as iGUILabel).label.text = LocalizationManager.Instance.Localize("INITIATIVE_FAST");
			_battleSystem.view.Elements.InitiativeIcon.image = (Texture2D)_icons.GetFirst(BATTLE_ICON_ASSETS[fastIcon]).Get();
		}

		var initiativeBar = _battleSystem.view.Elements.InitiativeContainer;
		initiativeBar.enabled = true;

		_battleSystem.view.Elements.InitiativeIcon.opacity = 0.0f;
		_battleSystem.view.Elements.InitiativeIcon.enabled = true;
		_battleSystem.view.Elements.InitiativeIcon.fadeTo(1.0f, 0.15f);

		_battleSystem.view.Elements.InitiativeLabel.opacity = 0.0f;
		_battleSystem.view.Elements.InitiativeLabel.enabled = true;
		_battleSystem.view.Elements.InitiativeLabel.fadeTo(1.0f, 0.15f);
	}

	//After a battle message, move the actor back
	private void CheckNextAction(UnitActionsController actorUAC)
	{
		// Decides what follows an action's messages: chain the same actor's next action in place,
		// or clear the markers and send the actor back to its start.
		int nextIndex = _currentBattleActionIndex + 1;

		//it was the last ability
		if(nextIndex >= _battleSystemData.BattleActions.Count)
		{
			ClearTargetMarkers(_initiatingActionIndex);
			_initiatingActionIndex = -1;
			actorUAC.MoveUnitToStartingPositionEndTurn();
			return;
		}

		//there is a next ability, is it the same ability?
		BattleActionDO nextAction = null;
		nextAction = _battleSystemData.BattleActions[nextIndex];
		// The same actor acting next chains without returning to its start. An empty
		// _lastUUIDToAct matches no unit id, so round markers and status-ending actions never
		// chain.
		if(string.Compare(nextAction.UnitId, _lastUUIDToAct) == 0)
		{
			//if it is the same ability dont move
			//Instead start the next ability in place

			//then start the next ability
			_currentBattleActionIndex++;
			// Without a replayed animation the next action's stats and messages are applied
			// directly, and those messages lead back into this method. With one, the full
			// PlayBattleAction path runs again.
			if(!_battleSystemData.BattleActions[_currentBattleActionIndex].ReplayAttackAnimation)
			{
				_lastUUIDToAct = nextAction.UnitId;
				UpdateStats(nextIndex);
				PlayBattleMessages(nextIndex);
			}
			else
			{
				PlayBattleAction(_currentBattleActionIndex);
			}
		}
		else
		{
			ClearTargetMarkers(_initiatingActionIndex);
			_initiatingActionIndex = -1;
			actorUAC.MoveUnitToStartingPositionEndTurn();
		}

	}

	/// <summary>
	/// Puts a pooled target marker under each target's base_loc_marker child and records it on the
	/// target's UnitVFXController, so ClearTargetMarkers can find it.
	/// </summary>
	public void CreateTargetMarkers( int index )
	{
		for(int i = 0; i < _battleSystemData.BattleActions[index].Targets.Count; i++)
		{
			GameObject target_marker = this._battleSystem.GetVFXFromPool( BATTLE_TARGET_NAME );
			if(target_marker != null)
			{
				// Each target must have a child named base_loc_marker; Transform.Find returns null
				// otherwise.
				target_marker.transform.parent = _battleUnits.UnitCollection[ _battleSystemData.BattleActions[index].Targets[i].UnitId ].transform.Find( "base_loc_marker" ).transform;
				target_marker.transform.localPosition = new Vector3( 0.0f, 0.03f, 0.0f);
				// The marker grows with the unit, e.g. a unit with x scale 1.5 gets a particle
				// start size of 1.6.
				target_marker.transform.Find("fx_eff_target_marker_pre").GetComponent<ParticleSystem>().startSize = _battleUnits.UnitCollection[ _battleSystemData.BattleActions[index].Targets[i].UnitId ].transform.localScale.x + 0.1f;
				_battleUnits.UnitCollection[ _battleSystemData.BattleActions[index].Targets[i].UnitId ].GetComponent< UnitVFXController >()._targetedVfx = target_marker;
				target_marker.SetActive( true );
			}
		}
	}

	/// <summary>
	/// Returns each target's recorded marker to the pool. The index must be the one the markers
	/// were created for.
	/// </summary>
	public void ClearTargetMarkers( int index )
	{
		for(int i = 0; i < _battleSystemData.BattleActions[ index ].Targets.Count; i++)
		{
			GameObject go = _battleUnits.UnitCollection[ _battleSystemData.BattleActions[ index ].Targets[ i ].UnitId ].GetComponent<UnitVFXController>()._targetedVfx;
			if(go != null)
			{
				this._battleSystem.CleanupVFX( _battleUnits.UnitCollection[ _battleSystemData.BattleActions[ index ].Targets[i].UnitId ].GetComponent<UnitVFXController>()._targetedVfx );
			}
		}
	}

	/// <summary>
	/// Displays a battle effect. Based on positive or negative values of the Target values.
	/// </summary>
	/// <param name='battleTargetDO'>
	/// Battle target DO.
	/// </param>
	/// <param name='actorFaction'>
	/// Actor faction.
	/// </param>
	private void DisplayBattleEffect(BattleTargetDO battleTargetDO, UnitFactionDO actorFaction, int aIndex)
	{
		// Net health change, combining base damage or healing with the faction bonus.
		int health = battleTargetDO.HealthDelta + battleTargetDO.HealthFactionDelta;
		//Use a local version of Battle target to avoid bad references		
		GameObject targetGO = _battleUnits.UnitCollection[battleTargetDO.UnitId]; 	//Target
		UnitVFXController targVFX = targetGO.GetComponent<UnitVFXController>(); //Target's VFX
		UnitStats targStats = targetGO.GetComponent<UnitStats>(); 					//Target's stats
		Transform tempTargetTransform = targetGO.transform;

		GameObject actorGO = _battleUnits.UnitCollection[_battleSystemData.BattleActions[aIndex].UnitId];//Actor
		UnitVFXController actorUAC = actorGO.GetComponent<UnitVFXController>();		//Actor's VFX Controller
		string actionId = _battleSystemData.BattleActions[aIndex].ActionId;
		int tempTeamId = targStats.Team;
		// A unit that targets itself shows its messages on the actor panel instead of its team
		// panel.
		if(actorGO == targetGO)
		{
			//If we targeted our self then negate our team
			tempTeamId = 0;
		}

		bool displayCritMSG = false;
		bool displayFactionCritMSG = false;
		// A crit that deals net damage uses up the actor's crit aura, plays the strike effect on
		// the target, shakes the camera and plays the crit sound.
		if(health < 0 && _battleSystemData.BattleActions[aIndex].Crit)
		{
			this._battleSystem.CleanupVFX(actorUAC._critAuraVfx);
			_battleUnits.UnitCollection[_battleSystemData.BattleActions[aIndex].UnitId].GetComponent<UnitVFXController>()._critAuraVfx = null;
			targVFX.PlayExternalEffect(_battleSystem.GetVFXFromPool(CRIT_STRIKE_NAME));
			iTweeniGUI.ShakePosition(Camera.main.gameObject, new Vector3(0.5f, 0.5f, 0.0f), 0.75f);
			AudioPoolSystem.Instance.PlaySoundEffect(AudioPoolSystem.Instance.CombatCritical, false);

			// Faction damage on a crit picks the crit container for the faction returned by
			// getFactionAgainst. For example, HealthDelta -12 with HealthFactionDelta -4 shows
			// "12" with a secondary "+4".
			if(battleTargetDO.HealthFactionDelta < 0) //We also have faction damage on the critical
			{
				UnitFactionDO targetFaction = targStats.Faction;
				UnitFaction damageFaction = actorFaction.getFactionAgainst(targetFaction);
				BattleMessageContainers direction = BattleMessageContainers.BUFF_FACTION_BONUS;

				if(damageFaction.Equals(UnitFaction.RED))
				{
					direction = BattleMessageContainers.BUFF_FACTION_BONUS_RED_CRIT;
				}
				else if(damageFaction.Equals(UnitFaction.WHITE))
				{
					direction = BattleMessageContainers.BUFF_FACTION_BONUS_WHITE_CRIT;
				}
				else if(damageFaction.Equals(UnitFaction.BLUE))
				{
					direction = BattleMessageContainers.BUFF_FACTION_BONUS_BLUE_CRIT;
				}
				else if(damageFaction.Equals(UnitFaction.BLACK))
				{
					direction = BattleMessageContainers.BUFF_FACTION_BONUS_BLACK_CRIT;
				}

				actorUAC.PlayFactionEffect(actorFaction.getFactionAgainst(targetFaction));

				// Both reward flags are set on this path, so the crit and the faction reward
				// tables are both checked further down.
				AddMessageWithKey((int)BattleMessagesOrdering.DAMAGE, new BattleMessage()
				{
					PrimaryMessage = string.Format(NEGATIVE_NUMBER_POINT_BURST_FORMAT, Math.Abs(battleTargetDO.HealthDelta)),
					SecondaryMessage = string.Format(POSITIVE_NUMBER_POINT_BURST_FORMAT, Mathf.Abs(battleTargetDO.HealthFactionDelta)),
					Team = tempTeamId,
					ContainerType = direction
				});

				displayCritMSG = true;
				displayFactionCritMSG = true;
			}
			else
			{
				AddMessageWithKey((int)BattleMessagesOrdering.DAMAGE, new BattleMessage()
				{
					PrimaryMessage = string.Format(NEGATIVE_NUMBER_POINT_BURST_FORMAT, Math.Abs(battleTargetDO.HealthDelta + battleTargetDO.HealthFactionDelta)),
					Team = tempTeamId,
					ContainerType = BattleMessageContainers.DAMAGE_CRIT
				});
				displayCritMSG = true;
			}
		}
		else //Not critting. Display regular damage
		{
			// Outside a crit, a damage message needs a negative HealthDelta. A negative faction
			// delta alone queues no damage message.
			if(battleTargetDO.HealthDelta < 0)
			{
				if(battleTargetDO.HealthFactionDelta < 0)
				{
					UnitFactionDO targetFaction = targStats.Faction;
					UnitFaction damageFaction = actorFaction.getFactionAgainst(targetFaction);
					BattleMessageContainers direction = BattleMessageContainers.BUFF_FACTION_BONUS;

					if(damageFaction.Equals(UnitFaction.RED))
					{
						//danger
						direction = BattleMessageContainers.BUFF_FACTION_BONUS_RED;
					}
					else if(damageFaction.Equals(UnitFaction.WHITE))
					{
						//holy
						direction = BattleMessageContainers.BUFF_FACTION_BONUS_WHITE;
					}
					else if(damageFaction.Equals(UnitFaction.BLUE))
					{
						//frost
						direction = BattleMessageContainers.BUFF_FACTION_BONUS_BLUE;
					}
					else if(damageFaction.Equals(UnitFaction.BLACK))
					{
						//shadow
						direction = BattleMessageContainers.BUFF_FACTION_BONUS_BLACK;
					}

					//Play the faction vfx
					actorUAC.PlayFactionEffect(actorFaction.getFactionAgainst(targetFaction));

					AddMessageWithKey((int)BattleMessagesOrdering.DAMAGE, new BattleMessage()
					{
						PrimaryMessage = string.Format(NEGATIVE_NUMBER_POINT_BURST_FORMAT, Math.Abs(battleTargetDO.HealthDelta)),
						SecondaryMessage = string.Format(POSITIVE_NUMBER_POINT_BURST_FORMAT, Mathf.Abs(battleTargetDO.HealthFactionDelta)),
						Team = tempTeamId,
						ContainerType = direction
					});

					displayFactionCritMSG = true;
				}
				else
				{
					AddMessageWithKey((int)BattleMessagesOrdering.DAMAGE, new BattleMessage()
					{
						PrimaryMessage = string.Format(NEGATIVE_NUMBER_POINT_BURST_FORMAT, Math.Abs(health)),
						Team = tempTeamId,
						ContainerType = BattleMessageContainers.DAMAGE
					});

				}
			}
		}

		//Check for EXTRA rewards
		if(tempTeamId == PLAYER_MESSAGE_TEAM_ID)
		{
			// Reward messages go to the actor panel (Team 0) and only when a team-two target is
			// hit. Each one is queued only when its reward table holds this actionId.
			if(displayCritMSG)
			{
				//Check for a crit bonus from this action
				if(_domain.BattleResult.Opponent != null)
				{
					if(_domain.BattleResult.Opponent.CritRewards != null)
					{
						if(_domain.BattleResult.Opponent.CritRewards.ContainsKey(actionId))
						{
							CurrencyRewardDO reward;
							_domain.BattleResult.Opponent.CritRewards.TryGetValue(actionId, out reward);
							AddMessageWithKey((int)BattleMessagesOrdering.CRIT_REWARDS, new BattleMessage()
							{
								PrimaryMessage = LocalizationManager.Instance.Localize(CRIT_AWARD_LOC_KEY),
								SecondaryMessage = string.Format(REWARD_QUANTITY_FORMAT, reward.Quantity),
								Team = 0,
								ContainerType = BattleMessageContainers.REWARD_CRIT
							});
						}
					}
				}
			}

			if(displayFactionCritMSG)
			{
				if(_domain.BattleResult.Opponent != null)
				{
					if(_domain.BattleResult.Opponent.OpposingFactionRewards != null)
					{
						if(_domain.BattleResult.Opponent.OpposingFactionRewards.ContainsKey(actionId))
						{
							CurrencyRewardDO reward;
							_domain.BattleResult.Opponent.OpposingFactionRewards.TryGetValue(actionId, out reward);
							AddMessageWithKey((int)BattleMessagesOrdering.FACTION_REWARDS, new BattleMessage()
							{
								PrimaryMessage = LocalizationManager.Instance.Localize(FACTION_AWARD_LOC_KEY),
								SecondaryMessage = string.Format(REWARD_QUANTITY_FORMAT, reward.Quantity),
								Team = 0,
								ContainerType = BattleMessageContainers.REWARD_FACTION
							});
						}
					}
				}
			}
		}


		// ------HEAL--------
		if(health > 0)
		{
			// The heal message shows HealthDelta alone, e.g. HealthDelta 5 with faction delta 2
			// shows "+5" while health rose by 7.
			targVFX.PlayExternalEffect(_battleSystem.GetVFXFromPool(HEAL_EFFECT_NAME));

			AddMessageWithKey((int)BattleMessagesOrdering.HEAL, new BattleMessage()
			{
				PrimaryMessage = string.Format(POSITIVE_NUMBER_POINT_BURST_FORMAT, battleTargetDO.HealthDelta),
				Team = tempTeamId,
				ContainerType = BattleMessageContainers.HEAL
			});
			
			AudioPoolSystem.Instance.PlaySoundEffect(AudioPoolSystem.Instance.CombatHeal,false);
		}

		//X-Power effect redundant power check for states
		if(battleTargetDO.PowerDelta > 0)
		{
			// The buff VFX and sound are replaced only when the unit's power status already reads
			// Buffed after UpdateStats applied the delta. The message is queued in either case.
			if(targStats.GetPowerStatus() == UnitStats.BuffState.Buffed)
			{
				this._battleSystem.CleanupVFX(targStats.PowerVFX);
				targStats.PowerVFX = ApplyStatusVFX(targStats, tempTargetTransform, BUFF_POWER_NAME);
				AudioPoolSystem.Instance.PlayCombatPowerUpSound();
			}

			AddMessageWithKey((int)BattleMessagesOrdering.BUFF_POWER, new BattleMessage()
			{
				PrimaryMessage = LocalizationManager.Instance.Localize("POWER_BUFF"),
				Team = tempTeamId,
				ContainerType = BattleMessageContainers.BUFF_POWER
			});
		}
		// Power and initiative debuffs on a unit with no health left are not shown.
		if(battleTargetDO.PowerDelta < 0)
		{
			if(targStats.Health > 0)
			{
				if(targStats.GetPowerStatus() == UnitStats.BuffState.Debuffed)
				{
					this._battleSystem.CleanupVFX(targStats.PowerVFX);
					targStats.PowerVFX = ApplyStatusVFX(targStats, tempTargetTransform, DEBUFF_POWER_NAME);
					AudioPoolSystem.Instance.PlayCombatPowerDownSound();
					shakeUnit(battleTargetDO);
				}
				AddMessageWithKey((int)BattleMessagesOrdering.DEBUFF_POWER, new BattleMessage()
				{
					PrimaryMessage = LocalizationManager.Instance.Localize("POWER_DEBUFF"),
					Team = tempTeamId,
					ContainerType = BattleMessageContainers.DEBUFF_POWER
				});
			}
		}

		//X-Init effect
		if(battleTargetDO.InitiativeDelta > 0)
		{
			// Initiative buffs swap the VFX without a sound.
			if(targStats.GetInitStatus() == UnitStats.BuffState.Buffed)
			{
				this._battleSystem.CleanupVFX(targStats.InitVFX);
				targStats.InitVFX = ApplyStatusVFX(targStats, tempTargetTransform, "vfx.vfx_powerup_pre");
			}
			AddMessageWithKey((int)BattleMessagesOrdering.BUFF_INIT, new BattleMessage()
			{
				PrimaryMessage = LocalizationManager.Instance.Localize("INITIATIVE_BUFF"),
				Team = tempTeamId,
				ContainerType = BattleMessageContainers.BUFF_INIT
			});
		}
		if(battleTargetDO.InitiativeDelta < 0)
		{
			if(targStats.Health > 0)
			{
				if(targStats.GetInitStatus() == UnitStats.BuffState.Debuffed)
				{
					this._battleSystem.CleanupVFX(targStats.InitVFX);
					targStats.InitVFX = ApplyStatusVFX(targStats, tempTargetTransform, DEBUFF_INIT_NAME);
					AudioPoolSystem.Instance.PlayCombatInitDownSound();
					shakeUnit(battleTargetDO);
				}
				AddMessageWithKey((int)BattleMessagesOrdering.DEBUFF_INIT, new BattleMessage()
				{
					PrimaryMessage = LocalizationManager.Instance.Localize("INITIATIVE_DEBUFF"),
					Team = tempTeamId,
					ContainerType = BattleMessageContainers.DEBUFF_INIT
				});
			}
		}

		// -----------STATUS_AILMENTS---

		//Play any VFX for Status Ails currently being carried by this abilitiy's actor
		//Keep in mind this is global to the BattleAction Node, To remove a specific ailment from a single target
		//use the UnitStats on the unit to remove the VFX manually
		foreach(StatusAilments ga in _battleSystemData.BattleActions[aIndex].GlobalStatusAilments)
		{
			// Ailments belong to the whole action, so each target of the action gets the same
			// ones. New ailments replace any existing VFX of that kind on living targets, and the
			// un-states return the VFX to the pool and clear the reference.
			switch(ga)
			{
				case StatusAilments.STUNNED:
					if(targStats.Health > 0)
					{
						this._battleSystem.CleanupVFX(targStats.StunnedVFX);
						targStats.StunnedVFX = ApplyStatusVFX(targStats, tempTargetTransform, STUN_EFFECT_NAME);
						AudioPoolSystem.Instance.PlayCombatStunSound();
						shakeUnit(battleTargetDO);
						AddMessageWithKey((int)BattleMessagesOrdering.DEBUFF_STUNNED, new BattleMessage()
						{
							PrimaryMessage = LocalizationManager.Instance.Localize("STUNNED_DEBUFF"),
							Team = tempTeamId,
							ContainerType = BattleMessageContainers.DEBUFF_STUNNED
						});
					}
					break;
				case StatusAilments.UNSTUNNED:
					this._battleSystem.CleanupVFX(targStats.StunnedVFX);
					targStats.StunnedVFX = null;
					break;
				case StatusAilments.POISONED:
					if(targStats.Health > 0)
					{
						this._battleSystem.CleanupVFX(targStats.CursePowerVFX);
						targStats.CursePowerVFX = ApplyStatusVFX(targStats, tempTargetTransform, CURSE_POWER_EFFECT_NAME);
						AudioPoolSystem.Instance.PlayCombatCurseSound();
						shakeUnit(battleTargetDO);
						AddMessageWithKey((int)BattleMessagesOrdering.DEBUFF_CURSE_POWER, new BattleMessage()
						{
							PrimaryMessage = LocalizationManager.Instance.Localize("HEALTHPOWER_CURSED_DEBUFF"),
							Team = tempTeamId,
							ContainerType = BattleMessageContainers.DEBUFF_CURSE_POWER
						});
					}
					break;
				case StatusAilments.UNPOISONED:
					this._battleSystem.CleanupVFX(targStats.CursePowerVFX);
					targStats.CursePowerVFX = null;
					break;
				case StatusAilments.BURNING:
					if(targStats.Health > 0)
					{
						this._battleSystem.CleanupVFX(targStats.CurseHealthVFX);
						targStats.CurseHealthVFX = ApplyStatusVFX(targStats, tempTargetTransform, CURSE_HEALTH_EFFECT_NAME);
						AudioPoolSystem.Instance.PlayCombatCurseSound();
						shakeUnit(battleTargetDO);
						AddMessageWithKey((int)BattleMessagesOrdering.DEBUFF_CURSE_HEALTH, new BattleMessage()
						{
							PrimaryMessage = LocalizationManager.Instance.Localize("HEALTHPOWER_CURSED_DEBUFF"),
							Team = tempTeamId,
							ContainerType = BattleMessageContainers.DEBUFF_CURSE_HEALTH
						});
					}
					break;
				case StatusAilments.UNBURNING:
					this._battleSystem.CleanupVFX(targStats.CurseHealthVFX);
					targStats.CurseHealthVFX = null;
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Takes an effect from the pool, activates it and parents it to the target at local origin. It
	/// returns null when the pool has none, and callers store that null as the unit's VFX.
	/// </summary>
	private GameObject ApplyStatusVFX(UnitStats targetStats, Transform targetTransform, string vfxName)
	{
		GameObject temp = _battleSystem.GetVFXFromPool(vfxName);
		if(temp == null)
		{
			return null;
		}

		temp.SetActive(true);

		var tempT = temp.transform;
		tempT.parent = targetTransform;

		//Giant units need to be offset slightly so that the effect appears above their head
		if(targetStats.IsGiant && string.Compare(vfxName,STUN_EFFECT_NAME) == 0) //STUNNED EFFECT OFFSET
		{
			// Only the stun effect on a giant unit is lifted by LARGE_UNIT_WORLDSPACE_OFFSET.
			Vector3 pos = Vector3.zero;
			pos.y = LARGE_UNIT_WORLDSPACE_OFFSET;
			tempT.localPosition = pos;
		}
		else
		{
			tempT.localPosition = Vector3.zero;
		}
		return temp;
	}

	/// <summary>
	/// Starts the dissolve on the unit's mesh; a missing DiffuseMaterializeEffect is logged and the
	/// unit is left as is.
	/// </summary>
	private void DissolveUnitEffect(GameObject unit)
	{
		UnitActionsController uac = unit.GetComponent<UnitActionsController>();
		DiffuseMaterializeEffect dme = uac.UnitMesh.GetComponent<DiffuseMaterializeEffect>();
		if(dme == null)
		{
			Debug.LogError("Failed to find DiffuseMaterializeEffect on unit");
		}
		else
		{
			dme.Play(3f, false);
		}
	}

	/// <summary>
	/// Releases the loaded rune icons and destroys the coroutine host, which stops any coroutines
	/// still running on it.
	/// </summary>
	public void Destroy()
	{
		if(_runeIcons != null)
		{
			_runeIcons.ReleaseAll();
			_runeIcons = null;
		}
		if(_coroutineSurrogate != null)
		{
			UnityEngine.Object.Destroy(_coroutineSurrogate.gameObject);
			_coroutineSurrogate = null;
		}
	}

	/// <summary>
	/// Time each rune bonus stays on screen during the intro.
	/// </summary>
	private const float DISPLAY_RUNE_TIME = 1.0f;

    /// <summary>
    /// Runs the pre-battle presentation in order: wait for textures, rune bonuses for both sides,
    /// faction bonuses, event game changers in event modes, then the first action.
    /// </summary>
    private IEnumerator BattleIntroSequence()
	{
		//Waiting until these are available prevents a flicker when they first appear
		if(_icons == null)
		{
			LoadIcons();
		}
		// _icons must exist here; it is set by SetBattleSystem and LoadIcons does not set it.
		while(!_icons.IsComplete())
		{
			yield return null;
			//Just wait until they're done
		}

		//Give the user a chance to breathe after battle begins
		yield return new WaitForSeconds(INTRO_ACTION_DELAY);

		// display player rune bonuses if any
		yield return this.CoroutineSurrogate.StartCoroutine(PlayRuneBonusSequence(_battleSystemData.PlayerRunes.Cast<IRuneDO>(), 1));

		//Display Player 1 Unit Rune Bonus
		yield return this.CoroutineSurrogate.StartCoroutine(PlayRuneBonusSequence(_battleSystemData.PlayerUnitRunes.Cast<IRuneDO>(), 1));

		//Display player2 rune bonus
		yield return this.CoroutineSurrogate.StartCoroutine(PlayRuneBonusSequence(_battleSystemData.OpponentRunes.Cast<IRuneDO>(), 2));

		//Display Player 2 Unit Rune Bonus
		yield return this.CoroutineSurrogate.StartCoroutine(PlayRuneBonusSequence(_battleSystemData.OpponentUnitRunes.Cast<IRuneDO>(), 2));


		//Display Team1 Faction bonus
		if(DisplayTeamFactionBonus(1))
		{
			AudioPoolSystem.Instance.PlayFactionBonusSound();
			//Sleep here for a bit to allow for animation to play.
			yield return new WaitForSeconds(INTRO_ACTION_DELAY);
			_battleSystem.HideBattleMessage();
		}

		if(DisplayTeamFactionBonus(2))
		{
			AudioPoolSystem.Instance.PlayFactionBonusSound();
			//Sleep here for a bit to allow for animation to play.
			yield return new WaitForSeconds(INTRO_ACTION_DELAY);
			_battleSystem.HideBattleMessage();
		}

		// Each applied game changer gets its own message and pause. When none applied, the
		// no-bonus message is shown once.
		if(CurrentBattleMode == BattleMode.PVP_EVENT || CurrentBattleMode == BattleMode.PVE_NEXUS)
		{
			bool gcApplied = false;
			foreach(BattleResultGameChangerDO gameChangerEffect in _battleSystemData.GameChangerEffects)
			{
				//If the GC applied, play the audio effect & display the immediate persistent prebattle message
				if (DisplayGameChangerEffect(gameChangerEffect))
				{
					gcApplied = true;
					DisplayEventPreBattleMessage();
					AudioPoolSystem.Instance.PlayEventBonusSound();
					yield return new WaitForSeconds(INTRO_ACTION_DELAY);
					_battleSystem.HideBattleMessage();
				}
			}

			//Otherwise there wasn't an event bonus, show the message
			if(!gcApplied)
			{
				DisplayNoEventBonusMessage();
				yield return new WaitForSeconds(INTRO_ACTION_DELAY);
				_battleSystem.HideBattleMessage();
			}
		}


		(_battleSystem.view.Elements.CounterLabel as iGUILabel).label.text = _currentRound.ToString();
		// The stage and filter are looked up by name and must exist in the scene by now, because
		// OnUnitCentered and HightlightUnitsForAction use them.
		_battleStageGO = GameObject.Find(BATTLE_STAGE_NAME);
		_filterGO = GameObject.Find(BATTLE_FILTER_NAME);
		//Parent this to the camera
		_filterGO.transform.parent = Camera.main.transform;

		_battleSystem.view.Elements.PlayerGoldLabel.label.text = "0";

        // Starts the action loop. PlayBattleAction treats index 0 as a round start.
        this.PlayBattleAction(0);
	}

	/// <summary>
	/// Shows each rune for DISPLAY_RUNE_TIME with its sound, hiding it before the next. An empty
	/// list finishes without delay.
	/// </summary>
	private IEnumerator PlayRuneBonusSequence(IEnumerable<IRuneDO> runes, int team)
	{
		foreach(IRuneDO rune in runes)
		{
			AudioPoolSystem.Instance.PlayRuneBonusSound();
			DisplayRunes(rune, team);
			yield return new WaitForSeconds(DISPLAY_RUNE_TIME);
			_battleSystem.HideBattleMessage();
		}
	}

	/// <summary>
	/// Builds the rune message from its localized name and formatted value, shows it with its
	/// icons, marks the rune on the team's rune display and plays a green aura on every unit of
	/// that team.
	/// </summary>
	private void DisplayRunes(IRuneDO rune, int teamID)
	{
        string message = LocalizationManager.Instance.Localize(rune.DefinitionId) + " " + rune.BuffValueFormatted;

        var topIcons = new List<Texture2D>();

	    // Missing top icons come back as null handles and are skipped.
	    foreach (ResourceHandle handle in _runeIcons.GetFirst(rune.TopIcons))
        {
            if (handle != null)
            {
                topIcons.Add((Texture2D)handle.Get());
            }
        }

        // An empty icon name means no icon, rather than a lookup.
        ResourceHandle buffHandle = !String.IsNullOrEmpty(rune.BuffTypeIcon) ? _runeIcons.GetFirst(rune.BuffTypeIcon) : null;
        Texture2D buffIcon = buffHandle != null ? (Texture2D)buffHandle.Get() : null;

        ResourceHandle iconHandle = !String.IsNullOrEmpty(rune.Icon) ? _runeIcons.GetFirst(rune.Icon) : null;
        Texture2D icon = iconHandle != null ? (Texture2D)iconHandle.Get() : null;

        _battleSystem.DisplayPrebattleMessage(message, new Color(1f, 1f, 1f), buffIcon, null, topIcons);


		// Team ids other than 1 and 2 show the message and auras but mark no rune.
		switch(teamID)
		{
			case 1:
				_battleSystem.DisplayRune(1, rune.UUID, icon);
				break;
			case 2:
				_battleSystem.DisplayRune(2, rune.UUID, icon);
				break;
		}

		//Get our units
		List<GameObject> units = _battleUnits.GetTeamUnits(teamID);
		foreach(GameObject unit in units)
		{
			unit.GetComponent<UnitVFXController>().PlayColorAura(new Color(0f, 1f, 0f));
		}
	}

	/// <summary>
	/// Returns true when the team has a non-zero group faction bonus; the caller then plays the
	/// sound and waits.
	/// </summary>
	private bool DisplayTeamFactionBonus(int teamID)
	{
		List<GameObject> units = _battleUnits.GetTeamUnits(teamID);
		UnitFactionUtil.Result result = UnitFactionUtil.GetGroupFaction(units);

		if(result.factionBonusPercent == 0)
		{
			return false;
		}

		//Iterate each unit and play their faction bonus message

		foreach(GameObject unit in units)
		{
			UnitStats stats = unit.GetComponent<UnitStats>();

			// Giant units get neither the faction effect nor a message. The function still returns
			// true when all units are giant.
			if(!stats.IsGiant)
			{
				unit.GetComponent<UnitVFXController>().PlayFactionEffect(result.groupFaction);
				string bonusMsg = string.Format(LocalizationManager.Instance.Localize("FACTION_BONUS"), result.factionBonusPercent);
				string icon = BATTLE_ICON_ASSETS[(int)BattleIcons.POWER_ICON];
				// DisplayPrebattleMessage is called once per non-giant unit with the same text.
				_battleSystem.DisplayPrebattleMessage(bonusMsg, Color.white, (Texture2D)_icons.GetFirst(icon).Get(),null,null);
			}

		}

		return true;
	}

	/// <summary>
	/// RUNE effects highlight every listed player and enemy rune id and count as applied even when
	/// the lists are empty. Other effects play a bonus aura on units whose uuid appears in the
	/// matching list and count as applied only if at least one unit matched.
	/// </summary>
	private bool DisplayGameChangerEffect(BattleResultGameChangerDO gameChangerEffect)
	{
		bool playedEffect = false;
		GameChangerEffectType geType = gameChangerEffect.EffectType;
		if(GameChangerEffectType.RUNE == geType)
		{
			foreach(string uuid in gameChangerEffect.PlayerIds)
			{
				_battleSystem.DisplayRuneHighlight(uuid);
			}

			foreach(string uuid in gameChangerEffect.EnemyIds)
			{
				_battleSystem.DisplayRuneHighlight(uuid);
			}
			return true;
		}

		//Otherwise display for units
		List<GameObject> playerUnits = _battleUnits.GetTeamUnits(1);
		List<GameObject> enemyUnits = _battleUnits.GetTeamUnits(2);

		foreach(GameObject unit in playerUnits)
		{
			UnitStats stats = unit.GetComponent<UnitStats>();
			foreach(string uuid in gameChangerEffect.PlayerIds)
			{
				// The inner break stops after the first matching id, so a unit gets at most one
				// aura per effect.
				if(stats.uuid == uuid)
				{
					playedEffect = true;
					unit.GetComponent<UnitVFXController>().PlayBonusAura(CurrentBattleMode);
					break;
				}
			}

		}

		foreach(GameObject unit in enemyUnits)
		{
			UnitStats stats = unit.GetComponent<UnitStats>();
			foreach(string uuid in gameChangerEffect.EnemyIds)
			{
				if(stats.uuid == uuid)
				{
					playedEffect = true;
					unit.GetComponent<UnitVFXController>().PlayBonusAura(CurrentBattleMode);
					break; //Break the inner loop
				}
			}

		}
		return playedEffect;
	}

	/// <summary>
	/// BATTLE_ICON_ASSETS indexes for event bonus icons. Only NO_EVENT_BONUS is read here.
	/// </summary>
	private enum EventGameChangerEffectIcons
	{
		NO_EVENT_BONUS = 30,
		GOLD_BONUS = 31,
		RUNE_BONUS = 32,
		XP_BONUS = 33
	}

	/// <summary>
	/// Shown when no game changer applied in an event battle mode.
	/// </summary>
	private void DisplayNoEventBonusMessage()
	{
		string icon = BATTLE_ICON_ASSETS[(int)EventGameChangerEffectIcons.NO_EVENT_BONUS];
		string bonusMsg = LocalizationManager.Instance.Localize("PVP_EVENT_NO_BONUS");
		_battleSystem.DisplayPrebattleMessage(bonusMsg, Color.white, (Texture2D)_icons.GetFirst(icon).Get(),null,null);
	}

	/// <summary>
	/// Shown without icons for each game changer that applied.
	/// </summary>
	private void DisplayEventPreBattleMessage()
	{
		_battleSystem.DisplayPrebattleMessage(LocalizationManager.Instance.Localize(GENERIC_GAME_CHANGER_BONUS_TEXT),
												Color.white,
												null,
												null,
												null);
	}

	/// <summary>
	/// Halts the replay at once: sets the stop flag, stops every unit's controller, returns its
	/// status VFX, hides it, and blanks the round counter and initiative bar. _replayComplete is
	/// not called here.
	/// </summary>
	public void StopReplay()
	{
		Debug.Log("BattleReplayCore: Stopping replay");
		this._forceStopReplay = true;

		foreach(GameObject unitGO in _battleUnits.UnitCollection.Values)
		{
			// Null entries in the collection are logged and skipped so the remaining units are
			// still stopped.
			if(unitGO == null)
			{
				Log.Error("GameObject 'unitGO' within _battleUnits.UnitCollection.Values is null!");
				continue;
			}
			unitGO.GetComponent<UnitActionsController>().StopImmediate();
			UnitStats st = unitGO.GetComponent<UnitStats>();
			//Cleanup lingering VFX
			this._battleSystem.CleanupVFX(st.StunnedVFX);
			this._battleSystem.CleanupVFX(st.CursePowerVFX);
			this._battleSystem.CleanupVFX(st.CurseHealthVFX);
			this._battleSystem.CleanupVFX(st.PowerVFX);
			this._battleSystem.CleanupVFX(st.InitVFX);

			unitGO.SetActive(false);
		}

		(this._battleSystem.view.Elements.CounterLabel as iGUILabel).label.text = "00";
		//Hide the initiative
		this._battleSystem.view.Elements.InitiativeContainer.enabled = false;
		(this._battleSystem.view.Elements.InitiativeLabel as iGUILabel).label.text = string.Empty;
		this._battleSystem.view.Elements.InitiativeIcon.image = null;
	}
}
