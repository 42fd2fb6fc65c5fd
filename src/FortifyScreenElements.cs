/*
 * Drives the fortify screen's widgets: it shows the selected unit's portrait, level, XP and stats,
 * and maps drag-drop points to one of ten slots. Slots 0-4 belong to the top row and 5-9 to the
 * bottom row, and their highlights are toggled here. SetSelectedUnitData must run before
 * UpdateFortifiedUnitStats, which does nothing until a unit is stored. The fortified stat labels
 * show base stat plus the slot collection's total delta. A coroutine chain plays the rarity,
 * faction and tier bonus popups in turn. Texture handles are kept in a list and released when the
 * selection changes.
 */
using System.Collections;
using System.Collections.Generic;
using iGUI;
using UnityEngine;

public class FortifyScreenElements : Elements
{
    [HideInInspector]
    public iGUIImage FortifyScreen_BackgroundHighlight;

    [HideInInspector]
    public iGUIImage FortifyScreen_FortifiedStatsPathHighlight;

    [HideInInspector]
    public iGUIContainer FortifyScreen_FortifiedStatsPath;

    [HideInInspector]
    public iGUIContainer FortifyScreen_BaseStatsPath;

    [HideInInspector]
    public iGUIContainer FortifyScreen_RosterSide;

    [HideInInspector]
    public iGUIContainer FortifyScreen_BonusStatPopup;

    [HideInInspector]
    public iGUILabel FortifyScreen_BonusAmount;

    [HideInInspector]
    public iGUIImage FortifyScreen_BonusBackground;

    [HideInInspector]
    public iGUIScrollViewExposedBeforeDraw FortifyScreen_RosterGridView;

    [HideInInspector]
    public iGUILabel FortifyScreen_TitleLabel;

    [HideInInspector]
    public iGUIImage FortifyScreen_TitleIcon;

    [HideInInspector]
    public iGUIContainer FortifyScreen_ApplyCancelButtonContainer;

    [HideInInspector]
    public iGUIButton FortifyScreen_ApplyButton;

    [HideInInspector]
    public iGUIButton FortifyScreen_CancelButton;

    [HideInInspector]
    public iGUIContainer FortifyScreen_ActivatedRuneMessageContainer;

    [HideInInspector]
    public iGUIImage FortifyScreen_ActivatedRuneModifierImage;

    [HideInInspector]
    public iGUILabel FortifyScreen_ActivatedRuneMessageLabel;

    [HideInInspector]
    public iGUIButton FortifyScreen_StoreButton;

    [HideInInspector]
    public iGUIScrollViewExposedBeforeDraw FortifyScreen_TopSlotContainer;

    [HideInInspector]
    public iGUIScrollViewExposedBeforeDraw FortifyScreen_BottomSlotContainer;

    [HideInInspector]
    public iGUIContainer FortifyScreen_BottomInstructions;

    [HideInInspector]
    public iGUIImage FortifyScreen_BottomInstructionsArrow;

    [HideInInspector]
    public iGUILabel FortifyScreen_BottomInstructionsFirst;

    [HideInInspector]
    public iGUIContainer FortifyScreen_TopInstructionsSecond;

    [HideInInspector]
    public iGUILabel FortifyScreen_TopInstructionsFirstLine;

    [HideInInspector]
    public iGUIContainer FortifyScreen_SelectedUnitInstructions;

    [HideInInspector]
    public iGUILabel FortifyScreen_SelectedUnitInstructionsFirst;

    [HideInInspector]
    public iGUILabel FortifyScreen_SelectedUnitInstructionsSecond;

    [HideInInspector]
    public iGUILabel FortifyScreen_UnitBaseStats;

    [HideInInspector]
    public iGUILabel FortifyScreen_UnitFortifiedStats;

    [HideInInspector]
    public iGUIContainer FortifyScreen_SelectedUnitFortifiedStats;

    [HideInInspector]
    public iGUIContainer FortifyScreen_SelectedUnitBaseStats;

    [HideInInspector]
    public iGUILabel FortifyScreen_UnitFortifiedPower;

    [HideInInspector]
    public iGUILabel FortifyScreen_UnitFortifiedHealth;

    [HideInInspector]
    public iGUILabel FortifyScreen_UnitBasePower;

    [HideInInspector]
    public iGUILabel FortifyScreen_UnitBaseHealth;

    [HideInInspector]
    public iGUIImage FortifyScreen_UnitPortrait;

    [HideInInspector]
    public iGUIContainer FortifyScreen_LevelContainer;

    [HideInInspector]
    public iGUILabel FortifyScreen_Level;

    [HideInInspector]
    public iGUIContainer FortifyScreen_XPContainer;

    [HideInInspector]
    public iGUICGProgressBar FortifyScreen_XP;

    [HideInInspector]
    public iGUIButton FortifyScreen_ParentButton;

    [HideInInspector]
    public iGUIContainer FortifyScreen_ParentDropLocation;

    [HideInInspector]
    public iGUIContainer HeroesNavButtonContainer;

    [HideInInspector]
    public iGUIButton FortifyScreen_FortifyModeButton;

    [HideInInspector]
    public iGUIButton FortifyScreen_ReverseSortButton;

    /// <summary>
    /// Highlight paths for the top slot row (indices 0-4) and the bottom row (indices 5-9, passed
    /// on here as 0-4).
    /// </summary>
    public FortifySlotPathElements FortifyScreen_TopPaths;
    public FortifySlotPathElements FortifyScreen_BottomPaths;

    public PaginatedGridLayout FortifyScreen_PaginatedGrid;

    public UnitFilterElements FortifyScreen_UnitFilter;

    [SerializeField]
    private iGUIContainer _unitDetailsLocationContainer;

    [Inject]
    private LocalizationManager _lm;

    [SerializeField] private GridLayout _gridLayoutObject;

    /// <summary>
    /// Each PlayAnimation call takes 0.15 s to slide in, holds 0.65 s and takes 0.15 s to fade out,
    /// 0.95 s in all. With two 0.2 s gaps, a full breakdown of three popups lasts 3.25 s.
    /// </summary>
    private const float BONUS_ANIMATION_MOVE_TIME = 0.15f;
    private const float BONUS_ANIMATION_MOVE_PAUSE = 0.65f + BONUS_ANIMATION_MOVE_TIME;
    private const float BONUS_ANIMATION_BETWEEN_DELAY = 0.2f;
    private const float BONUS_ANIMATION_FADE_TIME = 0.15f;
    /// <summary>
    /// Handles for the portrait textures of the current selection. They are released and cleared at
    /// the start of each SetSelectedUnitData call, so only one unit's textures are held at a time.
    /// </summary>
    private readonly List<ResourceHandle> _resourceHandles = new List<ResourceHandle>();

    /// <summary>
    /// Set by SetSelectedUnitData and read by UpdateFortifiedUnitStats as the base stats. Null
    /// means no unit is selected.
    /// </summary>
    private UnitDO _selectedUnit;

    [SerializeField]
    private iGUILabel _tapForInfoLabel;
    private static readonly string TAP_PORTRAIT_FOR_INFO_LOC_KEY = "TAP_PORTRAIT_FOR_INFO";

    private void Awake()
    {
        // Fills injected fields such as _lm before any method that localizes text is used.
        this.Inject();
    }

    private void OnEnable()
    {
        // The bonus popup starts hidden and fully transparent each time the screen is enabled, so
        // it only appears while the breakdown coroutine runs.
        FortifyScreen_BonusStatPopup.setOpacity(0.0f);
        FortifyScreen_BonusStatPopup.setEnabled(false);
    }

    public void RefreshUI()
    {
        _tapForInfoLabel.label.text = _lm.Localize(TAP_PORTRAIT_FOR_INFO_LOC_KEY);
        // The button label depends on the shared static mode. In Fortify mode it offers to remove
        // fortifications; in any other mode it offers to exit removal.
        FortifyScreen_FortifyModeButton.label.text = _lm.Localize(FortifySlotSmartElements.Mode == FortifySlotSmartElements.FortifyMode.Fortify ? "UI_REMOVE_FORTIFICATIONS" : "UI_EXIT_REMOVE_FORTIFICATIONS");
    }

    public UnitDetailsSmartElements SetupUnitDetails(Object prefab)
    {
        // Instantiates the given prefab into the details container and returns its smart elements.
        // The caller must pass a GameObject prefab, because the cast fails on any other Object.
        return SmartObjectUtil.PushListItemWithAllocatedElement<UnitDetailsSmartElements>(_unitDetailsLocationContainer, (GameObject)prefab);
    }

    public void ShowUnitDetails()
    {
        _unitDetailsLocationContainer.enabled = true;
        _unitDetailsLocationContainer.setOpacity(0.0f);
        _unitDetailsLocationContainer.fadeTo(1.0f, 0.2f, iTweeniGUI.EaseType.Linear);

        // On narrow screens the panel is moved to x = 0.35 while its y is kept. For example,
        // 1024x768 gives 1.333, which is at most 1.34 and is moved; 1920x1080 gives 1.78 and stays
        // put.
        float aspect = (float)Screen.width / (float)Screen.height;
        if (aspect <= 1.34f)
        {
            _unitDetailsLocationContainer.setPosition(new Vector2(0.35f, _unitDetailsLocationContainer.positionAndSize.y));
        }
    }

    public void CloseUnitDetails()
    {
        _unitDetailsLocationContainer.enabled = false;
    }

    public bool UnitDetailsEnabled()
    {
        return _unitDetailsLocationContainer.enabled;
    }

    public void ToggleChildUnitHighlight(int index, bool show)
    {
        // Indices below 5, negatives included, go to the top row; the rest are shifted down by 5
        // for the bottom row. For example, index 7 becomes bottom-row highlight 2.
        if (index < 5)
        {
            FortifyScreen_TopPaths.ToggleHighlight(index, show);
        }
        else
        {
            FortifyScreen_BottomPaths.ToggleHighlight(index - 5, show);
        }

        // The shared background and stats-path highlights stay on while at least one highlight is
        // visible in either row.
        var showHighlights = FortifyScreen_TopPaths.NumberOfVisibleHighlights + FortifyScreen_BottomPaths.NumberOfVisibleHighlights > 0;
        FortifyScreen_BackgroundHighlight.setEnabled(showHighlights);
        FortifyScreen_FortifiedStatsPathHighlight.setEnabled(showHighlights);
    }

    public int FindSlotIndex(Vector2 dropPoint)
    {
        // The top container is tested first, so a point inside both counts as top. A point outside
        // both returns -1.
        var container = FortifyScreen_TopSlotContainer.getAbsoluteRect().Contains(dropPoint) ? FortifyScreen_TopSlotContainer : (FortifyScreen_BottomSlotContainer.getAbsoluteRect().Contains(dropPoint) ? FortifyScreen_BottomSlotContainer : null);
        if (container == null)
        {
            return -1;
        }

        // Gives the fraction across the container's width. Unity's Rect.Contains excludes xMax, so
        // the fraction stays below 1 and the column stays 0-4. For example, a point 30% across the
        // bottom container gives floor(1.5) = 1, plus 5, so slot 6.
        float percentX = (dropPoint.x - container.getAbsoluteRect().xMin) / container.getAbsoluteRect().width;
        return Mathf.FloorToInt(percentX * 5) + (container == FortifyScreen_BottomSlotContainer ? 5 : 0);
    }

    public void HideAllHighlights()
    {
        FortifyScreen_TopPaths.HideAllHighlights();
        FortifyScreen_BottomPaths.HideAllHighlights();
    }

    public void SetSelectedUnitData(UnitDO unit)
    {
        // Releases the previous unit's textures before any new ones are loaded into the same
        // images.
        foreach (var handle in _resourceHandles)
        {
            handle.Release();
        }

        _resourceHandles.Clear();

        FortifyScreen_BaseStatsPath.setEnabled(unit != null);
        FortifyScreen_FortifiedStatsPath.setEnabled(unit != null);

        FortifyScreen_SelectedUnitBaseStats.setEnabled(unit != null);
        FortifyScreen_SelectedUnitFortifiedStats.setEnabled(unit != null);

        FortifyScreen_UnitPortrait.setEnabled(unit != null);

        FortifyScreen_XPContainer.setEnabled(unit != null);
        FortifyScreen_LevelContainer.setEnabled(unit != null);

        FortifyScreen_SelectedUnitInstructions.setEnabled(unit == null);
        FortifyScreen_BottomInstructionsArrow.setEnabled(unit == null);

        // The second instruction line is shown at 75% of the label's font size, and only when no
        // unit is selected; otherwise an empty size tag follows the first line.
        FortifyScreen_TopInstructionsFirstLine.label.text = string.Format("{0}\n<size={1}>{2}</size>", _lm.Localize("FORTIFY_TOP_INSTRUCTIONS_FIRST_LINE"), FortifyScreen_TopInstructionsFirstLine.style.fontSize * 0.75f, unit == null ? _lm.Localize("FORTIFY_TOP_INSTRUCTIONS_SECOND_LINE") : string.Empty);

        _selectedUnit = unit;

        if (unit != null)
        {
            ResourceCacheUtil.LoadTextureIntoIGUIImage(unit.UnitDef.ThumbImage, FortifyScreen_UnitPortrait, _resourceHandles);
            ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(unit.UnitDef.FrameImage, FortifyScreen_UnitPortrait, 0, _resourceHandles);

            FortifyScreen_UnitBasePower.label.text = unit.Power.ToString();
            FortifyScreen_UnitBaseHealth.label.text = unit.Health.ToString();
            // Fortified labels start equal to the base stats; UpdateFortifiedUnitStats later adds
            // the slot bonuses.
            FortifyScreen_UnitFortifiedHealth.label.text = unit.Health.ToString();
            FortifyScreen_UnitFortifiedPower.label.text = unit.Power.ToString();
            FortifyScreen_Level.label.text = unit.Level.ToString();
            // At max level the bar's start is passed as 0 rather than XpStart.
            FortifyScreen_XP.SetProgress(unit.IsMaxLevel() ? 0 : unit.XpStart, unit.XpEnd, unit.Xp);

            // Clears highlights only for as many slots as the unit's fortify table has. Each call
            // also recomputes the shared background highlight.
            for (var i = 0; i < unit.FortifyTable.NumberOfSlots; i++)
            {
                ToggleChildUnitHighlight(i, false);
            }
        }
        else
        {
            HideAllHighlights();
        }
    }

    public void UpdateFortifiedUnitStats(FortifySlotSmartElementCollection collection)
    {
        // Does nothing when no unit is selected, so the labels keep whatever they last showed.
        if (_selectedUnit == null)
        {
            return;
        }

        var powerBonus = collection.TotalBonusPowerDelta();
        var healthBonus = collection.TotalBonusHealthDelta();
        
        FortifyScreen_UnitFortifiedHealth.label.text = FormatFortifyStatBonus(_selectedUnit.Health, healthBonus);
        FortifyScreen_UnitFortifiedPower.label.text = FormatFortifyStatBonus(_selectedUnit.Power, powerBonus);
    }

    public void ShowBonusBreakdownAnimation(FortifySlotSmartElements updatedSlot)
    {
        // Stops any breakdown still running, so a new slot update restarts the sequence instead of
        // overlapping popups.
        StopAllCoroutines();
        StartCoroutine("ShowBonusBreakdownAnimationCT", updatedSlot);
    }

    private IEnumerator ShowBonusBreakdownAnimationCT(FortifySlotSmartElements updatedSlot)
    {
        // Stops tweens left on this object by an interrupted run before the popup is re-enabled.
        iTweeniGUI.Stop(gameObject, true);
        FortifyScreen_BonusStatPopup.setEnabled(true);
        var rarityBonus = updatedSlot.CalculateUnconfirmedRarityBonusDelta();
        // Each stage waits for PlayAnimation to finish before the 0.2 s gap and the next stage, so
        // the three popups never overlap.
        yield return StartCoroutine("PlayAnimation", _lm.LocalizeAndFormat("FORTIFY_CONFIRM_RARITY", FormatStat(rarityBonus, false)));

        yield return new WaitForSeconds(BONUS_ANIMATION_BETWEEN_DELAY);
        var factionBonus = updatedSlot.CalculateUnconfirmedFactionBonusDelta();
        yield return StartCoroutine("PlayAnimation", _lm.LocalizeAndFormat("FORTIFY_CONFIRM_FACTION", FormatStat(factionBonus, false)));

        yield return new WaitForSeconds(BONUS_ANIMATION_BETWEEN_DELAY);
        var tierBonus = updatedSlot.CalculateUnconfirmedTierBonusDelta();
        yield return StartCoroutine("PlayAnimation", _lm.LocalizeAndFormat("FORTIFY_CONFIRM_TIER", FormatStat(tierBonus, false)));
        // Reached only if the whole chain completes; an interrupted run leaves the popup hidden by
        // the next run or by OnEnable.
        FortifyScreen_BonusStatPopup.setEnabled(false);
    }

    private IEnumerator PlayAnimation(string label)
    {
        // The popup keeps its x, width and height and slides up from y = 0.47 to y = 0.42 while
        // fading in.
        var start = new Rect(FortifyScreen_BonusStatPopup.positionAndSize.x, 0.47f, FortifyScreen_BonusStatPopup.positionAndSize.width, FortifyScreen_BonusStatPopup.positionAndSize.height);
        var target = new Rect(FortifyScreen_BonusStatPopup.positionAndSize.x, 0.42f, FortifyScreen_BonusStatPopup.positionAndSize.width, FortifyScreen_BonusStatPopup.positionAndSize.height);

        FortifyScreen_BonusAmount.label.text = label;
        FortifyScreen_BonusStatPopup.fadeTo(0.0f, 1.0f, 0.0f, BONUS_ANIMATION_FADE_TIME);
        FortifyScreen_BonusStatPopup.moveTo(start, target, BONUS_ANIMATION_MOVE_TIME, iTweeniGUI.EaseType.EaseOutQuad);
        yield return new WaitForSeconds(BONUS_ANIMATION_MOVE_TIME);

        // Hold time before the fade-out; together with the move time it matches the 0.65 + 0.15
        // used in BONUS_ANIMATION_MOVE_PAUSE.
        yield return new WaitForSeconds(0.65f);
        FortifyScreen_BonusStatPopup.fadeTo(1.0f, 0.0f, 0.0f, BONUS_ANIMATION_FADE_TIME);
        yield return new WaitForSeconds(BONUS_ANIMATION_FADE_TIME);
    }
    
    private string FormatFortifyStatBonus(int stat, int bonus)
    {
        // A zero bonus shows the bare stat with no coloured suffix. Otherwise stat 100 with bonus
        // 20 shows as "120" followed by a green "(+20)".
        if (bonus == 0)
        {
            return stat.ToString();
        }

        return (stat + bonus) + " " + FormatStat(bonus, true);
    }

    private string FormatStat(int bonus, bool useParens)
    {
        // The format string puts an explicit sign on every value: 5 becomes "+5", -3 becomes "-3"
        // and 0 becomes "+0".
        var text = bonus.ToString("+#;-#;+0");
        if (useParens)
        {
            text = "(" + text + ")";
        }

        // Zero is coloured grey, positive values green and negative values red, using rich-text
        // colour tags.
        var color = bonus == 0 ? "\"grey\"" : bonus > 0 ? "#00FF10" : "#FF0000";
        return string.Format("<color={0}>{1}</color>", color, text);
    }

    public void UpdateRosterLayout()
    {
        FortifyScreen_RosterGridView.refreshRect();
        _gridLayoutObject.UpdateLayout(true);
        // Item roots are reassigned one frame later, after the refreshed rect and the forced
        // layout update have taken effect.
        CoroutineCreator.Instance.DelayActionOneFrame(() =>
        {
            foreach (var item in FortifyScreen_RosterGridView.items)
            {
                item.root = FortifyScreen_RosterGridView.root;
            }
        });
    }
}
