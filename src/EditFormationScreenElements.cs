/*
 * Holds the squad screen's controls for its view logic. It also exposes the roster scroll view,
 * unit filter and paginated grid through IBaseUnitDragPanelElements, so shared drag-panel code can
 * work on them. Most fields are wired in the prefab; public fields stay serialized by Unity, and
 * HideInInspector only hides them. The two GridLayout fields are the exception: Awake fills them
 * from the roster and gear scroll views, so they can be used only after Awake has run.
 */
using iGUI;
using UnityEngine;

/// <summary>
/// The elements of the squad screen's prefab (EditFormationScreenV): the roster, the squad slots, the unit details and gear panels, and the bonus banners.
/// </summary>
public class EditFormationScreenElements : Elements, IBaseUnitDragPanelElements
{
	[HideInInspector] public iGUIButton EditFormationBattleButton;
	[HideInInspector] public iGUIButton EditFormationQuestButton;
	[HideInInspector] public iGUIScrollView EditFormationRosterGridView;
	[HideInInspector] public iGUIImage EditFormationScreen_DarkenOverlay;
	[HideInInspector] public iGUIButton EditFormation_EquipButton;
	[HideInInspector] public GearFilterElements EditFormation_GearCategoryFilter;
	[HideInInspector] public iGUILabel EditFormation_GearDetailText;
	[HideInInspector] public iGUILabel EditFormation_GearDetailTitle;
	[HideInInspector] public iGUIButton EditFormation_GearDetailsClose;
	[HideInInspector] public iGUIContainer EditFormation_GearDetailsPanel;
	/// <summary>
	/// Because this field is NonSerialized, the prefab cannot supply it; Awake sets it from
	/// EditFormation_GearGridView.
	/// </summary>
	[System.NonSerialized] public GridLayout EditFormation_GearGrid;
	[HideInInspector] public iGUIScrollView EditFormation_GearGridView;
	[HideInInspector] public iGUILabel EditFormation_GearGroupText;
	[HideInInspector] public iGUIButton EditFormation_GearHeroButton;
	[HideInInspector] public iGUILabel EditFormation_GearInfoText;
	[HideInInspector] public iGUIButton EditFormation_GearInventoryButton;
	[HideInInspector] public iGUIButton EditFormation_GearInventorySortButton;
	[HideInInspector] public iGUIButton EditFormation_GearNextPageButton;
	[HideInInspector] public iGUIContainer EditFormation_GearPanel;
	[HideInInspector] public iGUIButton EditFormation_GearPrevPageButton;
	[HideInInspector] public iGUILabel EditFormation_GearRarityText;
	[HideInInspector] public iGUIButton EditFormation_GearStoreButton;
	[HideInInspector] public iGUILabel EditFormation_NoGearText;
	[HideInInspector] public iGUILabel EditFormation_NoHeroText;
	[HideInInspector] public iGUIButton EditFormation_SellButton;
	[HideInInspector] public UnitFilterElements EditFormation_UnitCategoryFilter;
	[HideInInspector] public iGUIButton EditFormation_UnitDetailsCloseButton;
	[HideInInspector] public iGUIContainer EditFormation_UnitDetailsContainer;
	[HideInInspector] public iGUILabel FactionBonusAmountLabel;
	[HideInInspector] public iGUIContainer FactionBonusContainer;
	[HideInInspector] public iGUILabel FactionBonusDescLabel;
	[HideInInspector] public iGUIContainer FactionIncrementalBonusContainer;
	[HideInInspector] public iGUILabel FactionIncrementalBonusLabel;
	/// <summary>
	/// These are plain numbers rather than controls; they are hidden in the inspector but still
	/// saved with the prefab.
	/// </summary>
	[HideInInspector] public float GearList_DetailsPanelHeight;
	[HideInInspector] public float GearList_DetailsPanelTop;
	/// <summary>
	/// Like EditFormation_GearGrid, this is filled in Awake from EditFormationRosterGridView rather
	/// than from the prefab.
	/// </summary>
	[System.NonSerialized] public GridLayout Grid;
	[HideInInspector] public iGUIButton InfoButton;
	[HideInInspector] public iGUIContainer InstructionsContainer;
	[HideInInspector] public iGUILabel InstructionsLabel;
	/// <summary>
	/// Unlike Grid, this is serialized and wired in the prefab, so it already holds its value when
	/// Awake runs and is handed out unchanged through the interface.
	/// </summary>
	[HideInInspector] public PaginatedGridLayout PaginatedGrid;
	[HideInInspector] public iGUIContainer RosterSide;
	[HideInInspector] public iGUILabel RowBonusAmountLabel;
	[HideInInspector] public iGUIImage RowBonusBgImage;
	[HideInInspector] public iGUIContainer RowBonusContainer;
	[HideInInspector] public iGUILabel RowBonusDescLabel;
	[HideInInspector] public SquadCollectionHighlightView SquadCollectionHighlightView;
	[HideInInspector] public SquadCollectionView SquadCollectionView;
	[HideInInspector] public iGUIButton StoreButton;
	[HideInInspector] public iGUILabel TapForInfoLabel;
	[HideInInspector] public iGUILabel TitleLabel;

	/// <summary>
	/// In the screen's prefab a list is one object: its scroll view carries the grid that lays its
	/// items out, and the roster's filter is the screen's unit filter.
	/// </summary>
	private void Awake()
	{
		// Reuses a GridLayout already on the scroll view's object and adds one only when none is
		// there, so a second layout is never stacked on the same object.
		Grid = EditFormationRosterGridView.GetComponent<GridLayout>();
		if (Grid == null)
		{
			Grid = EditFormationRosterGridView.gameObject.AddComponent<GridLayout>();
		}
		// The gear list's scroll view gets the same get-or-add treatment.
		EditFormation_GearGrid = EditFormation_GearGridView.GetComponent<GridLayout>();
		if (EditFormation_GearGrid == null)
		{
			EditFormation_GearGrid = EditFormation_GearGridView.gameObject.AddComponent<GridLayout>();
		}
	}

	/// <summary>
	/// These are plain aliases over the prefab fields, named the way the drag-panel interface
	/// expects.
	/// </summary>
	public iGUIScrollView RosterScrollView
	{
		get { return EditFormationRosterGridView; }
	}

	public UnitFilterElements UnitCategoryFilter
	{
		get { return EditFormation_UnitCategoryFilter; }
	}

	/// <summary>
	/// The explicit implementations forward to the public members, so interface callers and direct
	/// callers see the same objects.
	/// </summary>
	UnitFilterElements IBaseUnitDragPanelElements.UnitCategoryFilter { get { return UnitCategoryFilter; } }
	PaginatedGridLayout IBaseUnitDragPanelElements.PaginatedGrid { get { return PaginatedGrid; } }
	iGUIScrollView IBaseUnitDragPanelElements.RosterScrollView { get { return RosterScrollView; } }
}
