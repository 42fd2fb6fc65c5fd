/// <summary>
/// The elements the first-time-user tutorial can point at and highlight.
/// </summary>
public enum FtueHighlightedElements
{
    /// <summary>
    /// First member, so it is 0 and the enum's default value, meaning no element is highlighted.
    /// </summary>
    None,
    /// <summary>
    /// Members have no explicit values, so each one's number follows its place in this list;
    /// inserting one in the middle shifts every later member's number.
    /// </summary>
    BattleMatchmakingScreen_FightButton,
    BattleMatchmakingScreen_RetreatButton,
    BattleResultsPopup_NextQuestButton,
    BattleResultsPopup_StoreButton,
    BattleScreen_VictoryScreenTap,
    ConsumeScreen_HomeButton,
    EditFormation_CombineButton,
    EditFormation_NewUnitButton,
    EditFormation_QuestButton,
    EditFormation_RuneButton,
    Encyclopedia_CloseButton,
    FortifyScreen_ApplyButton,
    FortifyScreen_ChildSlot,
    FortifyScreen_ParentSlot,
    LeaderboardPopup_CloseButton,
    LeaderboardScreen_CloseButton,
    MainScreen_LeaderboardButton,
    MainScreen_QuestButton,
    MainScreen_StaminaBar,
    MainScreen_StoreButton,
    PackOpenScreen_ConsumeButton,
    PackOpenScreen_NextButton,
    PackOpenScreen_RuneIcon,
    PackOpenScreen_SquadButton,
    PromoteScreen_HomeButton,
    PveMapScreen_EnergyBar,
    PveMapScreen_EnterButton,
    PveMapScreen_HomeButton,
    PveMapScreen_MasteryBar,
    RuneDetails_RunePanelButton,
    RuneScreen_ActivateButton,
    RuneScreen_ActiveRuneLocation,
    RuneScreen_NewRuneButton,
    RuneScreen_SquadButton,
    StoreTabsPopup_BronzePack,
    StoreTabsPopup_BronzePackButton,
    StoreTabsPopup_ConsumePack,
    StoreTabsPopup_ConsumePackButton,
    StoreTabsPopup_GoldPack,
    StoreTabsPopup_GoldPackButton,
    StoreTabsPopup_SilverPack,
    StoreTabsPopup_SilverPackButton,
    StoreTabsScreen_BronzePack,
    StoreTabsScreen_BronzePackButton,
    StoreTabsScreen_GoldPack,
    StoreTabsScreen_GoldPackButton,
    StoreTabsScreen_SilverPack,
    StoreTabsScreen_SilverPackButton,
    TrainingScreen_CombineButton,
    TrainingScreen_ConsumeButton,
    TrainingScreen_SquadButton,
    /// <summary>
    /// The trailing comma lets a new member be added after this one without touching this line.
    /// </summary>
    UnitDetails_UnitPanelButton,
}

/// <summary>
/// The elements the tutorial hides while it runs.
/// </summary>
public enum FtueHiddenElements
{
    /// <summary>
    /// Like the highlight list, 0 is None, meaning nothing is hidden.
    /// </summary>
    None,
    /// <summary>
    /// These two share names with members of FtueHighlightedElements and, because both lists start
    /// with None, the same numbers 1 and 2, yet the two enums are separate types.
    /// </summary>
    BattleMatchmakingScreen_FightButton,
    BattleMatchmakingScreen_RetreatButton,
}
