/*
 * Drives a unit detail panel: it fills labels, icons and headers from a unit definition or a
 * specific unit, manages five gear slots (three gear, one tome, one prestige) and a gear details
 * popup, flips to a lore view, and animates level-ups. Initialize requests the slot and details
 * prefabs, and PrefabsLoaded later fills m_gearSlots and m_gearDetails. Members that loop over
 * every slot or touch m_gearDetails therefore need PrefabsLoaded to have run first.
 * ShowSpecificUnit and PopulateGearSlots share the remembered tome and prestige states, which pick
 * a one-time flourish state when a unit's slot state changes between two displays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using iGUI;
using Protos;
using UnityEngine;

public class UnitDetailsSmartElements : Elements
{
    public const string UNIT_DETAILS_SMART_PREFAB = "ui.UnitDetailsSmart";

    /// <summary>
    /// Each half of the lore flip lasts this long: the panel squashes to zero width, then springs
    /// back, so a full flip takes 1.0 seconds.
    /// </summary>
    private const float LORE_FLIP_ANIMATION_LENGTH = 0.5f;
    /// <summary>
    /// A pulse grows a label for this long, then shrinks it back for the same time after a delay of
    /// this length, so one pulse lasts 1.0 seconds.
    /// </summary>
    private const float PULSE_ANIMATION_LENGTH = 0.5f;
    /// <summary>
    /// Scale factor at the peak of a pulse: a label at scale 1 reaches 1.15 before returning.
    /// </summary>
    private const float PULSE_ANIMATION_SCALE = 1.15f;
    /// <summary>
    /// Each level shown in the level-up animation takes this long, so a gain of 3 levels plays 4
    /// steps and lasts 8 seconds.
    /// </summary>
    private const float LEVEL_ANIMATION_STEP_DURATION = 2.0f;

    /// <summary>
    /// Used as the absolute x and y a stat label moves to in the middle of a pulse, not added to
    /// its current position (see PlayPulseAnimation).
    /// </summary>
    private readonly Vector2 STAT_PULSE_OFFSET_POWER = new Vector2(-0.97f, 1.99f);
    private readonly Vector2 STAT_PULSE_OFFSET_HEALTH = new Vector2(-0.53f, 1.99f);

    /// <summary>
    /// Slot indices follow the container order in PrefabsLoaded: 0 to 2 are gear slots, 3 is the
    /// tome slot and 4 is the prestige gear slot.
    /// </summary>
    public const int MAX_GEAR_SLOTS = 5;
    /// <summary>
    /// The slot at this index holds a TomeSlotSmartElements, and every other index holds a
    /// GearSlotSmartElements.
    /// </summary>
    public const int TOME_GEAR_SLOT = 3;

    [SerializeField] private iGUIContainer StandardContainer;
    [SerializeField] private iGUIContainer ContentContainer;
    [SerializeField] private iGUIImage PromoteIcon;
    [SerializeField] private iGUILabel CritLabel;
    [SerializeField] private iGUIImage CustomHeader;
    [SerializeField] private iGUIImage CommonHeader;
    [SerializeField] private iGUIImage EpicHeader;
    [SerializeField] private iGUIImage LegendaryHeader;
    [SerializeField] private iGUIImage RareHeader;
    [SerializeField] private iGUIImage UncommonHeader;
    [SerializeField] private iGUIImage MythicHeader;
    [SerializeField] private iGUIImage InitiativeIconFast;
    [SerializeField] private iGUIImage InitiativeIconNormal;
    [SerializeField] private iGUIImage InitiativeIconSlow;
    [SerializeField] private iGUILabel UnitTitleLabel;
    [SerializeField] private iGUILabel UnitRarityLabel;
    [SerializeField] private iGUILabel PromoteTitleLabel;
    [SerializeField] private iGUILabel CurrentLevel;
    [SerializeField] private iGUILabel MaxLevel;
    [SerializeField] private iGUIImage XPBar;
    [SerializeField] private iGUIImage XPBarBackground;
    [SerializeField] private iGUIImage XPBarNew;
    [SerializeField] private iGUILabel HPLabel;
    [SerializeField] private iGUILabel PowerLabel;
    [SerializeField] private iGUIContainer DescriptionContainer;
    [SerializeField] private iGUILabel AbilityDesc;
    [SerializeField] private iGUILabel GroupDesc;
    [SerializeField] private iGUILabel InitiativeLabel;
    [SerializeField] private iGUIImage FactionImage;
    [SerializeField] private iGUILabel MaxedXPLabel;

    [SerializeField] private iGUIButton UnitDetails_LoreButton;
    [SerializeField] private iGUIContainer UnitDetails_LoreContainer;
    [SerializeField] private iGUILabel UnitDetails_LoreLabel;
    [SerializeField] private iGUIImage UnitDetails_InfoImage;
    [SerializeField] private iGUILabel MaxStatsLabel;

    /// <summary>
    /// The five slot containers below are mapped to slot indices 0 to 4 in PrefabsLoaded, in the
    /// order gear 1, gear 2, gear 3, tome, prestige.
    /// </summary>
    [SerializeField] private iGUIContainer GearSlotsContainer;
    [SerializeField] private iGUIContainer GearSlotContainer1;
    [SerializeField] private iGUIContainer GearSlotContainer2;
    [SerializeField] private iGUIContainer GearSlotContainer3;
    [SerializeField] private iGUIContainer TomeSlotContainer;
    [SerializeField] private iGUIContainer PrestigeGearSlotContainer1;
    /// <summary>
    /// Handed to the tome slot in PrefabsLoaded, then disabled until the tome slot enables it.
    /// </summary>
    [SerializeField] private iGUIContainer SparkleContainer;
    [SerializeField] private iGUIImage TomeSlotConnector;

    [SerializeField] private iGUIImage UnitDetails_FactionIcon;
    [SerializeField] private iGUILabel UnitDetails_FactionLabel;

    [SerializeField]
    private iGUIContainer GearDetailsContainer;

    [SerializeField]
    private iGUIButton GearDetails_CloseButton;
    
    /// <summary>
    /// Only read inside PopulateUnitDefinitionFields, so set it before a Show call for it to affect
    /// the lore button.
    /// </summary>
    public bool EnableLoreFlipAnimation
    {
        get { return _enableLoreFlipAnimation; }
        set { _enableLoreFlipAnimation = value; }
    }

    /// <summary>
    /// Invoked at the end of OnGearSlotClicked, after this panel has handled highlighting and the
    /// details popup. It is not passed to the slots, whose own click handler is always
    /// OnGearSlotClicked.
    /// </summary>
    public AnimatedGearSlotElements.SlotEvent OnSlotClicked
    {
        get { return m_onSlotClicked; }
        set { m_onSlotClicked = value; }
    }

    public AnimatedGearSlotElements.SlotEvent OnSlotMouseOver
    {
        get { return m_onSlotMouseOver; }
        set
        {
            m_onSlotMouseOver = value;
            // Every slot is dereferenced without a null check, so assign this only after
            // PrefabsLoaded has filled the array. PrefabsLoaded does not apply this handler to the
            // slots it creates.
            for (int i = 0; i < MAX_GEAR_SLOTS; i++)
            {
                m_gearSlots[i].OnSlotMouseOver = m_onSlotMouseOver;
            }
        }
    }

    public AnimatedGearSlotElements.SlotEvent OnSlotMouseOut
    {
        get { return m_onSlotMouseOut; }
        set
        {
            m_onSlotMouseOut = value;
            // Has the same precondition as OnSlotMouseOver: every slot must already exist.
            for (int i = 0; i < MAX_GEAR_SLOTS; i++)
            {
                m_gearSlots[i].OnSlotMouseOut = m_onSlotMouseOut;
            }
        }
    }

    public TomeSlotSmartElements.State TomeSlotState
    {
        get
        {
            // Returns UNSET when index 3 does not hold a tome slot, which includes the time before
            // PrefabsLoaded runs.
            TomeSlotSmartElements tomeSlotSmart = m_gearSlots[TOME_GEAR_SLOT] as TomeSlotSmartElements;
            if (tomeSlotSmart == null)
            {
                return TomeSlotSmartElements.State.TOME_STATE_UNSET;
            }

            return tomeSlotSmart.TomeState;
        }
    }

    public GearSlotSmartElements.State PrestigeSlotState
    {
        get
        {
            // Returns the state of the first gear slot flagged as the prestige slot. If no slot is
            // flagged, the result is LOCKED, not UNSET.
            for (int i = 0; i < MAX_GEAR_SLOTS; ++i)
            {
                if (m_gearSlots[i] == null)
                {
                    continue;
                }

                GearSlotSmartElements gearSlot = m_gearSlots[i] as GearSlotSmartElements;
                if (!gearSlot)
                {
                    continue;
                }

                if (!gearSlot.PrestigeSlot)
                {
                    continue;
                }

                return gearSlot.PrestigeState;
            }

            return GearSlotSmartElements.State.PRESTIGE_STATE_LOCKED;
        }
    }
    public bool ReadOnlySlots
    {
        get
        {
            return m_readOnlySlots;
        }
        set
        {
            // The value is stored as well as pushed to the existing slots (null ones are skipped),
            // so PrefabsLoaded applies it to slots created later and it may be set before loading
            // finishes.
            m_readOnlySlots = value;
            for (int i = 0; i < MAX_GEAR_SLOTS; i++)
            {
                if (m_gearSlots[i] == null)
                {
                    continue;
                }
                m_gearSlots[i].ReadOnly = value;
            }
        }
    }

    public bool GearDetailsVisible
    {
        // False from Initialize onward until ShowGearDetails enables the container.
        get { return GearDetailsContainer.enabled; }
    }

    [Inject]
    private LocalizationManager _lm;

    /// <summary>
    /// Entries stay null until PrefabsLoaded fills every index.
    /// </summary>
    private AnimatedGearSlotElements[] m_gearSlots = new AnimatedGearSlotElements[MAX_GEAR_SLOTS];
    /// <summary>
    /// Every texture loaded into this panel adds its handle here. They are all released together in
    /// Shutdown.
    /// </summary>
    private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
    /// <summary>
    /// Cleared by StopAnimatedUnitLevelUp. The coroutine checks it only at the start of each step,
    /// so a stop takes effect at the next step boundary.
    /// </summary>
    private bool _levelUpAnimationInProgress;
    /// <summary>
    /// Blocks a second lore toggle while the 1.0 second flip is running.
    /// </summary>
    private bool _flipInProgress;
    private bool _enableLoreFlipAnimation;
    private ResourceCollection m_staticPrefabs;
    private GearDetailsSmartElements m_gearDetails;
    /// <summary>
    /// Compared in ShowSpecificUnit to detect a switch to a different unit.
    /// </summary>
    private string m_currentUnitUuid;
    /// <summary>
    /// Remembered between displays so PopulateGearSlots can detect a change. It is reset to UNSET
    /// on a unit switch, and since UNSET never matches the LOCKED or UNLOCKED checks, switching
    /// units plays no flourish.
    /// </summary>
    private TomeSlotSmartElements.State m_previousTomeState = TomeSlotSmartElements.State.TOME_STATE_UNSET;
    private GearSlotSmartElements.State m_previousPrestigeState = GearSlotSmartElements.State.PRESTIGE_STATE_UNSET;
    /// <summary>
    /// The slot last clicked. It is set to -1 whenever a unit is shown, so the next click on any
    /// slot counts as a new slot and opens the details.
    /// </summary>
    private int m_currentGearSlotIndex = 0;
    /// <summary>
    /// The frame of the most recent CloseGearDetails call, read by IsTapOnGearDetails.
    /// </summary>
    private int m_gearDetailsClosedFrame = 0;
    private AnimatedGearSlotElements.SlotEvent m_onSlotClicked;
    private AnimatedGearSlotElements.SlotEvent m_onSlotMouseOver;
    private AnimatedGearSlotElements.SlotEvent m_onSlotMouseOut;
    private bool m_readOnlySlots = false;

    private void Awake()
    {
        this.Inject();
    }

    /// <summary>
    /// The callback is invoked right after the prefab request is made, without waiting for
    /// PrefabsLoaded, so slots and gear details may not exist yet when it runs.
    /// </summary>
    public override void Initialize(Action initializedCallback)
    {
        // Max Level related labels
        if (MaxStatsLabel != null)
        {
            MaxStatsLabel.label.text = _lm.Localize("UNIT_DETAIL_MAX_STAT");
        }

        if (MaxedXPLabel != null)
        {
            MaxedXPLabel.label.text = _lm.Localize("CONSUME_PROGRESS_BAR_MAXED");
            MaxedXPLabel.enabled = false;
        }

        UnitDetails_LoreButton.clickUpCallback = OnLoreToggle;
        // Keeps the details popup hidden until a slot with gear is clicked.
        GearDetailsContainer.enabled = false;

        List<string> prefabsToLoad = new List<string>()
        {
            GearSlotSmartElements.GEAR_SLOT_SMART_PREFAB,
            TomeSlotSmartElements.TOME_SLOT_SMART_PREFAB,
            GearDetailsSmartElements.GEAR_DETAILS_SMART_PREFAB
        };

        // PrefabsLoaded receives the loaded collection and builds the slots and the details view.
        ResourceCache.Instance.GetResources(prefabsToLoad, PrefabsLoaded);

        initializedCallback();
    }

    /// <summary>
    /// Releases every texture handle, destroys the gear details object and stops any level-up
    /// animation. m_gearDetails is dereferenced, so this requires PrefabsLoaded to have run.
    /// </summary>
    public override void Shutdown()
    {
        foreach (var handle in _textureHandles)
        {
            handle.Release();
        }

        m_gearDetails.Shutdown();
        UnityEngine.Object.Destroy(m_gearDetails.gameObject);
        m_gearDetails = null;

        StopAnimatedUnitLevelUp();
    }

    /// <summary>
    /// Chains two scale tweens on the panel. The first squashes the x scale from 1 to 0 linearly
    /// over 0.5 seconds. The second waits 0.5 seconds, then springs back to 1. The lore container
    /// is toggled at the 0.5 second mark, while the panel has zero width, and the guard flag clears
    /// at 1.0 seconds.
    /// </summary>
    private void OnLoreToggle(iGUIElement element)
    {
        // Start flip animation
        if (_flipInProgress)
        {
            return;
        }

        _flipInProgress = true;
        // Kills any leftover tween so the two new tweens start from a known scale.
        iTweeniGUI.Stop(StandardContainer.gameObject);

        StandardContainer.scaleTo(
            Vector2.one, new Vector2(0f, 1f),
            LORE_FLIP_ANIMATION_LENGTH,
            iTweeniGUI.EaseType.linear);
        StandardContainer.scaleTo(
            new Vector2(0f, 1f), Vector2.one,
            LORE_FLIP_ANIMATION_LENGTH,
            LORE_FLIP_ANIMATION_LENGTH,
            iTweeniGUI.EaseType.spring);

        Injector.Instance.Get<CoroutineCreator>().DelayAction(() =>
        {
                // Toggling rather than setting lets the same button flip to lore and back.
                UnitDetails_LoreContainer.setEnabled(!UnitDetails_LoreContainer.enabled);
            }, LORE_FLIP_ANIMATION_LENGTH);

        Injector.Instance.Get<CoroutineCreator>().DelayAction(() =>
        {
                _flipInProgress = false;
            }, LORE_FLIP_ANIMATION_LENGTH * 2);
    }

    /// <summary>
    /// Shows level-1 base stats with a fixed 1% crit and no XP bars. PopulateGearSlots is not
    /// called, so the slots stay empty as PopulateUnitDefinitionFields leaves them.
    /// </summary>
    public void ShowBaseUnit(UnitDefinitionDO unitDefinition)
    {
        CurrentLevel.label.text = "1";
        CritLabel.label.text = "1%";
        MaxStatsLabel.setEnabled(false);
        XPBar.setEnabled(false);
        XPBarNew.setEnabled(false);
        PowerLabel.label.text = unitDefinition.BasePower.ToString();
        HPLabel.label.text = unitDefinition.BaseHealth.ToString();
        PopulateUnitDefinitionFields(unitDefinition);
        ShowGearSlots(true);
        ShowContents();
    }

    public void ShowMaxUnit(UnitDefinitionDO unitDefinition, bool showGearSlots)
    {
        CurrentLevel.label.text = unitDefinition.MaxLevel.ToString();
        // The crit chance comes from the progression table at the definition's own promotion
        // level.
        CritLabel.label.text = string.Format("{0}%", unitDefinition.ConsumeProgressionTable.CalculateMaxCritChanceAtPromotionLevel(unitDefinition.PromotionLevel));
        MaxStatsLabel.setEnabled(true);
        // A width of 1 in this normalized rect is a full bar, matching the fraction from
        // ComputeXPBarWidth.
        XPBar.setPositionAndSize(new Rect(0, 0, 1, 1));
        XPBar.setEnabled(true);
        XPBarNew.setEnabled(false);
        MaxedXPLabel.setEnabled(false);
        // Shows max-level stats plus the maximum fortify bonus, e.g. 500 power with a bonus of 50
        // is shown as 550.
        PowerLabel.label.text = (unitDefinition.PowerAtMaxLevel + unitDefinition.MaxFortifyPowerBonus).ToString();
        HPLabel.label.text = (unitDefinition.HealthAtMaxLevel + unitDefinition.MaxFortifyHealthBonus).ToString();
        m_currentGearSlotIndex = -1;
        PopulateUnitDefinitionFields(unitDefinition);
        ShowGearSlots(showGearSlots);
        ShowContents();
    }

    public void ShowSpecificUnit(UnitDO unit, bool isPVEOpponent = false)
    {
        CurrentLevel.label.text = unit.Level.ToString();
        CritLabel.label.text = string.Format("{0}%", unit.CritChance);
        PowerLabel.label.text = unit.Power.ToString();
        HPLabel.label.text = unit.Health.ToString();
        MaxStatsLabel.setEnabled(false);
        XPBar.setEnabled(true);
        XPBarNew.setEnabled(false);
        // A PvE opponent always gets a full bar and never shows the maxed label.
        XPBar.setPositionAndSize(new Rect(0, 0, isPVEOpponent ? 1 : ComputeXPBarWidth(unit), 1));
        MaxedXPLabel.enabled = !isPVEOpponent && unit.IsMaxLevel();

        // Resetting both remembered states on a different unit stops a flourish from playing
        // because the previous unit's state differed.
        if (m_currentUnitUuid != unit.UUID)
        {
            m_previousTomeState = TomeSlotSmartElements.State.TOME_STATE_UNSET;
            m_previousPrestigeState = GearSlotSmartElements.State.PRESTIGE_STATE_UNSET;
        }

        m_currentUnitUuid = unit.UUID;
        // PopulateUnitDefinitionFields must run before PopulateGearSlots, because it clears every
        // slot's gear id and closes the details; reversed, the gear just filled in would be wiped.
        m_currentGearSlotIndex = -1;
        ShowGearSlots(true);
        PopulateUnitDefinitionFields(unit.UnitDef, isPVEOpponent);
        PopulateGearSlots(unit);
        ShowContents();
    }

    /// <summary>
    /// Shows the old unit's stats with the new unit's definition fields (name, promotion, max
    /// level). It then fills the gear again from the old unit, because PopulateUnitDefinitionFields
    /// cleared the slots. Power and health are interpolated linearly per level.
    /// </summary>
    public void ShowAnimatedUnitLevelUp(UnitDO newUnit, UnitDO oldUnit)
    {
        ShowSpecificUnit(oldUnit);
        PopulateUnitDefinitionFields(newUnit.UnitDef);
        PopulateGearSlots(oldUnit);

        List<XpAnimationStep> levelUpAnimationSteps = new List<XpAnimationStep>();
        float powerDifference = newUnit.Power - oldUnit.Power;
        float healthDifference = newUnit.Health - oldUnit.Health;
        int levelDifference = newUnit.Level - oldUnit.Level;

        // Adds one step per level from old to new inclusive. Example: level 5 with power 100
        // rising to level 8 with power 160 gives a difference of 3 and steps at levels 5, 6, 7, 8
        // with power 100, 120, 140, 160. A difference of 0 gives one step; a lower new level gives
        // none.
        for (var i = 0; i <= levelDifference; i++)
        {
            levelUpAnimationSteps.Add(new XpAnimationStep
            {
                Level = oldUnit.Level + i,
                Power = i > 0 ? oldUnit.Power + Mathf.RoundToInt((i / (float)levelDifference) * powerDifference) : oldUnit.Power,
                Health = i > 0 ? oldUnit.Health + Mathf.RoundToInt((i / (float)levelDifference) * healthDifference) : oldUnit.Health,
            });
        }

        // More than one step means at least one level was gained, so the stepwise coroutine is
        // started through the CoroutineCreator. With no level gained, the else branch only tweens
        // the new XP bar.
        if (levelUpAnimationSteps.Count > 1)
        {
            _levelUpAnimationInProgress = true;
            Injector.Instance.Get<CoroutineCreator>().StartCoroutine(LevelUpAnimation(levelUpAnimationSteps, newUnit, oldUnit));
        }
        else
        {
            XPBarNew.setEnabled(true);
            // Slides the overlay bar from the old fraction to the new one over 2 seconds, on top
            // of the old bar, which stays visible.
            XPBarNew.moveTo(
                new Rect(0, 0, ComputeXPBarWidth(oldUnit), 1),
                new Rect(0, 0, ComputeXPBarWidth(newUnit), 1),
                LEVEL_ANIMATION_STEP_DURATION);
        }

        // The crit label pulses only when the crit chance rose.
        if (newUnit.CritChance > oldUnit.CritChance)
        {
            SetChanceToCritLevel(newUnit.CritChance, true);
        }

        ShowContents();
    }

    /// <summary>
    /// Shows one level per step. The first step keeps the old bar visible and grows the new bar
    /// from the old fraction. Later steps hide the old bar and grow from 0. The last step stops at
    /// the new fraction, and all others fill to 1.
    /// </summary>
    private IEnumerator LevelUpAnimation(List<XpAnimationStep> levelUpAnimationSteps, UnitDO newUnit, UnitDO oldUnit)
    {
        foreach (var levelUpAnimationStep in levelUpAnimationSteps)
        {
            // A stop requested during a step lets that step's wait finish, then no further steps
            // are applied.
            if (!_levelUpAnimationInProgress)
            {
                // stop animation
                break;
            }

            XpAnimationStep step = levelUpAnimationStep;
            bool firstStep = step.Level == oldUnit.Level;
            bool lastStep = step.Level == newUnit.Level;
            CurrentLevel.label.text = step.Level.ToString();
            HPLabel.label.text = step.Health.ToString();
            PowerLabel.label.text = step.Power.ToString();
            XPBar.setEnabled(firstStep);
            XPBarNew.setEnabled(true);
            // Later steps hold the bar for 0.5 seconds before it fills, so the level pulse plays
            // before the bar moves.
            float pulseDelayOffset = firstStep ? 0 : 0.5f;
            Rect fromRect = firstStep ?
                new Rect(0, 0, ComputeXPBarWidth(oldUnit), 1) :
                new Rect(0, 0, 0, 1);
            Rect toRect = lastStep ?
                new Rect(0, 0, ComputeXPBarWidth(newUnit), 1) :
                new Rect(0, 0, 1, 1);
            // A tween from the rect to itself holds the bar still for the delay. The second tween
            // then fills over the rest of the 2 seconds, e.g. a middle step holds for 0.5 seconds,
            // then fills from 0 to 1 over 1.5 seconds.
            XPBarNew.moveTo(fromRect, fromRect, pulseDelayOffset);
            XPBarNew.moveTo(fromRect, toRect, pulseDelayOffset, (LEVEL_ANIMATION_STEP_DURATION - pulseDelayOffset), iTweeniGUI.EaseType.linear);
            
            // The first step shows the starting values, so it does not pulse.
            if (!firstStep)
            {
                PlayPulseAnimation(CurrentLevel, Vector2.zero);
                PlayPulseAnimation(HPLabel, STAT_PULSE_OFFSET_HEALTH);
                PlayPulseAnimation(PowerLabel, STAT_PULSE_OFFSET_POWER);
            }

            yield return new WaitForSeconds(LEVEL_ANIMATION_STEP_DURATION);
        }
    }

    /// <summary>
    /// Clears the animation flag, stops the tweens on the animated labels and the overlay bar, and
    /// resets label scales to 1, since a pulse stopped partway would leave a label enlarged.
    /// </summary>
    public void StopAnimatedUnitLevelUp()
    {
        _levelUpAnimationInProgress = false;
        iTweeniGUI.Stop(CurrentLevel.gameObject);
        iTweeniGUI.Stop(HPLabel.gameObject);
        iTweeniGUI.Stop(PowerLabel.gameObject);
        iTweeniGUI.Stop(XPBarNew.gameObject);
        iTweeniGUI.Stop(CritLabel.gameObject);
        CurrentLevel.scale = Vector2.one;
        HPLabel.scale = Vector2.one;
        PowerLabel.scale = Vector2.one;
        CritLabel.scale = Vector2.one;
    }

    /// <summary>
    /// Returns the fraction of the current level's XP range already earned, clamped to 0..1. A
    /// max-level unit or an empty range returns 1, which also keeps the division below away from
    /// zero. Example: XpStart 100, XpEnd 300 and Xp 250 give 150 / 200 = 0.75.
    /// </summary>
    private float ComputeXPBarWidth(UnitDO unit)
    {
        if (unit.IsMaxLevel())
        {
            return 1.0f;
        }

        if (unit.XpEnd == unit.XpStart)
        {
            return 1.0f;
        }

        return Mathf.Min(1.0f, Mathf.Max(0.0f, ((float)(unit.Xp - unit.XpStart)) / (unit.XpEnd - unit.XpStart)));
    }

    /// <summary>
    /// Overwrites the title set by PopulateUnitDefinitionFields, so call it after the Show call.
    /// </summary>
    public void SetUnitName(string unitName)
    {
        UnitTitleLabel.label.text = _lm.Localize(unitName);
    }

    /// <summary>
    /// A slot index of -1, or any index outside 0..4, clears every highlight. Every slot must
    /// already exist.
    /// </summary>
    public void HighlightGearSlot(int slotIndex)
    {
        for (int i = 0; i < MAX_GEAR_SLOTS; ++i)
        {
            m_gearSlots[i].Highlighted = (i == slotIndex);
        }
    }

    public void ShowGearSlots(bool show)
    {
        GearSlotsContainer.enabled = show;
    }

    /// <summary>
    /// Out-of-range indices and the tome slot, which is not a gear slot, return false.
    /// </summary>
    public bool IsPrestigeGearSlot(int slotIndex)
    {
        if (slotIndex >= MAX_GEAR_SLOTS || slotIndex < 0)
        {
            return false;
        }

        GearSlotSmartElements gearSlot = m_gearSlots[slotIndex] as GearSlotSmartElements;
        if (!gearSlot)
        {
            return false;
        }

        return gearSlot.PrestigeSlot;
    }

    /// <summary>
    /// Inside the range, this returns the slot's GearId, which is null after
    /// PopulateUnitDefinitionFields clears it.
    /// </summary>
    public string GetGearId(int slotIndex)
    {
        if (slotIndex >= MAX_GEAR_SLOTS || slotIndex < 0)
        {
            return null;
        }
        return m_gearSlots[slotIndex].GearId;
    }

    public bool UnitHasGearInSlot(int slotIndex)
    {
        var gearId = GetGearId(slotIndex);
        // Treats a null and an empty gear id the same: both mean no gear.
        return gearId != null && gearId.Length > 0;
    }
    
    /// <summary>
    /// A slot without gear closes the popup instead of opening it. Otherwise the gear definition is
    /// looked up by id, shown in the details view, and the container is enabled.
    /// </summary>
    public void ShowGearDetails(int slotIndex)
    {
        string gearID = GetGearId(slotIndex);
        if (gearID == null || gearID.Length == 0)
        {
            CloseGearDetails();
            return;
        }

        GearDefinitionDO gearDef = _domain.GearDefinitions.GetGearDefinition(gearID);
        m_gearDetails.ShowGear(gearDef);

        GearDetailsContainer.enabled = true;
    }

    public void CloseGearDetails()
    {        
        GearDetailsContainer.enabled = false;
        // Every close records its frame, including the close at the end of
        // PopulateUnitDefinitionFields, so IsTapOnGearDetails can still recognise a close-button
        // tap after the popup is hidden.
        m_gearDetailsClosedFrame = Time.frameCount;

        // OnGearSlotClicked does not highlight read-only slots itself, so in read-only mode any
        // highlight is cleared here.
        if (ReadOnlySlots)
        {
            // unselect from gear slot
            HighlightGearSlot(-1);
        }
    }

    /// <summary>
    /// Returns true if the position lies within any slot's bounds. Every slot must already exist.
    /// </summary>
    public bool IsTapOnGearSlots(Vector2 mousePos)
    {
        foreach (AnimatedGearSlotElements slot in m_gearSlots)
        {
            if (slot.IsTapInBounds(mousePos))
            {
                return true;
            }
        }

        return false;
    }

    public bool IsTapOnGearDetails(Vector2 mousePos)
    {
        // Return true if the close button was just clicked. We don't want to rely on GearDetailsContainer.enabled, as we
        // could receive a tap after the details have already been closed due to a tap on the close button.
        return Math.Abs(Time.frameCount - m_gearDetailsClosedFrame) <= 3 && GearDetails_CloseButton.rect.Contains(mousePos);
    }

    /// <summary>
    /// Fills every field that depends only on the definition. It also resets the gear slots
    /// (enabled, not highlighted, no gear id, not prestige) and closes the details, so callers
    /// showing a specific unit must call PopulateGearSlots afterwards.
    /// </summary>
    private void PopulateUnitDefinitionFields(UnitDefinitionDO unitDefinition, bool isPVEOpponent = false)
    {
        UnitTitleLabel.label.text = _lm.Localize(unitDefinition.DefaultName);
        // PvE opponents show only the level, without the "/max" suffix.
        MaxLevel.label.text = isPVEOpponent ? string.Empty : "/" + unitDefinition.MaxLevel;
        // The promotion level is cast to PromoteIconEnum to build the texture name for the
        // promotion icon.
        string texturePath = ResourceCacheUtil.FormatEnumAsTextureString((PromoteIconEnum)unitDefinition.PromotionLevel);
        ResourceCacheUtil.LoadTextureIntoIGUIImage(texturePath, PromoteIcon, _textureHandles);
        PromoteTitleLabel.label.text = string.Format(
            _lm.Localize("UNIT_DETAIL_PROMOTE_LABEL_FORMAT"),
            ConvertToPromotionTierToNumeral(unitDefinition.PromotionLevel),
            ConvertToPromotionTierToNumeral(unitDefinition.MaxPromotionLevel));
        // Also writes the faction list into the faction label as a side effect.
        GroupDesc.label.text = BuildFactionAndGroupString(unitDefinition);
        AbilityDesc.label.text = _lm.Localize(unitDefinition.AbilityDescriptionKey);

        // Concatenate rune description if there is one
        if (!string.IsNullOrEmpty(unitDefinition.EquippedRuneDescriptionKey))
        {
            // Each extra description is joined to the ability text with two spaces.
            AbilityDesc.label.text += "  " + _lm.Localize(unitDefinition.EquippedRuneDescriptionKey);
        }

        // Concatenate target weight description if there is one
        if (!string.IsNullOrEmpty(unitDefinition.TargetWeightDescriptionKey))
        {
            AbilityDesc.label.text += "  " + _lm.Localize(unitDefinition.TargetWeightDescriptionKey);
        }

        //Some Galleried units do not always get initial CalculateBounds() done when ResizeRectToTextHeight() is called.
        //manually refresh the rect after SetText has been called to avoid using the wrong height for label
        DescriptionContainer.refreshRect();
        
        InitiativeLabel.label.text = _lm.Localize("UNIT_DETAIL_INITIATIVE_" + unitDefinition.Initiative);
        InitiativeIconFast.setEnabled(unitDefinition.Initiative == Initiative.FAST);
        InitiativeIconNormal.setEnabled(unitDefinition.Initiative == Initiative.MEDIUM);
        InitiativeIconSlow.setEnabled(unitDefinition.Initiative == Initiative.SLOW);
        // Cleared before the branch below either loads a new icon or hides the image.
        FactionImage.image = null;

        string factionIconAsset = UnitFactionUtil.GetUnitFactionIconAsset(unitDefinition);
        if (factionIconAsset != string.Empty)
        {
            FactionImage.setEnabled(true);
            ResourceCacheUtil.LoadTextureIntoIGUIImage(factionIconAsset, FactionImage, _textureHandles);
            UnitDetails_FactionIcon.setEnabled(true);
            ResourceCacheUtil.LoadTextureIntoIGUIImage(factionIconAsset, UnitDetails_FactionIcon, _textureHandles);
        }
        else
        {
            FactionImage.setEnabled(false);
            UnitDetails_FactionIcon.setEnabled(false);
        }

        // The same integer is cast to two enums: one picks the header and color, and the other's
        // name is used as the localization key.
        var rarity = (RarityEnum)unitDefinition.Rarity;
        var localizedRarity = (RarityLocalizedNameEnum)unitDefinition.Rarity;
        UnitRarityLabel.label.text = _lm.Localize(localizedRarity.ToString());
        UnitRarityLabel.setColor(RarityUtils.GetColor(rarity));

        // All headers are hidden first. A custom header is shown only from its load callback, and
        // a failed load falls back to the rarity header, so no header shows while the custom one
        // loads.
        CustomHeader.enabled = false;
        SetHeaderByRarity(RarityEnum.Undefined);

        if (!string.IsNullOrEmpty(unitDefinition.StatCardHeader))
        {
            ResourceCacheUtil.LoadTextureIntoIGUIImage(
                unitDefinition.StatCardHeader,
                CustomHeader,
                _textureHandles,
                () =>
                {
                    CustomHeader.enabled = true;
                },
                (error) =>
                {
                    SetHeaderByRarity(rarity);
                });
        }
        else
        {
            SetHeaderByRarity(rarity);
        }

        bool lore = !string.IsNullOrEmpty(unitDefinition.LoreKey);
        // The lore button, info image and label appear only when the unit has lore and the flip is
        // enabled. The text is filled even when hidden, and the lore side starts closed for every
        // unit.
        bool showLoreFlip = lore && this._enableLoreFlipAnimation;
        UnitDetails_LoreButton.setEnabled(showLoreFlip);
        UnitDetails_InfoImage.setEnabled(showLoreFlip);
        UnitDetails_LoreContainer.setEnabled(false);
        UnitDetails_LoreLabel.setEnabled(showLoreFlip);
        UnitDetails_LoreLabel.label.text = lore ? _lm.Localize(unitDefinition.LoreKey) : string.Empty;

        // Setup the tooltips on the elements
        string hoverHeroTierText = string.Format(LocalizationManager.Instance.Localize("HOVER_HERO_TIER_1"), ConvertToPromotionTierToNumeral(unitDefinition.PromotionLevel));
        // These tooltip strings are also what IsCurrentTooltipBelongsToUnitSmart compares
        // GUI.tooltip against.
        UnitTitleLabel.label.tooltip = hoverHeroTierText;
        hoverHeroTierText = string.Format(LocalizationManager.Instance.Localize("HOVER_TIER_INDICATOR_1"), ConvertToPromotionTierToNumeral(unitDefinition.PromotionLevel));
        PromoteTitleLabel.label.tooltip = hoverHeroTierText;
        XPBarBackground.label.tooltip = LocalizationManager.Instance.Localize("HOVER_CURRENT_XP_1");
        XPBar.label.tooltip = LocalizationManager.Instance.Localize("HOVER_CURRENT_XP_1");

        // Show gear slots if they exist for this unit
        GearSlotContainer1.enabled = unitDefinition.NumGearSlots >= 1;
        // Containers 1 to 3 follow the slot count. The tome container shows for units with an
        // evolution upgrade id or for legendary units with any slots, and the prestige container
        // needs at least 4 slots.
        GearSlotContainer2.enabled = unitDefinition.NumGearSlots >= 2;
        GearSlotContainer3.enabled = unitDefinition.NumGearSlots >= 3;
        TomeSlotContainer.enabled = unitDefinition.EvoUpgradeId.Length > 0 || (unitDefinition.Rarity == (int)Protos.Rarity.LEGENDARY && unitDefinition.NumGearSlots > 0);
        PrestigeGearSlotContainer1.enabled = unitDefinition.NumGearSlots >= 4;
        TomeSlotConnector.enabled = TomeSlotContainer.enabled;

        for (var i = 0; i < MAX_GEAR_SLOTS; ++i)
        {
            // Skips slots not created yet, so this also works before PrefabsLoaded.
            if (!m_gearSlots[i])
            {
                continue;
            }

            m_gearSlots[i].enabled = true;
            m_gearSlots[i].Highlighted = false;
            m_gearSlots[i].GearId = null;

            GearSlotSmartElements gearSlot = m_gearSlots[i] as GearSlotSmartElements;
            if (!gearSlot)
            {
                continue;
            }

            gearSlot.PrestigeSlot = false;
        }

        CloseGearDetails();
    }

    private void PopulateGearSlots(UnitDO unit)
    {
        UnitDefinitionDO unitDef = unit.UnitDef;
        // The gear list is copied because entries are taken off its front one by one; the unit's
        // own list is left untouched.
        List<GearDO> equippedGear = unit.GearSlots != null ? new List<GearDO>(unit.GearSlots) : new List<GearDO>();
        int numSlots = Math.Min(unitDef.NumGearSlots, MAX_GEAR_SLOTS);

        // Epic units walk one extra index. Example: an epic unit with 3 gear slots walks indices 0
        // to 3, so the tome slot at index 3 also receives a gear id.
        if (unitDef.Rarity == (int)Protos.Rarity.EPIC)
        {
            ++numSlots;
        }

        // Tracks the last gear slot walked. It becomes the prestige slot when the definition has
        // one.
        GearSlotSmartElements lastGearSlot = null;
        for (int i = 0; i < numSlots; i++)
        {
            GearSlotSmartElements gearSlot = m_gearSlots[i] as GearSlotSmartElements;
            if (gearSlot)
            {
                gearSlot.PrestigeSlot = false;
                lastGearSlot = gearSlot;
            }

            GearDO gear = null;
            if (equippedGear.Count > 0)
            {
                gear = equippedGear[0];
                equippedGear.RemoveAt(0);
            }

            if (gear == null)
            {
                m_gearSlots[i].GearId = null;
                continue;
            }

            m_gearSlots[i].GearId = gear.DefinitionId;
        }

        if (unitDef.HasPrestigeSlot && lastGearSlot)
        {
            lastGearSlot.PrestigeSlot = true;
            lastGearSlot.PrestigeState = unit.PrestigeGearUnlocked ?
                GearSlotSmartElements.State.PRESTIGE_STATE_UNLOCKED :
                GearSlotSmartElements.State.PRESTIGE_STATE_LOCKED;
        }

        // Counts equipped gear in indices 0 to 2, skipping the slot flagged as prestige.
        int numGearEquipped = 0;
        for (int i = 0; i < TOME_GEAR_SLOT; ++i)
        {
            GearSlotSmartElements gearSlot = m_gearSlots[i] as GearSlotSmartElements;
            if (!gearSlot || gearSlot.PrestigeSlot)
            {
                continue;
            }

            if (!string.IsNullOrEmpty(gearSlot.GearId))
            {
                numGearEquipped++;
            }
        }

        // Slots needed to unlock the tome: the slot count minus the prestige slot, capped at 5.
        // Example: 4 slots with a prestige slot need 3 equipped for an unlock, provided the unit
        // has an evolution upgrade id.
        int numTomableSlots = Math.Min(MAX_GEAR_SLOTS, unitDef.NumGearSlots - (unitDef.HasPrestigeSlot ? 1 : 0));
        TomeSlotSmartElements.State prevTomeState = m_previousTomeState;
        TomeSlotSmartElements.State currentTomeState = unitDef.EvoUpgradeId.Length > 0 && numGearEquipped >= numTomableSlots ?
            TomeSlotSmartElements.State.TOME_STATE_UNLOCKED :
            TomeSlotSmartElements.State.TOME_STATE_LOCKED;
        // Legendary units always show the ascended state, whatever gear is equipped.
        if (unitDef.Rarity == (int)Protos.Rarity.LEGENDARY)
        {
            currentTomeState = TomeSlotSmartElements.State.TOME_STATE_ASCENDED;
        }

        // The state is stored before the flourish substitution, so a flourish is never remembered;
        // showing the same unit again gives plain UNLOCKED or ASCENDED.
        m_previousTomeState = currentTomeState;
        if (currentTomeState == TomeSlotSmartElements.State.TOME_STATE_UNLOCKED &&
            prevTomeState == TomeSlotSmartElements.State.TOME_STATE_LOCKED)
        {
            currentTomeState = TomeSlotSmartElements.State.TOME_STATE_UNLOCK_FLOURISH;
        }

        // A unit going from UNLOCKED to ASCENDED between two displays gets the ascended flourish.
        if (currentTomeState == TomeSlotSmartElements.State.TOME_STATE_ASCENDED &&
            prevTomeState == TomeSlotSmartElements.State.TOME_STATE_UNLOCKED)
        {
            currentTomeState = TomeSlotSmartElements.State.TOME_STATE_ASCENDED_FLOURISH;
        }

        TomeSlotSmartElements tomeElement = m_gearSlots[TOME_GEAR_SLOT] as TomeSlotSmartElements;
        if (tomeElement)
        {
            tomeElement.enabled = unitDef.EvoUpgradeId.Length > 0 || (unitDef.Rarity == (int)Protos.Rarity.LEGENDARY && unitDef.NumGearSlots > 0);
            tomeElement.TomeState = currentTomeState;
        }

        // Follows the same remember-then-flourish rule as the tome: LOCKED followed by UNLOCKED on
        // the same unit plays the unlock flourish once.
        GearSlotSmartElements.State prevPrestigeState = m_previousPrestigeState;
        GearSlotSmartElements.State currentPrestigeState = unitDef.HasPrestigeSlot && unit.PrestigeGearUnlocked ?
            GearSlotSmartElements.State.PRESTIGE_STATE_UNLOCKED :
            GearSlotSmartElements.State.PRESTIGE_STATE_LOCKED;
        m_previousPrestigeState = currentPrestigeState;
        if (currentPrestigeState == GearSlotSmartElements.State.PRESTIGE_STATE_UNLOCKED &&
            prevPrestigeState == GearSlotSmartElements.State.PRESTIGE_STATE_LOCKED)
        {
            currentPrestigeState = GearSlotSmartElements.State.PRESTIGE_STATE_UNLOCK_FLOURISH;
        }

        // Applies the state only to the first slot flagged as prestige.
        for (int i = 0; i < MAX_GEAR_SLOTS; ++i)
        {
            GearSlotSmartElements gearElement = m_gearSlots[i] as GearSlotSmartElements;
            if (gearElement == null)
            {
                continue;
            }

            if (!gearElement.PrestigeSlot)
            {
                continue;
            }

            gearElement.PrestigeState = currentPrestigeState;
            break;
        }
    }
    
    /// <summary>
    /// Enables only the header that matches, so Undefined hides all six.
    /// </summary>
    private void SetHeaderByRarity(RarityEnum rarity)
    {
        CommonHeader.enabled = rarity == RarityEnum.Common;
        EpicHeader.enabled = rarity == RarityEnum.Epic;
        LegendaryHeader.enabled = rarity == RarityEnum.Legendary;
        RareHeader.enabled = rarity == RarityEnum.Rare;
        UncommonHeader.enabled = rarity == RarityEnum.Uncommon;
        MythicHeader.enabled = rarity == RarityEnum.Mythic;
    }

    public bool IsCurrentTooltipBelongsToUnitSmart()
    {
        // An empty tooltip is never treated as belonging to this panel, even if one of its
        // elements has an empty tooltip.
        if (!String.IsNullOrEmpty(GUI.tooltip))
        {
            if (GUI.tooltip == this.UnitTitleLabel.label.tooltip ||
                GUI.tooltip == this.PromoteTitleLabel.label.tooltip ||
                GUI.tooltip == this.XPBarBackground.label.tooltip ||
                GUI.tooltip == this.XPBar.label.tooltip)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds the localized faction list (giant first, then each color in a fixed order) and writes
    /// it comma-separated into the faction label. Group keys are formed as GALLERY_{group}_TITLE in
    /// upper case, e.g. group "Knights" gives GALLERY_KNIGHTS_TITLE. Both lists are then placed
    /// into the localized format string.
    /// </summary>
    private string BuildFactionAndGroupString(UnitDefinitionDO unitDef)
    {
        List<string> factionStrings = new List<string>();
        if (unitDef.Giant)
        {
            factionStrings.Add(_lm.Localize("UNIT_DETAIL_FACTION_GIANT"));
        }

        if (unitDef.Faction.isBlack())
        {
            factionStrings.Add(_lm.Localize("UNIT_DETAIL_FACTION_BLACK"));
        }

        if (unitDef.Faction.isWhite())
        {
            factionStrings.Add(_lm.Localize("UNIT_DETAIL_FACTION_WHITE"));
        }

        if (unitDef.Faction.isRed())
        {
            factionStrings.Add(_lm.Localize("UNIT_DETAIL_FACTION_RED"));
        }

        if (unitDef.Faction.isBlue())
        {
            factionStrings.Add(_lm.Localize("UNIT_DETAIL_FACTION_BLUE"));
        }

        string factionString = string.Empty;
        foreach (string faction in factionStrings)
        {
            if (factionString.Length != 0)
            {
                factionString += ", ";
            }

            factionString += faction;
        }

        UnitDetails_FactionLabel.label.text = factionString;

        List<string> groupStrings = new List<string>();
        foreach (string group in unitDef.Groups)
        {
            // The whole key is upper-cased, including the group name taken from the definition.
            string localKey = string.Format("GALLERY_{0}_TITLE", group).ToUpper();
            groupStrings.Add(_lm.Localize(localKey));
        }

        return string.Format(_lm.Localize("UNIT_DETAIL_FACTION_GROUP_LABEL_FORMAT"), ConcatStrings(factionStrings), ConcatStrings(groupStrings));
    }

    private string ConcatStrings(IEnumerable<string> strings)
    {
        StringBuilder sb = new StringBuilder();

        foreach (string str in strings)
        {
            // The separator depends on the builder's length, so an empty first string causes the
            // next string to be appended without a leading comma.
            if (sb.Length == 0)
            {
                sb.Append(str);
            }
            else
            {
                sb.AppendFormat(", {0}", str);
            }
        }

        return sb.ToString();
    }

    private string ConvertToPromotionTierToNumeral(int num)
    {
        return (num == 0) ? "I" :
            (num == 1) ? "II" :
            (num == 2) ? "III" :
            (num == 3) ? "IV" :
            string.Empty;
    }

    /// <summary>
    /// Runs two scale tweens and two move tweens at once: the label grows by 1.15 while moving to
    /// the given coordinates, then, after 0.5 seconds, shrinks back and returns to where it was
    /// when the call began.
    /// </summary>
    private void PlayPulseAnimation(iGUILabel label, Vector2 offsetAdjustment)
    {
        // Inactive labels are skipped with a warning instead of being tweened.
        if (!label.gameObject.activeInHierarchy)
        {
            Debug.LogWarning("Cannot play animation on " + label.name + " because the GameObject isn't active");
            return;
        }

        label.scaleTo(label.scale, label.scale * PULSE_ANIMATION_SCALE, PULSE_ANIMATION_LENGTH, iTweeniGUI.EaseType.easeInOutSine);
        label.scaleTo(label.scale * PULSE_ANIMATION_SCALE, label.scale, PULSE_ANIMATION_LENGTH, PULSE_ANIMATION_LENGTH, iTweeniGUI.EaseType.easeInOutSine);

        Rect origPosSize = new Rect(label.positionAndSize);
        Rect intermediatePosSize = new Rect(offsetAdjustment.x, offsetAdjustment.y, origPosSize.width, origPosSize.height);
        label.moveTo(intermediatePosSize, PULSE_ANIMATION_LENGTH, iTweeniGUI.EaseType.easeInOutSine);
        label.moveTo(origPosSize, PULSE_ANIMATION_LENGTH, PULSE_ANIMATION_LENGTH, iTweeniGUI.EaseType.easeInOutSine);
    }

    /// <summary>
    /// For each index, reuses a slot component already under its container, including inactive
    /// children, or else creates one from the prefab. Each slot is then initialized, activated,
    /// wired to OnGearSlotClicked, and given its index and the stored read-only flag. The gear
    /// details view is reused or created the same way.
    /// </summary>
    private void PrefabsLoaded(ResourceCollection resourceCollection, List<object> payload)
    {
        m_staticPrefabs = resourceCollection;

        GameObject gearSlotPrefab = (GameObject)m_staticPrefabs.GetFirst(GearSlotSmartElements.GEAR_SLOT_SMART_PREFAB).Get();
        GameObject tomeSlotPrefab = (GameObject)m_staticPrefabs.GetFirst(TomeSlotSmartElements.TOME_SLOT_SMART_PREFAB).Get();
        GameObject gearDetailsPrefab = (GameObject)m_staticPrefabs.GetFirst(GearDetailsSmartElements.GEAR_DETAILS_SMART_PREFAB).Get();

        iGUIContainer[] slotContainers = new iGUIContainer[]
        {
            GearSlotContainer1,
            GearSlotContainer2,
            GearSlotContainer3,
            TomeSlotContainer,
            PrestigeGearSlotContainer1
        };

        for (var i = 0; i < MAX_GEAR_SLOTS; ++i)
        {
            if (i == TOME_GEAR_SLOT)
            {
                TomeSlotSmartElements[] possibleTomeSlots = slotContainers[i].GetComponentsInChildren<TomeSlotSmartElements>(true);
                if (possibleTomeSlots.Length > 0)
                {
                    m_gearSlots[i] = possibleTomeSlots[0];
                }

                if (m_gearSlots[i] == null)
                {
                    m_gearSlots[i] = SmartObjectUtil.PushListItem<TomeSlotSmartElements>(
                        slotContainers[i], tomeSlotPrefab, true);
                }
            }
            else
            {
                GearSlotSmartElements[] possibleGearSlots = slotContainers[i].GetComponentsInChildren<GearSlotSmartElements>(true);
                if (possibleGearSlots.Length > 0)
                {
                    m_gearSlots[i] = possibleGearSlots[0];
                }

                if (m_gearSlots[i] == null)
                {
                    m_gearSlots[i] = SmartObjectUtil.PushListItem<GearSlotSmartElements>(
                        slotContainers[i], gearSlotPrefab, true);
                }
            }
            // Slots need no completion work here, so the callback is empty.
            m_gearSlots[i].Initialize(() => { });
            m_gearSlots[i].gameObject.SetActive(true);
            m_gearSlots[i].OnSlotClicked = OnGearSlotClicked;
            m_gearSlots[i].SlotIndex = i;
            m_gearSlots[i].ReadOnly = m_readOnlySlots;

            GearSlotSmartElements gearSlot = m_gearSlots[i] as GearSlotSmartElements;
            if (gearSlot)
            {
                gearSlot.SlotContainer.setEnabled(true);
                gearSlot.PrestigeSlot = false;
            }

            TomeSlotSmartElements tomeSlot = m_gearSlots[i] as TomeSlotSmartElements;
            if (tomeSlot)
            {
                tomeSlot.SlotContainer.setEnabled(true);
                // The tome slot gets the shared sparkle container, which is hidden right after the
                // loop.
                tomeSlot.SparkleContainer = SparkleContainer;
            }
        }

        SparkleContainer.enabled = false;

        GearDetails_CloseButton.clickUpCallback = OnCloseGearDetails;

        // GetComponentInChildren without the include-inactive flag finds only active children,
        // unlike the slot lookups above.
        m_gearDetails = GearDetailsContainer.GetComponentInChildren<GearDetailsSmartElements>();
        if (m_gearDetails == null)
        {
            m_gearDetails = SmartObjectUtil.PushListItem<GearDetailsSmartElements>(GearDetailsContainer, gearDetailsPrefab, true);
        }

        m_gearDetails.gameObject.SetActive(true);
        m_gearDetails.Initialize(() => { });
    }

    /// <summary>
    /// The click sound plays and the current index moves, except when a read-only slot is empty.
    /// Clicking the slot that is already open closes its details, and any other click opens them.
    /// Example: click slot 1 to open, click 1 again to close, click 2 to open slot 2. The external
    /// handler always runs last.
    /// </summary>
    private void OnGearSlotClicked(int slotIndex)
    {
        int previousIndex = m_currentGearSlotIndex;

        if (!ReadOnlySlots ||
            (ReadOnlySlots && UnitHasGearInSlot(slotIndex)))
        {
            AudioPoolSystem.Instance.PlayUIButtonClick();

            m_currentGearSlotIndex = slotIndex;
        }

        // Read-only slots are never highlighted by a click.
        if (!ReadOnlySlots)
        {
            // highlight slot, if not readonly
            HighlightGearSlot(slotIndex);
        }

        if (previousIndex != slotIndex || !GearDetailsVisible)
        {
            // In read-only mode an empty slot leaves the index unchanged, and ShowGearDetails
            // closes the popup, since the slot has no gear.
            ShowGearDetails(slotIndex);
        }
        else
        {
            CloseGearDetails();
        }

        if (m_onSlotClicked != null)
        {
            m_onSlotClicked(slotIndex);
        }
    }

    private void OnCloseGearDetails(iGUIElement caller = null)
    {
        CloseGearDetails();
    }

    public void SetChanceToCritLevel(int chanceToCritLevel, bool playPulseAnimation)
    {
        // Updates only the label. The pulse is optional so callers can set the value without
        // animation.
        CritLabel.label.text = string.Format("{0}%", chanceToCritLevel);
        if (playPulseAnimation)
        {
            PlayPulseAnimation(CritLabel, Vector2.zero);
        }
    }

    /// <summary>
    /// Every Show method ends by enabling this container again.
    /// </summary>
    public void HideContents()
    {
        ContentContainer.enabled = false;
    }

    public void ShowContents()
    {
        ContentContainer.enabled = true;
    }

    /// <summary>
    /// One level in the level-up animation, with power and health interpolated for that level.
    /// </summary>
    private class XpAnimationStep
    {
        public int Level;

        public int Health;
        public int Power;
    }
}
