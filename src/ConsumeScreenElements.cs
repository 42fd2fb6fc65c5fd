/*
 * Holds the consume screen's interface elements, hidden from the inspector, so the screen's code
 * reaches them through named fields. Through explicit interface members, code that only knows
 * IBaseUnitDragPanelElements reads the roster's category filter, paginated grid and scroll view.
 * Awake makes sure the roster scroll view carries a GridLayout, adding one when it has none, so
 * ConsumeScreen_Grid is filled once Awake has run. The unlock window's placements are kept as an
 * array and looked up by phase.
 */
using iGUI;
using UnityEngine;

/// <summary>
/// The elements of the consume screen's prefab (ConsumeScreenV): the roster, the consume pad's call to action, the preview and the results.
/// </summary>
public class ConsumeScreenElements : Elements, IBaseUnitDragPanelElements
{
	/// <summary>
	/// When the window of the units' next consume unlocks is shown: before a consume (the
	/// preview) or after it (the celebration).
	/// </summary>
	public enum AspirationalUnlockWindowPlacementPhase
	{
		Preview,
		Celebration
	}

	/// <summary>
	/// Where the unlock window goes in one phase: its container and its position there.
	/// </summary>
	[System.Serializable]
	public class AspirationalUnlockWindowPlacement
	{
		/// <summary>
		/// Phase is the only key GetPlacementForConsumePhase matches on; when two entries share a
		/// phase, only the earlier one in the array is ever returned.
		/// </summary>
		public AspirationalUnlockWindowPlacementPhase Phase;
		public iGUIContainer Container;
		public Vector2 PositionInContainer;
	}

	/// <summary>
	/// The array may be null or hold null entries; the lookup skips both and returns null, so
	/// callers must handle a phase with no placement.
	/// </summary>
	[HideInInspector] public AspirationalUnlockWindowPlacement[] AspirationalUnlockWindowPlacements;

	[HideInInspector] public iGUIContainer ActionButtonsContainer;

	/// <summary>
	/// Turns the consume, cancel and train-again buttons on and off together.
	/// </summary>
	public Enabler ActionButtons
	{
		// A new Enabler is built over ActionButtonsContainer on every read; nothing is cached
		// here, so every read acts on the container as it stands.
		get { return new Enabler(ActionButtonsContainer); }
	}

	[HideInInspector] public iGUIContainer ConsumeScreen_BonusContainer;
	[HideInInspector] public iGUIContainer ConsumeScreen_CallToActionContainer;
	[HideInInspector] public iGUIButton ConsumeScreen_CancelButton;
	[HideInInspector] public iGUIContainer ConsumeScreen_CombineBonus_Container;
	[HideInInspector] public iGUIContainer ConsumeScreen_FactionBonusContainer;
	[HideInInspector] public iGUIImage ConsumeScreen_FactionBonusIconImage;
	/// <summary>
	/// Not stored with the prefab: it stays null until Awake fills it from the roster scroll view.
	/// </summary>
	[System.NonSerialized] public GridLayout ConsumeScreen_Grid;
	[HideInInspector] public iGUIButton ConsumeScreen_InfoButton;
	[HideInInspector] public iGUILabel ConsumeScreen_LevelLabel;
	[HideInInspector] public iGUIContainer ConsumeScreen_MainTrainingContainer;
	[HideInInspector] public iGUILabel ConsumeScreen_MaxedLevel;
	[HideInInspector] public iGUILabel ConsumeScreen_ProgressLabel;
	[HideInInspector] public iGUIButton ConsumeScreen_ReverseSortButton;
	[HideInInspector] public iGUIContainer ConsumeScreen_RosterSide;
	[HideInInspector] public iGUIButton ConsumeScreen_StoreButton;
	[HideInInspector] public iGUILabel ConsumeScreen_TapForInfoLabel;
	[HideInInspector] public iGUIContainer ConsumeScreen_TierBonusContainer;
	[HideInInspector] public iGUILabel ConsumeScreen_TitleLabel;
	[HideInInspector] public iGUIContainer ConsumeScreen_TrainSuccessContainer;
	[HideInInspector] public iGUIButton ConsumeScreen_TrainingAgainButton;
	[HideInInspector] public iGUIButton ConsumeScreen_TrainingHeroesButton;
	[HideInInspector] public iGUIButton ConsumeScreen_TrainingPVEButton;
	[HideInInspector] public iGUIButton ConsumeScreen_TrainingPVPButton;
	[HideInInspector] public iGUIScrollView ConsumeScreen_TrainingRosterGridView;
	[HideInInspector] public iGUIButton ConsumeScreen_UnitDetailsCloseButton;
	[HideInInspector] public iGUIContainer ConsumeScreen_UnitDetailsContainer;
	[HideInInspector] public iGUILabel ConsumeScreen_UnitNameLabel;
	[HideInInspector] public iGUIToggleButton ConsumeScreen_ViewAllButtonCelebration;
	[HideInInspector] public iGUIToggleButton ConsumeScreen_ViewAllButtonPreview;
	[HideInInspector] public iGUILabel ConsumeScreen_XPLabel;
	[HideInInspector] public iGUILabel ConsumeScreen_XpBonusDescLabel;
	[HideInInspector] public iGUILabel ConsumeScreen_XpCombineBonusDescLabel;
	[HideInInspector] public iGUILabel ConsumeScreen_XpFactionBonusDescLabel;
	[HideInInspector] public iGUILabel ConsumeScreen_XpTierBonusDescLabel;
	[HideInInspector] public iGUILabel ConsumeScreen_callToActionText;
	[HideInInspector] public iGUILabel ConsumeScreen_consumeLevelLabel;
	[HideInInspector] public iGUILabel ConsumeScreen_levelXpIncreasedLabel;
	[HideInInspector] public iGUICGProgressBar ConsumeScreen_newXpBar;
	[HideInInspector] public iGUICGProgressBar ConsumeScreen_oldXpBar;
	[HideInInspector] public iGUIImage ConsumeScreen_postConsumeMeterIcon;
	[HideInInspector] public iGUIImage ConsumeScreen_previewBarIcon;
	[HideInInspector] public iGUILabel ConsumeScreen_previewConsumeUnlockAmountLabel;
	[HideInInspector] public iGUILabel ConsumeScreen_previewConsumeUnlockLabel;
	[HideInInspector] public iGUIContainer ConsumeScreen_previewDataContainer;
	[HideInInspector] public iGUICGProgressBar ConsumeScreen_previewNewConsumeXpBar;
	[HideInInspector] public iGUICGProgressBar ConsumeScreen_previewNewXpBar;
	[HideInInspector] public iGUICGProgressBar ConsumeScreen_previewOldConsumeXpBar;
	[HideInInspector] public iGUICGProgressBar ConsumeScreen_previewOldXpBar;
	[HideInInspector] public iGUIButton ConsumeScreen_trainButton;
	[HideInInspector] public iGUIButton ConsumeScreen_trainMultipleButton;
	[HideInInspector] public iGUIContainer ConsumeScreen_xpDataContainer;
	[HideInInspector] public iGUILabel ConsumeScreen_xpMaxedOutLabel;
	[HideInInspector] public PaginatedGridLayout PaginatedGrid;
	[HideInInspector] public UnitFilterElements UnitCategoryFilter;

	/// <summary>
	/// In the screen's prefab a list is one object: its scroll view carries the grid that lays its
	/// items out.
	/// </summary>
	private void Awake()
	{
		// ConsumeScreen_TrainingRosterGridView must be set in the prefab, since Awake reads it
		// without a check.
		ConsumeScreen_Grid = ConsumeScreen_TrainingRosterGridView.GetComponent<GridLayout>();
		// GetComponent gives null when the scroll view has no GridLayout; the component is then
		// added, so after Awake the field always holds a grid.
		if (ConsumeScreen_Grid == null)
		{
			ConsumeScreen_Grid = ConsumeScreen_TrainingRosterGridView.gameObject.AddComponent<GridLayout>();
		}
	}

	/// <summary>
	/// Same object as ConsumeScreen_TrainingRosterGridView, under the name the drag panel interface
	/// uses.
	/// </summary>
	public iGUIScrollView RosterScrollView
	{
		get { return ConsumeScreen_TrainingRosterGridView; }
	}

	/// <summary>
	/// These pass the public members through unchanged, so the interface and the fields always
	/// reach the same objects.
	/// </summary>
	UnitFilterElements IBaseUnitDragPanelElements.UnitCategoryFilter { get { return UnitCategoryFilter; } }
	PaginatedGridLayout IBaseUnitDragPanelElements.PaginatedGrid { get { return PaginatedGrid; } }
	iGUIScrollView IBaseUnitDragPanelElements.RosterScrollView { get { return RosterScrollView; } }

	/// <summary>
	/// The placement set for the phase, or null when the prefab sets none.
	/// </summary>
	public AspirationalUnlockWindowPlacement GetPlacementForConsumePhase(AspirationalUnlockWindowPlacementPhase phase)
	{
		if (AspirationalUnlockWindowPlacements == null)
		{
			return null;
		}
		foreach (AspirationalUnlockWindowPlacement placement in AspirationalUnlockWindowPlacements)
		{
			// The first matching entry wins: with placements [Celebration, Preview, Preview],
			// asking for Preview returns the entry at index 1.
			if (placement != null && placement.Phase == phase)
			{
				return placement;
			}
		}
		// Reached when no entry, or only null entries, carry the phase.
		return null;
	}
}
