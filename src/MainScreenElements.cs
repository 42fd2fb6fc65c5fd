/*
 * Holds references to the iGUI elements of the main screen so that other code can reach each one
 * by field. All fields are public and hidden from the Unity inspector. The class has fields only
 * and no logic, so nothing here sets or shows any of them.
 */
using iGUI;
using UnityEngine;

/// <summary>
/// Elements of the main screen (MainScreenV): the store, heroes, quest, battle, leaderboard, ally, guild and news buttons with their badges, the options and debug buttons, and the news ticker.
/// </summary>
public class MainScreenElements : Elements
{
    /// <summary>
    /// Six caption labels come first, ahead of the button groups, and nothing here ties a label to
    /// its button.
    /// </summary>
    [HideInInspector]
    public iGUILabel StoreLabel;

    [HideInInspector]
    public iGUILabel HistoryLabel;

    [HideInInspector]
    public iGUILabel HeroesLabel;

    [HideInInspector]
    public iGUILabel PVELabel;

    [HideInInspector]
    public iGUILabel BattleLabel;

    [HideInInspector]
    public iGUILabel AllyLabel;

    /// <summary>
    /// From here on, each button is followed by its badge: a container to show or hide, plus either
    /// a label for its text or a pair of Up and Down images.
    /// </summary>
    [HideInInspector]
    public iGUIButton BuiStoreButtonElement;

    [HideInInspector]
    public iGUIContainer StoreBadgeContainer;

    [HideInInspector]
    public iGUILabel StoreBadgeLabel;

    [HideInInspector]
    public iGUIButton BuiHeroesButtonElement;

    [HideInInspector]
    public iGUIContainer HeroesBadgeContainer;

    [HideInInspector]
    public iGUILabel HeroesBadgeLabel;

    [HideInInspector]
    public iGUIButton BuiPveButtonElement;

    [HideInInspector]
    public iGUIContainer PveBadgeContainer;

    [HideInInspector]
    public iGUILabel PveBadgeLabel;

    [HideInInspector]
    public iGUIImage QuestGlowImage;

    [HideInInspector]
    public iGUIButton BuiPvpButtonElement;

    [HideInInspector]
    public iGUIContainer PvpBadgeContainer;

    [HideInInspector]
    public iGUILabel PvpBadgeLabel;

    /// <summary>
    /// The banner badge has no button in this class, only a container and its two images.
    /// </summary>
    [HideInInspector]
    public iGUIContainer BannerBadgeContainer;

    [HideInInspector]
    public iGUIImage BannerBadgeImageUp;

    [HideInInspector]
    public iGUIImage BannerBadgeImageDown;

    /// <summary>
    /// The leaderboard button has three badges: a plain one and a trophy one, each with Up and Down
    /// images, and a mission one with a label.
    /// </summary>
    [HideInInspector]
    public iGUIButton BuiLeaderboardButtonElement;

    [HideInInspector]
    public iGUIContainer LeaderboardBadgeContainer;

    [HideInInspector]
    public iGUIImage LeaderboardBadgeImageUp;

    [HideInInspector]
    public iGUIImage LeaderboardBadgeImageDown;

    [HideInInspector]
    public iGUIContainer LeaderboardTrophyBadgeContainer;

    [HideInInspector]
    public iGUIImage LeaderboardTrophyBadgeImageUp;

    [HideInInspector]
    public iGUIImage LeaderboardTrophyBadgeImageDown;

    [HideInInspector]
    public iGUIContainer LeaderboardMissionBadgeContainer;

    [HideInInspector]
    public iGUILabel LeaderboardMissionBadgeLabel;

    [HideInInspector]
    public iGUIButton BuiAllyButtonElement;

    [HideInInspector]
    public iGUIContainer AllyBadgeContainer;

    [HideInInspector]
    public iGUILabel AllyBadgeLabel;

    /// <summary>
    /// The guild button and the guild chat button each come as an enabled and a disabled
    /// container-and-button pair, with one badge for each pair.
    /// </summary>
    [HideInInspector]
    public iGUIContainer EnabledGuildButtonContainer;

    [HideInInspector]
    public iGUIButton EnabledGuildButtonElement;

    [HideInInspector]
    public iGUIContainer DisabledGuildButtonContainer;

    [HideInInspector]
    public iGUIButton DisabledGuildButtonElement;

    [HideInInspector]
    public iGUIContainer GuildBadgeContainer;

    [HideInInspector]
    public iGUILabel GuildBadgeLabel;

    [HideInInspector]
    public iGUIContainer EnabledGuildChatButtonContainer;

    [HideInInspector]
    public iGUIButton EnabledGuildChatButtonElement;

    [HideInInspector]
    public iGUIContainer DisabledGuildChatButtonContainer;

    [HideInInspector]
    public iGUIButton DisabledGuildChatButtonElement;

    [HideInInspector]
    public iGUIContainer GuildChatBadgeContainer;

    [HideInInspector]
    public iGUILabel GuildChatBadgeLabel;

    [HideInInspector]
    public iGUIButton NewsFeedButtonElement;

    [HideInInspector]
    public iGUIContainer NewsFeedBadgeContainer;

    [HideInInspector]
    public iGUILabel NewsFeedBadgeLabel;

    /// <summary>
    /// The ticker is made of an outer container, a fade container, a button, an image, a title and
    /// a timer label.
    /// </summary>
    [HideInInspector]
    public iGUIContainer MainScreen_TickerContainer;

    [HideInInspector]
    public iGUIContainer MainScreen_TickerFadeContainer;

    [HideInInspector]
    public iGUIButton MainScreen_TickerButton;

    [HideInInspector]
    public iGUIImage MainScreen_TickerImage;

    [HideInInspector]
    public iGUILabel MainScreen_TickerTitle;

    [HideInInspector]
    public iGUILabel MainScreen_TickerTimer;

    /// <summary>
    /// The options and debug buttons come next, then two images that stand apart from the buttons:
    /// ProcessingPaymentImage and MainScreenFtueScrim.
    /// </summary>
    [HideInInspector]
    public iGUIButton optionsButton;

    [HideInInspector]
    public iGUIButton DebugMenuButton;

    [HideInInspector]
    public iGUIImage ProcessingPaymentImage;

    [HideInInspector]
    public iGUIImage MainScreenFtueScrim;
}
