/*
 * Drives a matchmaking and map node screen by filling its labels and managing the unit details and
 * rune details overlays. It also shows fight cost, difficulty, PVE node mastery progress, nexus
 * event titles and six rune slots. Awake injects dependencies, then registers three player slots
 * and three opponent slots, numbering each side from 1 to 3. SetPlayerRune and SetOpponentRune
 * find a slot by side and position, and Update re-checks shown slots every frame to clear expired
 * runes or refresh the add highlight. A rune click is routed through the icon's userData to
 * PlayerRuneClicked or OpponentRuneClicked. Textures loaded for slots go into one handle list that
 * ReleaseRuneResources frees.
 */
using UnityEngine;
using iGUI;
using System;
using System.Collections.Generic;

public class PVPMatchmakingScreenElements : Elements, ILoggable {

	/// <summary>
	/// Localization keys for the unit details note; SetupUnitDetails picks the hover variant when
	/// WebPlayerSettings.IsWebPlayerMode is true.
	/// </summary>
	private static readonly string MATCHMAKING_UNIT_DETAILS_NOTE_KEY = "MATCHMAKING_UNIT_DETAILS_NOTE";
	private static readonly string HOVER_MATCHMAKING_UNIT_DETAILS_NOTE_KEY = "HOVER_MATCHMAKING_UNIT_DETAILS_NOTE";

	[HideInInspector]				public iGUILabel			ExpirationLabel;

    [HideInInspector]				public iGUIRoot				pvpMatchmakingScreenRoot;
    [HideInInspector]				public iGUILabel			playerNameLabel;
	[HideInInspector]				public iGUIContainer		playerNameWithGuildContainer;
    [HideInInspector]				public iGUILabel			playerGuildNameLabel;
    [HideInInspector]				public iGUILabel			playerNameWithGuildLabel;
	[HideInInspector]				public iGUIImage 			playerGuildIcon;
	[HideInInspector]				public iGUIContainer		playerGuildRankContainer;
    [HideInInspector]				public iGUILabel			playerGuildRankLabel;
	[HideInInspector]				public iGUILabel			vsLabel;
	[HideInInspector]				public iGUILabel			opponentNameLabel;
	[HideInInspector]				public iGUIContainer		opponentNameWithGuildContainer;
	[HideInInspector]				public iGUILabel			opponentNameWithGuildLabel;
    [HideInInspector]				public iGUILabel			opponentGuildNameLabel;
    [HideInInspector]				public iGUIImage 			opponentGuildIcon;
	[HideInInspector]				public iGUIContainer		opponentGuildRankContainer;
    [HideInInspector]				public iGUILabel			opponentGuildRankLabel;
	[HideInInspector]				public iGUILabel			opponentLevelLabel;
    [HideInInspector]				public iGUIContainer		opponentDataContainer;

    [HideInInspector]				public iGUIButton			infoButton;
    [HideInInspector]				public iGUIButton			fightButton;
    [HideInInspector]				public iGUIButton			fightZeroButton;
	[HideInInspector]				public iGUIImage			FightPotionImage;
	[HideInInspector]				public iGUILabel			FightPotionCost;
    [HideInInspector]				public iGUIContainer		FightButtonContainer;
    [HideInInspector]				public iGUIContainer		FightButtonZeroContainer;
    [HideInInspector]				public iGUIButton			refreshButton;
    [HideInInspector]				public iGUIContainer		refreshContainer;

    [HideInInspector]				public iGUILabel			FightLabel;
    [HideInInspector]				public iGUILabel			FightZeroLabel;
    [HideInInspector]				public iGUILabel			RefreshButtonLabel;
    [HideInInspector]				public iGUIButton			retreatButton;
    [HideInInspector]				public iGUIContainer		retreatContainer;
    [HideInInspector]				public iGUILabel			RetreatButtonLabel;

    [HideInInspector]				public iGUILabel			DefeatLabel;
    [HideInInspector]				public iGUIContainer		defeatContainer;
    [HideInInspector]				public iGUILabel			defeatLabel;
    [HideInInspector]				public iGUIImage			defeatIcon;

    [HideInInspector]				public iGUIContainer		rewardsContainer;
    [HideInInspector]				public iGUIContainer		reward1Container;
    [HideInInspector]				public iGUILabel			reward1Label;
    [HideInInspector]				public iGUIImage			reward1Icon;
    [HideInInspector]				public iGUIContainer		reward2Container;
    [HideInInspector]				public iGUILabel			reward2Label;
    [HideInInspector]				public iGUIImage			reward2Icon;

	// Overlay
	[HideInInspector]				public iGUIContainer		overlayMasterContainer;
	[HideInInspector]				public iGUIImage			DarkenBackgroundImage;
	[HideInInspector]				public iGUIContainer		overlayContainer;

	[HideInInspector]				public iGUIContainer 		OpponentRuneContainer;

	[HideInInspector]				public iGUIContainer		PlayerRuneContainer;
	[SerializeField] MapNodeRewardsElements _pveNodeRewards;

	// Pve node details container
	[HideInInspector]				public iGUIContainer		PveNodeDetailsContainer;

	// PVE Banners
	[HideInInspector]				public iGUIImage 			banner2Icon;
	[HideInInspector]				public iGUIImage 			bannerDefeatIcon;

	// For Training Node
	[HideInInspector]				public iGUIContainer		BottomButtonsContainer;
	public SquadCollectionView 		SquadCollectionView;

	// For Challenge story node
	[HideInInspector]				public iGUIContainer		rewardsContainerNoBanners;
	[HideInInspector]				public iGUILabel			noBannerXPRewardLabel;
	[HideInInspector]				public iGUILabel			noBannerCurrencyRewardLabel;
	[HideInInspector]				public iGUIImage			noBannerCurrencyIcon;
	[HideInInspector]				public iGUIImage			noBannerXPIcon;

	[HideInInspector]				public iGUIContainer		ProgressContainer;
	[HideInInspector]				public iGUIContainer		InfoBlockContainer;
	[HideInInspector]				public iGUIProgressBar		OldWinsBar;
	[HideInInspector]				public iGUIProgressBar		NewWinsBar;
	[HideInInspector]				public iGUIImage			MasteryRewardImage;
	[HideInInspector]				public iGUILabel 			MasteryProgressLabel;
	[HideInInspector]				public iGUILabel			DifficultyLabel;
	[HideInInspector]				public iGUILabel 			NodeTitleLabel;
	[HideInInspector]				public iGUILabel 			ChallenegeNodeLabel;


	[HideInInspector]				public iGUIButton 			MatchmakingInfoButton;
	[HideInInspector]				public iGUIButton			returnButton;
	[HideInInspector]				public iGUIButton			overlayButton;
	[HideInInspector]				public iGUIContainer		timerContainer;
	[HideInInspector]				public iGUILabel			timerLabel;
	[HideInInspector]				public iGUIContainer		LevelContainer;

	// Runes
	[HideInInspector]				public iGUIImage			PlayerRune1;														
	[HideInInspector]				public iGUIImage			PlayerRune2;
	[HideInInspector]				public iGUIImage			PlayerRune3;
	[HideInInspector]				public iGUIImage			OpponentRune1;
	[HideInInspector]				public iGUIImage			OpponentRune2;
	[HideInInspector]				public iGUIImage			OpponentRune3;
	
	[HideInInspector]				public iGUIImage			Rune1HighlightImage;
	[HideInInspector]				public iGUIImage 			Rune2HighlightImage;
	[HideInInspector]				public iGUIImage 			Rune3HighlightImage;

	// Below this line is FTUE only! Do not share with other screens ====
	[HideInInspector]				public iGUIButton OpenRuneEquipScreenButton;
	[HideInInspector]				public iGUIContainer InterfaceElementsHiddenByPopupsContainer;

	[Inject] LocalizationManager 			_lm;
	[Inject] NexusTimeFormatHelper 			_nexusTimeFormatHelper;
	
	/// <summary>
	/// Stored by SetNexusMapData so UpdateTimerLabel can rebuild the title and remaining time later
	/// without the map.
	/// </summary>
	NexusMapEventDO _nexusEvent;
	string _nexusTitle;
    /// <summary>
    /// Raised from HandleRuneClicked with the slot's current RuneDO, which is null when the slot is
    /// empty.
    /// </summary>
    public Action<RuneDO> PlayerRuneClicked;
    public Action<RuneDO> OpponentRuneClicked;

    /// <summary>
    /// Assigned in the prefab; ShowUnitDetails, CloseUnitDetails and UnitDetailsEnabled treat a
    /// null container as absent.
    /// </summary>
    [SerializeField] iGUIContainer _unitDetailsContainer = null;
    [SerializeField] iGUIContainer _unitDetailsLocationContainer = null;
	[SerializeField] iGUILabel _unitDetailsVSNoteLabel = null; // hovering over a unit from your opponent's team
	[SerializeField] iGUILabel _unitDetailsMatchmakingNoteLabel = null; // hovering over your currently unlocked units
	[SerializeField] iGUIButton _unitDetailsCloseButton = null;
    [SerializeField] iGUIButton _unitDetailsCloseScrim = null;

    [SerializeField] iGUIContainer _runeDetailsContainer = null;
    [SerializeField] iGUIContainer _runeDetailsLocationContainer = null;
    [SerializeField] iGUIButton _runeDetailsCloseButton = null;
    [SerializeField] iGUIButton _runeDetailsCloseScrim = null;
    /// <summary>
    /// Set by UpdateExpirationLabel to the rune whose details are being shown.
    /// </summary>
    private RuneDO _currentRuneDO;
    /// <summary>
    /// Every texture SetRune loads is added here, so handles accumulate across calls until
    /// ReleaseRuneResources releases and clears them.
    /// </summary>
    private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();

	/// <summary>
	/// Position is 1-based within its side, Domain is null for an empty slot, and Highlight is set
	/// only for player slots.
	/// </summary>
	private class RuneSlot {
		public int Position;
		public bool IsOpponent;
		public RuneDO Domain;
		public iGUIImage Icon;
		public iGUIImage Highlight;
	}
	/// <summary>
	/// Capacity 6 matches the three player and three opponent slots that Awake adds.
	/// </summary>
	private List<RuneSlot> _runeSlots = new List<RuneSlot>(6);
	
	#region Unit Details
	/// <summary>
	/// Puts the same localized note on both note labels, wires both close controls to exitCallback,
	/// then instantiates the prefab into the location container and returns its elements. The note
	/// text and the close wiring each happen only when both of their targets are assigned.
	/// </summary>
	public UnitDetailsSmartElements SetupUnitDetails(UnityEngine.Object prefab, iGUIEventCallback exitCallback)
    {
        if (_unitDetailsVSNoteLabel != null && _unitDetailsMatchmakingNoteLabel != null) {
            string noteText = WebPlayerSettings.IsWebPlayerMode
                ? _lm.Localize(HOVER_MATCHMAKING_UNIT_DETAILS_NOTE_KEY)
                : _lm.Localize(MATCHMAKING_UNIT_DETAILS_NOTE_KEY);
            _unitDetailsVSNoteLabel.label.text = _unitDetailsMatchmakingNoteLabel.label.text = noteText;
		}

        if (_unitDetailsCloseButton != null && _unitDetailsCloseScrim != null) {
            _unitDetailsCloseButton.clickUpCallback = _unitDetailsCloseScrim.clickUpCallback = exitCallback;
        }
		return SmartObjectUtil.PushListItemWithAllocatedElement<UnitDetailsSmartElements>(_unitDetailsLocationContainer, prefab as GameObject);
	}

    /// <summary>
    /// Neither setter null-checks, so the matching label must be assigned in the prefab.
    /// </summary>
    public void SetUnitDetailsVSNoteState(bool showInfoOverlay) {
        this._unitDetailsVSNoteLabel.enabled = showInfoOverlay;
    }
	public void SetUnitDetailsMatchmakingNoteState(bool showInfoOverlay) {
		this._unitDetailsMatchmakingNoteLabel.enabled = showInfoOverlay;
	}

	/// <summary>
	/// Opacity is reset to 0 before the fade, so every call fades the panel in again from
	/// transparent over 0.2.
	/// </summary>
	public void ShowUnitDetails()
    {
        if (_unitDetailsContainer != null) {
            _unitDetailsContainer.enabled = true;
            _unitDetailsContainer.setOpacity(0.0f);
            _unitDetailsContainer.fadeTo(1.0f, 0.2f);
		}
	}

	/// <summary>
	/// Hides the panel at once, with no fade out.
	/// </summary>
	public void CloseUnitDetails()
    {
        if (_unitDetailsContainer != null) {
            _unitDetailsContainer.enabled = false;
        }
	}

    public bool UnitDetailsEnabled()
    {
        return _unitDetailsContainer != null && _unitDetailsContainer.enabled;
    }
	#endregion


    #region Rune Details
    /// <summary>
    /// Same wiring as SetupUnitDetails, without note text.
    /// </summary>
    public RuneDetailsSmartElements SetupRuneDetails(UnityEngine.Object prefab, iGUIEventCallback exitCallback)
    {
        if (_runeDetailsCloseButton != null && _runeDetailsCloseScrim != null) {
            _runeDetailsCloseButton.clickUpCallback = _runeDetailsCloseScrim.clickUpCallback = exitCallback;
        }
        return SmartObjectUtil.PushListItemWithAllocatedElement<RuneDetailsSmartElements>(_runeDetailsLocationContainer, (prefab as GameObject));
    }

    /// <summary>
    /// The expiration label is updated before the panel appears, so rune must not be null.
    /// </summary>
    public void ShowRuneDetails(RuneDO rune)
    {
		UpdateExpirationLabel(rune);
        if (_runeDetailsContainer != null) {
            _runeDetailsContainer.enabled = true;
            _runeDetailsContainer.setOpacity(0.0f);
            _runeDetailsContainer.fadeTo(1.0f, 0.2f);
        }
    }
	/// <summary>
	/// Remaining time is expiry minus server-adjusted now, clamped at 0: expiry 1000 and now 940
	/// give 60, while an already expired rune gives 0.
	/// </summary>
	private void UpdateExpirationLabel(RuneDO rune)
	{
		_currentRuneDO = rune;
		long secondsRemaining = _currentRuneDO.InventoryExpireTime - _domain.DeviceInfo.ServerAdjustedCurrentTime;
		secondsRemaining = Mathf.Max((int)secondsRemaining, 0);
		ExpirationLabel.label.text = TimeUtil.RelativeTimeString(secondsRemaining);
	}
    public void CloseRuneDetails()
    {
        if (_runeDetailsContainer != null) {
            _runeDetailsContainer.enabled = false;
        }
    }

    public bool RuneDetailsEnabled()
    {
        return _runeDetailsContainer != null && _runeDetailsContainer.enabled;
    }
    #endregion

	/// <summary>
	/// Both node reward methods only forward to the serialized MapNodeRewardsElements.
	/// </summary>
	public void DisplayMapNodeRewards( bool display )
	{
		_pveNodeRewards.ToggleDisplay( display );
	}

	public void SetMapNodeRewards( IQuestMapNodeRewardsDO rewards )
	{
		_pveNodeRewards.SetData( rewards );
	}

	void Awake()
	{
		DifficultyLabel.label.text = String.Empty;
		// Injection must come before PrepareRune, which uses _lm for the player rune tooltips.
		InjectorExtensions.Inject( this );
		// Call order sets positions: player runes 1 to 3, then opponent runes 1 to 3.
		PrepareRune( false, PlayerRune1, Rune1HighlightImage );
		PrepareRune( false, PlayerRune2, Rune2HighlightImage );
		PrepareRune( false, PlayerRune3, Rune3HighlightImage );
		PrepareRune( true, OpponentRune1 );
		PrepareRune( true, OpponentRune2 );
		PrepareRune( true, OpponentRune3 );
	}

	void PrepareRune(bool isOpponent, iGUIImage icon, iGUIImage highlight = null)
	{
		// Counts slots already registered on the same side, so the first player call gets Position
		// 1 and the third gets 3; the opponent side starts again at 1.
		int slotCount = _runeSlots.FindAll(slot => slot.IsOpponent == isOpponent).Count;
		var runeSlot = new RuneSlot() {
			Position = slotCount + 1,
			Icon = icon,
			Highlight = highlight,
			IsOpponent = isOpponent
		};
		// Only player icons get a tooltip, and all three share the same key.
		if (!isOpponent) {
			runeSlot.Icon.label.tooltip = _lm.Localize("HOVER_EQUIP_RUNE_1");
		}
		// Storing the slot on the icon lets HandleRuneClicked recover it from the clicked element.
		runeSlot.Icon.userData = runeSlot;
		runeSlot.Icon.clickCallback = HandleRuneClicked;
		_runeSlots.Add(runeSlot);
	}

	private void HandleRuneClicked(iGUIElement caller)
	{
		// The as-cast gives null for an element without a RuneSlot, and such clicks are ignored.
		RuneSlot runeSlot = caller.userData as RuneSlot;
		if (runeSlot != null) {
			if (!runeSlot.IsOpponent) {
				if (PlayerRuneClicked != null) {
					PlayerRuneClicked(runeSlot.Domain);
				}
			} else {
				if (OpponentRuneClicked != null) {
					OpponentRuneClicked(runeSlot.Domain);
				}
			}
		}
	}

	public void DisplayPlayerRunes( bool display )
	{
		PlayerRuneContainer.setEnabled( display );
	}

	public void SetPlayerRune(RuneDO rune, int index)
	{
		SetRune(index, false, rune);
	}

	/// <summary>
	/// Cost 0 shows the zero-cost button container, and any other cost shows the normal one. The
	/// format has sections positive;negative;zero, so 5 shows as "-5", -5 shows as "5" and 0 shows
	/// as "0".
	/// </summary>
	public void SetFightCost( int cost )
	{
		FightButtonContainer.setEnabled( cost != 0 );
		FightButtonZeroContainer.setEnabled( cost == 0 );
		FightPotionCost.label.text = cost.ToString( "-#;#;0" );
	}

	public void SetOpponentRune(RuneDO rune, int index)
	{
		SetRune(index, true, rune);
	}
	
	/// <summary>
	/// Find returns null when no slot matches the position and side.
	/// </summary>
	private RuneSlot GetRune(int position, bool isOpponent)
	{
		return _runeSlots.Find(slot => slot.Position == position && slot.IsOpponent == isOpponent );
	}
	
	private void SetRune(int index, bool isOpponent, RuneDO domain)
	{
		if (index < 0 || index > 3) {
			this.LogError("Not able to find the elements for the rune at index " + index);
			return;
		}
		
		// Slot positions are 1-based, so index 0 maps to Position 1.
		var runeSlot = GetRune(index + 1, isOpponent);
		runeSlot.Domain = domain;
		// Player slots always show, with an empty one using the add-rune texture, while opponent
		// slots show only when they hold a rune.
		var showSlot = domain != null || !isOpponent;
		if (showSlot) {
			ResourceCacheUtil.LoadTextureIntoIGUIImage(domain != null ? domain.Icon : "tex.add_rune_slot", runeSlot.Icon, _textureHandles);
		}
		runeSlot.Icon.setEnabled(showSlot);
		// The highlight is on only for an empty player slot while GetAvailableRuneCount is
		// nonzero, for example an empty slot with 2 runes available.
		if (runeSlot.Highlight != null) {
			// Only the player's slots have a highlight image
			runeSlot.Highlight.setEnabled(showSlot && domain == null && _domain.Runes.GetAvailableRuneCount() != 0);
		}
	}

	/// <summary>
	/// Also resets an empty player slot whose highlight no longer matches whether runes are
	/// available, because SetRune with null recomputes the highlight; opponent slots have no
	/// highlight, so only expiry clears them.
	/// </summary>
	private void UpdateRuneSlot(int index, bool isOpponent)
	{
		if (index < 0 || index > 3) {
			this.LogError("Not able to find the elements for the rune at index " + index);
			return;
		}
		
		var runeSlot = GetRune(index + 1, isOpponent);

		// Empty my slot once it expires
		if ((runeSlot.Domain != null && runeSlot.Domain.IsExpired) || ((runeSlot.Domain == null && runeSlot.Highlight != null) && runeSlot.Highlight.enabled != (_domain.Runes.GetAvailableRuneCount() != 0))) {
			SetRune(index, isOpponent, null);
		}
	}

	/// <summary>
	/// Only sides whose container is enabled are checked, each over indexes 0 to 2.
	/// </summary>
	private void UpdateRuneTimers()
	{
		if (PlayerRuneContainer.enabled) {
			for (int i = 0; i < 3; ++i) {
				UpdateRuneSlot( i, false );
			}
		}
		if (OpponentRuneContainer.enabled) {
			for (int i = 0; i < 3; ++i) {
				UpdateRuneSlot( i, true );
			}
		}
	}

	public void ReleaseRuneResources() {
		ResourceCacheUtil.ReleaseAndClearResourceHandles(_textureHandles);
	}

	public void DisplayMapNodeInfo( bool show )
	{
		InfoBlockContainer.setEnabled(show);
	}

	/// <summary>
	/// Produces "title (time)" from the values SetNexusMapData stored, so SetNexusMapData must run
	/// first.
	/// </summary>
	public void UpdateTimerLabel()
	{
		NodeTitleLabel.label.text = string.Format( "{0} ({1})", _nexusTitle, _nexusTimeFormatHelper.FormatNexusTimeString( _nexusEvent ) );
	}

	/// <summary>
	/// Nexus maps show no challenge label or mastery progress, so both are hidden after the title
	/// is set.
	/// </summary>
	public void SetNexusMapData( NexusMapDO map )
	{
		_nexusEvent = map.NexusEvent;
		_nexusTitle = _lm.Localize(map.TitleKey);
		UpdateTimerLabel();

		ChallenegeNodeLabel.enabled = false;
		ProgressContainer.enabled = false;
	}

	/// <summary>
	/// Sets the node data for a PVE Node
	/// </summary>
	/// <param name="map">Quest maps.</param>
	/// <param name="selectedNode">Selected node.</param>
	public void SetNodeData( IQuestMapDO map, IQuestMapNodeDO selectedNode)
	{
		// A node is unlocked when its step has been reached: step 4 with CurrentNodeStep 3 is
		// locked, and step 3 is unlocked.
		bool isUnlocked = selectedNode.Step <= map.CurrentNodeStep;

		ChallenegeNodeLabel.setEnabled(selectedNode.IsGrindNode);
		ChallenegeNodeLabel.label.text = selectedNode.NodeCTA;
		NodeTitleLabel.label.text = selectedNode.NodeName;
		ProgressContainer.setEnabled(!selectedNode.IsGrindNode);
		
		// if unlocked, show dynamic mastery progress bars/text
		OldWinsBar.setEnabled(isUnlocked && !selectedNode.IsGrindNode);
		NewWinsBar.setEnabled(isUnlocked && !selectedNode.IsGrindNode);

		// Grind nodes don't have a mastery
		if(selectedNode.IsGrindNode)
		{
			MasteryProgressLabel.label.text = string.Empty;
		}
		else if(selectedNode.WinsToMaster>0)
		{
			// set Mastery progress bar min/max
			OldWinsBar.min = NewWinsBar.min = 0;
			// Both bars share the range 0 to WinsToMaster and the same value, for example 2 of 5
			// wins.
			OldWinsBar.max = NewWinsBar.max = selectedNode.WinsToMaster;			
			OldWinsBar.value = NewWinsBar.value = selectedNode.Wins;

			if(selectedNode.Wins>=selectedNode.WinsToMaster) 
			{
				MasteryProgressLabel.label.text = _lm.Localize("PVE_NODE_MASTERED"); 
			}
			else if(selectedNode.Wins==0) 
			{
				MasteryProgressLabel.label.text = _lm.Localize("PVE_UNLOCKED"); 
			}
			else
			{
				MasteryProgressLabel.label.text = _lm.LocalizeAndFormat("BUTTON_BATTLERESULTS_MASTERYPROGRESS", new object[] { selectedNode.Wins, selectedNode.WinsToMaster});
			}
					
			// Update progress bars. No progress bars if all zeros.
			OldWinsBar.setEnabled(OldWinsBar.value > OldWinsBar.min);
			NewWinsBar.setEnabled(NewWinsBar.value > NewWinsBar.min);
		}
		
		// This runs after the mastery text is chosen, so a locked node shows the locked text
		// whatever its wins.
		if(!isUnlocked){ MasteryProgressLabel.label.text = _lm.Localize("PVE_NODE_NODE_LOCKED"); }

		// The reward image shows only while mastery is in progress on an unlocked, non-grind node,
		// for example 2 of 5 wins; it stays hidden at 0 wins or at 5 of 5.
		MasteryRewardImage.setEnabled(isUnlocked && selectedNode.Wins > 0 && (selectedNode.Wins < selectedNode.WinsToMaster) && !selectedNode.IsGrindNode);
	}

	/// <summary>
	/// A difficulty other than EASY, MEDIUM or HARD passes an empty string into DIFFICULTY_STRING.
	/// </summary>
	public void SetDifficultSquadDifficulty(Protos.Difficulty difficulty)
	{
		// Set our difficulty
		DifficultyLabel.label.text = _lm.LocalizeAndFormat("DIFFICULTY_STRING", new object[]{ 
			difficulty == Protos.Difficulty.EASY ? _lm.Localize("PVE_COLORED_EASY") : 
			difficulty == Protos.Difficulty.MEDIUM ? _lm.Localize("PVE_COLORED_MEDIUM")  : 
			difficulty == Protos.Difficulty.HARD ? _lm.Localize("PVE_COLORED_HARD") : 
			string.Empty});
	}

	/// <summary>
	/// Polls the rune slots every frame so expirations and rune availability changes show without
	/// an explicit refresh call.
	/// </summary>
	void Update()
	{
		UpdateRuneTimers();
	}
}
