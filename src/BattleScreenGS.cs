/*
 * Runs a battle screen: it starts the view and the battle-tip icon load, waits for the view, the
 * icons and the screen transition, then takes the battle system and the victory/defeat resources
 * from the transition info, fades in and hands the view to the battle system's ReplayBattle. Two
 * Waiter chains order these steps; the load chain finishes in ReadyToShow, which is itself a step
 * of the show chain that finishes in FadeIn. While the battle plays, OnUpdate drives
 * Time.timeScale and copies team health into the bars. When it ends, ReplayFinished plays the
 * result audio, shows the result effect and a tip, and enables Continue, which leads to a
 * level-up, results or main screen state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using iGUI;
using UnityEngine;
using Protos;

// core state for a battle scene
public class BattleScreenGS : GameState
{
    /// <summary>
    /// The values are indices into BATTLE_TIP_ICONS, so this enum and that array must keep the same
    /// order.
    /// </summary>
    private enum BattleTipIcons
    {
        POWER = 0,
        HEALTH = 1,
        INITIATIVE_HOURGLASS = 2,
        DEBUFF_STUN = 3,
        RUNE_EPIC = 4,
    }

    private readonly View<BattleScreenElements> _view = new View<BattleScreenElements>();
    /// <summary>
    /// Its steps are ViewReady, SetupIcons and OnTransitionComplete, each reported through Called;
    /// OnFinished names ReadyToShow.
    /// </summary>
    private readonly Waiter _loadWaiter = new Waiter();
    /// <summary>
    /// Its steps are ReadyToShow and OnShow; OnFinished names FadeIn, so the fade cannot start
    /// before both the load chain and OnShow have reported.
    /// </summary>
    private readonly Waiter _showWaiter = new Waiter();

    private const string VICTORY_MESSAGE_LOC_KEY = "BATTLE_RESULTS_VICTORY_MESSAGE";
    private const string DEFEAT_MESSAGE_LOC_KEY = "BATTLE_RESULTS_DEFEAT_MESSAGE";

    private const string VFX_VICTORY_MESSAGE_CHILD_NAME = "victory_mid_text";
    private const string VFX_DEFEAT_MESSAGE_CHILD_NAME = "defeat_mid_text";

    public const string BATTLE_PROFILE_KEY = "battleprofile";
    public const string BATTLE_MESSAGE_TEXTURES_KEY = "BattleMessageTextures";
    public const string BATTLE_SYSTEM_KEY = "BattleSystem";
    public const string BATTLE_VICTORYDEFEAT_KEY = "VictoryDefeatResources";

    public const string VICTORY_RESOURCE = "vfx.fx_victoryscreen_pre";
    public const string DEFEAT_RESOURCE = "vfx.fx_defeatscreen_pre";
    private ResourceHandle _defeatResource;
    private ResourceHandle _victoryResource;
    private GameObject _currentVictoryDefeatGO;

    /// <summary>
    /// Multiplies the battle system's own scale while fast forward is active: with a scale of 0.5,
    /// OnUpdate sets Time.timeScale to 3.0 * 0.5 = 1.5.
    /// </summary>
    private const float SPEEDUP_TIME_SCALE_FACTOR = 3.0f;
    private float _battleTimeScale = 1.0f;

    public BattleSystem _battleSystem;
    /// <summary>
    /// Set only when ReadyToShow finds a battle system; cleared by ReplayFinished and
    /// DestroyBattleSystem, and it gates the per-frame work in OnUpdate.
    /// </summary>
    private bool _battleSystemLoaded;
    private ResourceHandle _environmentHandle;

    private UnitActionsController[] _unitControllerList;

    /// <summary>
    /// Each entry is the resource name of one tip texture, picked in ReplayFinished by casting a
    /// BattleTipIcons value to an index.
    /// </summary>
    private static readonly string[] BATTLE_TIP_ICONS =
	{
		"tex.Ico_Power",
		"tex.Ico_Health",
		"tex.Ico_BuffInit",
		"tex.Ico_DebuffStun",
		"tex.Rune_Epic"
	};

    private ResourceCollection _battleTipIcons;
    private ResourceCollection _victoryDefeatResources;
    private const float MAINSCREEN_TRANSITION_DELAY = 0.1f;
    /// <summary>
    /// Seconds left before OnUpdate reactivates the world scene and moves to MainScreenGS; zero or
    /// less means no transition is pending.
    /// </summary>
    private float _mainScreenTransitionDelay;
    private ResourceCollection _battleMessagingIcons;

    public override bool CanGoHomeNow
    {
        get { return false; }
    }

    public BattleScreenGS()
    {
        Initialized = false;

        // Registering the steps here arms the chain for the first entry; ReadyToShow registers
        // them again for later entries.
        _loadWaiter
            .Wait(ViewReady)
            .Wait(SetupIcons)
            .Wait(OnTransitionComplete)
            .OnFinished(ReadyToShow);

        _showWaiter
            .Wait(ReadyToShow)
            .Wait(OnShow)
            .OnFinished(FadeIn);
    }

    /// <summary>
    /// Opacity 0 keeps the view invisible until FadeIn runs; only then does it report the ViewReady
    /// step.
    /// </summary>
    private void ViewReady()
    {
        _view.Root.opacity = 0;
        _loadWaiter.Called(ViewReady);
    }

    public override void OnEnter()
    {
        // ViewReady is the startup callback, and SetupScreen starts the icon load at once, so both
        // loads run in parallel.
        _view.Startup("BattleScreenV", ViewReady, false);
        SetupScreen();
    }

    protected void SetupScreen()
    {
        InitialAudioAndUnitSetup();

        SetupIcons();
    }

    protected void InitialAudioAndUnitSetup()
    {
        // start battle music and setup unit list before loading finished 
        AudioPoolSystem.Instance.StartCombatMusic();
        // A snapshot of the scene's unit controllers at this point; OnUpdate uses it.
        // BattleReplayScreenGS calls SetupScreen only after all of its units have finished
        // loading, so those units are included.
        _unitControllerList = (UnitActionsController[])UnityEngine.Object.FindObjectsOfType(typeof(UnitActionsController));
    }

    protected void SetupIcons()
    {
        // On failure only an error is logged; SetupIcons is then never reported, so the load chain
        // does not reach ReadyToShow.
        ResourceCache.Instance.GetResources(new List<string>(BATTLE_TIP_ICONS), IconsLoaded, null,
            (resError, payload) => { Debug.LogError("Could not load battle tip icons! Quit!"); }, null, false);
    }

    private void IconsLoaded(ResourceCollection resCollection, List<object> payload)
    {
        _battleTipIcons = resCollection;
        _loadWaiter.Called(SetupIcons);
    }

    private void ReadyToShow()
    {
        // Re-arms the load chain, so a later entry to this state waits for all three steps again.
        _loadWaiter.Wait(ViewReady).Wait(SetupIcons).Wait(OnTransitionComplete).OnFinished(ReadyToShow);

        //we want to enable the top toggle - for ftue this should only be done once the battle begins
        SetupView();

        // The transition info must carry a ResourceCollection under this key, because the next two
        // lines read from it without a null check.
        _victoryDefeatResources = GetTransitionObject(BATTLE_VICTORYDEFEAT_KEY) as ResourceCollection;
        _victoryResource = _victoryDefeatResources.GetFirst(VICTORY_RESOURCE);
        _defeatResource = _victoryDefeatResources.GetFirst(DEFEAT_RESOURCE);

        //the battlesystem may not be setup prior instantiating the screen - e.g. when using the prebuild modal
        //so we want to check for the correct object and extract it for the right reasons
        _battleSystem = GetTransitionObject(BATTLE_SYSTEM_KEY) as BattleSystem;
        // With no battle system in the transition info, _battleSystemLoaded stays false and
        // OnUpdate skips the time scale and health work.
        if (_battleSystem != null)
        {
            _battleSystemLoaded = true;
            _battleSystem.InitializeTeamHealth();
	}

        // Completes the first step of the show chain; FadeIn still waits for OnShow.
        _showWaiter.Called(ReadyToShow);
    }
    
    public override void OnShow()
    {
        _showWaiter.Called(OnShow);
    }

    public override void OnTransitionComplete()
    {
        _loadWaiter.Called(OnTransitionComplete);
    }

    private void FadeIn()
    {
        // make sure we reshow the waiters
        _view.Elements.CounterLabel.label.text = "0";
        // Re-arms the show chain for the next entry, just as ReadyToShow does for the load chain.
        _showWaiter
            .Wait(ReadyToShow)
            .Wait(OnShow)
            .OnFinished(FadeIn);

        // Fast forward always starts off, so OnUpdate begins at the normal scale multiplied by the
        // battle system's factor.
        _view.Elements.FastForwardButton.Active = false;
        _view.Elements.SkipButton.clickUpCallback = OnSkipBattle;
        _view.Elements.FastForwardButton.enabled = true;

        // With no "battleMode" entry the mode is PVP; when one is present it must be a boxed
        // BattleMode for the cast to work.
        BattleMode battleMode = (BattleMode) (GetTransitionInfo("battleMode") != null ? TransitionInfo["battleMode"] : BattleMode.PVP);

        // Replay mode hides both health bars, the counter and the combat text; every other mode
        // shows them.
        if (battleMode == BattleMode.REPLAY)
        {
            _view.Elements.LeftBarContainer.enabled = false;
            _view.Elements.RightBarContainer.enabled = false;
            _view.Elements.CounterContainer.enabled = false;
            _view.Elements.combatTextContainer.enabled = false;
        }
        else
        {
            _view.Elements.LeftBarContainer.enabled = true;
            _view.Elements.RightBarContainer.enabled = true;
            _view.Elements.CounterContainer.enabled = true;
            _view.Elements.combatTextContainer.enabled = true;
        }

        // FadeInFinished runs once the fade completes and starts the battle.
        Transition.FadeIn(this, _view.FadeIn, FadeInFinished, Fade.Screen);
        // Ends the profile passed in under BATTLE_PROFILE_KEY, so its timing covers loading up to
        // the start of the fade.
        Profile.EndProfile(GetTransitionInfo(BATTLE_PROFILE_KEY));
    }

    void OnSkipBattle(iGUIElement element)
    {
        Debug.Log("OnSkipBattle Entered");
        // Needs a battle system; _battleSystem is only set once ReadyToShow has run.
        _battleSystem.StopBattle();
    }

    public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
    {
        if (elementType == FtueHighlightedElements.BattleScreen_VictoryScreenTap)
        {
            // The FTUE victory tap takes the same path as the Continue button; true is returned
            // for every element type.
            OnContinue();
        }
        return true;
    }

    private void FadeInFinished()
    {
        // From here OnBackPressed stops simply swallowing the back press.
        Initialized = true;
        // Hands over the view, the time-scale setter and ReplayFinished as the end callback, so
        // the battle system controls pacing and reports when the battle is over.
        _battleSystem.ReplayBattle(_view, SetBattleTimeScaleFactor, ReplayFinished);
    }

    public override void OnExit()
    {
        // clear all elements
        _view.Elements.ContinueButtonOnClick = delegate { };

        // Clearing the Continue handler first means a click during the fade-out does nothing;
        // Unload runs once the fade-out ends.
        Transition.FadeOut(this, _view.FadeOut, Unload, Fade.All);
    }

    /// <summary>
    /// Does nothing, view teardown included, when no battle system is held. The victory/defeat
    /// collection is only dropped here, while the tip icons are released.
    /// </summary>
    public void DestroyBattleSystem()
    {
        if (_battleSystem != null)
        {   
            _battleSystem.Destroy();
            _battleSystem = null;
            _battleSystemLoaded = false;

            if (_battleTipIcons != null)
            {
                _battleTipIcons.ReleaseAll();
                _battleTipIcons = null;
            }

            if (_victoryDefeatResources != null)
            {   
                _victoryDefeatResources = null;
            }


            Initialized = false;

            //use the inverse of on enter - this makes sure that prefabs instantiated against the view are removed
            //this also releases scoped assests like the unit bars
            _view.Enabled = false;

            _view.Elements.battleWindow.removeAll();
            _view.Elements.playerRuneContainer.removeAll();
            _view.Elements.opponentRuneContainer.removeAll();
            _view.Shutdown();
        }
    }

    public void SetBattleTimeScaleFactor(float t)
    {
        _battleTimeScale = t;
    }

    /// <summary>
    /// Only replay mode destroys the battle system here; the replay subclass calls this before
    /// releasing its unit handles.
    /// </summary>
    protected virtual void Unload()
    {
        BattleMode battleMode = (BattleMode) (GetTransitionInfo("battleMode") != null ? TransitionInfo["battleMode"] : BattleMode.PVP);
        if (battleMode == BattleMode.REPLAY)
        {
            DestroyBattleSystem();
        }
    }

    public override void OnShutdown()
    {
        _view.Shutdown();
    }

    public override void OnUpdate()
    {
        // The countdown is started by OnContinue in replay mode: 0.1 s runs out over a few frames,
        // and then the world scene is reactivated before the state changes.
        if (_mainScreenTransitionDelay > 0)
        {
            _mainScreenTransitionDelay -= Time.deltaTime;
            if (_mainScreenTransitionDelay <= 0)
            {
                WorldSceneSystem.Instance.SetWorldElementsActive(true);
                WorldSceneSystem.Instance.SetCurrentSceneActive(true);
                Transition.ToState<MainScreenGS>(null);
            }
        }

        if (_battleSystemLoaded)
        {
            if (_view.Elements.FastForwardButton.Active)
            {
                // Time.timeScale is rewritten on every frame while the battle system is loaded, so
                // SetBattleTimeScaleFactor takes effect on the next frame.
                Time.timeScale = SPEEDUP_TIME_SCALE_FACTOR * _battleTimeScale;
            }
            else
            {
                Time.timeScale = 1.0f * _battleTimeScale;
            }

            // Health is recomputed first so the bars show this frame's values.
            _battleSystem.UpdateHealth();

            _view.Elements.LeftHealthBarValue = _battleSystem.TeamHealthValue.PlayerOnePercentageHealth;
            _view.Elements.RightHealthBarValue = _battleSystem.TeamHealthValue.PlayerTwoPercentageHealth;
        }

        // only reorient the unit bases while a camera transition is running
        if (CameraTransitionManager.Instance.GetCurrentTransition() == null)
        {
            return;
        }

        // Each unit captured by InitialAudioAndUnitSetup keeps its base oriented to the Z axis
        // while the camera moves.
        foreach (UnitActionsController c in _unitControllerList)
        {
            c.unitCharacterBase.OrientBaseToZAxis();
        }
    }

    protected virtual void OnContinue()
    {
        CloseWinLossPrefab();

        // re-enable follow camera movement
        FloatingCamera followCam = Camera.main.gameObject.GetComponent<FloatingCamera>();
        if (followCam != null)
        {
            followCam.StartFloating();
        }
        
        // Requires a battle system; units are cleaned up before any of the transitions below.
        _battleSystem.CleanupUnits();

        BattleMode battleMode = (GetTransitionInfo("battleMode") != null ? (BattleMode)TransitionInfo["battleMode"] : BattleMode.PVP);

        // if it's replay, go back to main menu right away after a slight delay so camera can properly transition and clean up
        if (battleMode == BattleMode.REPLAY)
        {
            // OnUpdate counts this down and performs the main screen transition itself.
            _mainScreenTransitionDelay = MAINSCREEN_TRANSITION_DELAY;
        }
        else
        {
            Hashtable transitionInfo = new Hashtable();
            transitionInfo.Add("battleMode", "pvp");
            // The next state gets this screen, so it can reach it after the transition.
            transitionInfo.Add("battleScreen", this);
            // before going back to the main screen, see if the player or the player units need levelling up!
            if (Domain.Leveling.PlayerLevelPre < Domain.Leveling.PlayerLevelPost )
            {
                PopupManager.Instance.Show<PlayerLevelUpScreenGS>(transitionInfo);
            }
            else if (Domain.Leveling.AnyUnitsLevelingUp())
            {
                Transition.ToState<LevelUpScreenGS>(transitionInfo);
            } 
            else 
            {
                Transition.ToState<BattleResultsPopupGS>(transitionInfo);
            }
        }
    }

    /// <summary>
    /// Also works when no result effect was shown, as in replay mode, where _currentVictoryDefeatGO
    /// stays null.
    /// </summary>
    protected void CloseWinLossPrefab()
    {
        // hide tips box, even if it's active
        _view.Elements.DefeatTipContainer.enabled = false;
        if (_currentVictoryDefeatGO != null)
        {
            _currentVictoryDefeatGO.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// BattleReplayScreenGS overrides this to read the replay's result instead of the live battle
    /// result.
    /// </summary>
    protected virtual bool isBattleWon()
    {
        return Domain.BattleResult.Result == Protos.Outcome.WIN;
    }

    private void ReplayFinished()
    {
        // Stops OnUpdate from driving the time scale and health bars, so the reset to 1 below
        // stays in effect.
        _battleSystemLoaded = false;

        Time.timeScale = 1f;

        _view.Elements.FastForwardButton.enabled = false;

        GlobalUi.Instance.Top.AutoUpdateOnDomainChange(true);

        _view.Elements.ContinueButtonEnabled = true;
        // Continue and the back button, through OnBackPressed, both lead to OnContinue from here.
        _view.Elements.ContinueButtonOnClick = OnContinue;

        bool playerWon;

        BattleMode battleMode = (GetTransitionInfo("battleMode") != null ? (BattleMode)TransitionInfo["battleMode"] : BattleMode.PVP);

        AudioPoolSystem audio = AudioPoolSystem.Instance;
        if (battleMode != BattleMode.REPLAY)
        {
            // Uses the overridable check, so a subclass can supply its own result.
            playerWon = isBattleWon();
        }
        else
        {
            playerWon = (Domain.BattleReplay.Result == Protos.Outcome.WIN);
        }
        // The cast gives both branches of the conditional one delegate type.
        Action winLoseAction = playerWon ? audio.PlayCombatVictory : (Action)audio.PlayCombatDefeat;
        winLoseAction();

        GameObject spawnedVFX = SpawnVFXPrefab(playerWon);

        // show where we won/lost from
        ShowVictoryDefeat(spawnedVFX);

        // show tip!
		if (Domain.BattleResult.BattleTips.Count > 0)
		{
            // we can expect that currently is the only tip and first tip that matters!
			string locKey = Domain.BattleResult.BattleTips[0].Key;
			// Only the first tip is shown; with no tips the container stays as CloseWinLossPrefab
			// or the view left it.
			_view.Elements.DefeatTipContainer.enabled = true;
            _view.Elements.DefeatTipLabel.label.text = LocalizationManager.Instance.LocalizeString(locKey);

            string iconName = string.Empty;

            // Keys not listed leave the tip image as it was; the hero power and faction bonus tips
            // share the power icon.
            switch (locKey) {
				case "tip-general-higher-hero-power-deals-more-damage":
					iconName = BATTLE_TIP_ICONS[(int)BattleTipIcons.POWER];
					_view.Elements.DefeatTipImage.image =
						(Texture2D) _battleTipIcons.GetFirst(iconName).Get();
					break;
				case "tip-general-higher-hero-health-absorbs-more-damage":
					iconName = BATTLE_TIP_ICONS[(int)BattleTipIcons.HEALTH];
					_view.Elements.DefeatTipImage.image =
						(Texture2D) _battleTipIcons.GetFirst(iconName).Get();
					break;
				case "tip-general-quick-heroes-go-first":
					iconName = BATTLE_TIP_ICONS[(int)BattleTipIcons.INITIATIVE_HOURGLASS];
					_view.Elements.DefeatTipImage.image =
						(Texture2D) _battleTipIcons.GetFirst(iconName).Get();
					break;
				case "tip-general-stun-causes-opponent-to-lose-turn":
					iconName = BATTLE_TIP_ICONS[(int)BattleTipIcons.DEBUFF_STUN];
					_view.Elements.DefeatTipImage.image =
						(Texture2D) _battleTipIcons.GetFirst(iconName).Get();
					break;
				case "tip-general-faction-team-get-power-bonus":
					iconName = BATTLE_TIP_ICONS[(int)BattleTipIcons.POWER];
					_view.Elements.DefeatTipImage.image =
						(Texture2D) _battleTipIcons.GetFirst(iconName).Get();
					break;
				case "tip-general-runes-give-timed-bonus":
					iconName = BATTLE_TIP_ICONS[(int)BattleTipIcons.RUNE_EPIC];
					_view.Elements.DefeatTipImage.image =
						(Texture2D) _battleTipIcons.GetFirst(iconName).Get();
					break;
            }
        }
    }

    // sets the localized message on the TextMesh inside the VFX prefab
    private GameObject SpawnVFXPrefab(bool didWin)
    {
        // The object comes straight from the loaded handle and is returned in every case, even
        // when the child or its TextMesh is missing and the text is left unchanged.
        GameObject gameObjResource = didWin ? _victoryResource.Get() as GameObject : _defeatResource.Get() as GameObject;
        string childName = didWin ? VFX_VICTORY_MESSAGE_CHILD_NAME : VFX_DEFEAT_MESSAGE_CHILD_NAME;

        Transform gameObjChild = gameObjResource.transform.Find(childName);

        if (gameObjChild == null)
        {
            Debug.LogWarning("Not able to find the child named " + childName + " on " + gameObjResource);
            return gameObjResource;
        }

        TextMesh mesh = gameObjChild.GetComponent<TextMesh>();

        if (mesh == null)
        {
            Debug.LogWarning("Not able to find an instance of TextMesh on " + childName);
            return gameObjResource;
        }

        // localize and set mesh to selected string
        string locKey = didWin ? VICTORY_MESSAGE_LOC_KEY : DEFEAT_MESSAGE_LOC_KEY;
        mesh.text = LocalizationManager.Instance.LocalizeString(locKey);

        return gameObjResource;
        
    }

    /// <summary>
    /// In replay mode no effect is shown and _currentVictoryDefeatGO is not set, but the FTUE event
    /// fires in every mode.
    /// </summary>
    private void ShowVictoryDefeat(GameObject instantiatedObject)
    {
        BattleMode battleMode = (GetTransitionInfo("battleMode") != null ? (BattleMode)TransitionInfo["battleMode"] : BattleMode.PVP);

        if (battleMode != BattleMode.REPLAY)
	    {
            instantiatedObject.SetActive(true);
            _currentVictoryDefeatGO = instantiatedObject;

            // Places the effect 3 units in front of the camera and turns it to face the camera.
            _currentVictoryDefeatGO.transform.position = Camera.main.transform.position + (Camera.main.transform.forward * 3f);
            _currentVictoryDefeatGO.transform.LookAt(Camera.main.transform.position);

            _currentVictoryDefeatGO.SetActive(true);

            ParticleSystem[] particleList = _currentVictoryDefeatGO.gameObject.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in particleList)
            {
                // Clearing before Play restarts each particle system from empty, so an effect used
                // before plays again from the start.
                ps.Clear();
                ps.Play();
            }
	    }

        FTUEManager.getInstance().HandleGameStateEventForFtue(FtueScriptEvents.VictoryOrDefeatEvent);
    }

    /// <summary>
    /// Each load starts with Continue off and both bars full at 100, until OnUpdate or
    /// ReplayFinished changes them.
    /// </summary>
    private void SetupView()
    {
        _view.Elements.ContinueButtonEnabled = false;
        _view.Elements.LeftHealthBarValue = 100;
        _view.Elements.RightHealthBarValue = 100;
    }

    /// <summary>
    /// Always returns true, so the back press is handled here in every case; it acts only after the
    /// fade-in and once Continue is enabled.
    /// </summary>
    public override bool OnBackPressed()
    {
        // if we aren't done yet, lock the 'back' button
        if (!Initialized) { return true; }

        // only allow back to return to main menu when we are done and presenting results.
        if (_view.Elements.ContinueButtonEnabled)
        {
            OnContinue();
        }
        return true;
    }
}
