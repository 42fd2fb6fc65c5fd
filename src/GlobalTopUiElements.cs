using iGUI;
using UnityEngine;

/// <summary>
/// Elements of the top bar (GlobalTopUiV): home and options buttons, level and XP, energy and stamina, currencies, trophies, banners and leaderboard position, and the heroes navigation bar.
/// </summary>
public class GlobalTopUiElements : Elements
{
    [HideInInspector]
    public iGUIImage Background;

    [HideInInspector]
    public iGUIContainer CurrencyOnlyOverlay;

    [HideInInspector]
    public iGUIButton HomeButton;

    [HideInInspector]
    public iGUILabel HomeButtonLabel;

    [HideInInspector]
    public iGUIButton OptionsButton;

    [HideInInspector]
    public iGUIImage ProgressBarFrame;

    [HideInInspector]
    public iGUILabel LevelLabel;

    [HideInInspector]
    public iGUIProgressBar XpBarElement;

    [HideInInspector]
    public iGUILabel XPAmountLabel;

    [HideInInspector]
    public iGUIButton XPStatCardButton;

    [HideInInspector]
    public iGUIButton EnergyButton;

    [HideInInspector]
    public iGUIImage EnergyFrame;

    [HideInInspector]
    public iGUIImage EnergySelected;

    [HideInInspector]
    public iGUIImage EnergyFtueGlow;

    [HideInInspector]
    public iGUIProgressBar EnergyBarElement;

    [HideInInspector]
    public iGUIProgressBar EnergyBarFXElement;

    [HideInInspector]
    public iGUIButton StaminaButton;

    [HideInInspector]
    public iGUIImage StaminaFrame;

    [HideInInspector]
    public iGUIImage StaminaSelected;

    [HideInInspector]
    public iGUIImage StaminaFtueGlow;

    [HideInInspector]
    public iGUIProgressBar StaminaBarElement;

    [HideInInspector]
    public iGUIProgressBar StaminaBarFXElement;

    [HideInInspector]
    public iGUIContainer PremiumCurrencyContainer;

    [HideInInspector]
    public iGUIButton PremiumCurrencyButton;

    [HideInInspector]
    public iGUIImage PremiumCurrencyIcon;

    [HideInInspector]
    public iGUIImage PremiumCurrencyIconSelected;

    [HideInInspector]
    public iGUILabel PremiumQuantityLabel;

    [HideInInspector]
    public iGUIButton SoftCurrencyButton;

    [HideInInspector]
    public iGUIImage SoftCurrencyIcon;

    [HideInInspector]
    public iGUIImage SoftCurrencyIconSelected;

    [HideInInspector]
    public iGUILabel SoftQuantityLabel;

    [HideInInspector]
    public iGUIContainer TrophyCurrencyContainer;

    [HideInInspector]
    public iGUIButton TrophiesButton;

    [HideInInspector]
    public iGUIImage TrophiesIcon;

    [HideInInspector]
    public iGUIImage TrophiesIconSelected;

    [HideInInspector]
    public iGUILabel TrophyQuantityLabel;

    [HideInInspector]
    public iGUIContainer TrophiesBadgeContainer;

    [HideInInspector]
    public iGUIImage TrophiesBadgeImageUp;

    [HideInInspector]
    public iGUIImage TrophiesBadgeImageDown;

    [HideInInspector]
    public iGUIButton BannersButtonTopUI;

    [HideInInspector]
    public iGUIImage BannersIcon;

    [HideInInspector]
    public iGUIImage BannersIconSelected;

    [HideInInspector]
    public iGUILabel BannerQuantityLabel;

    [HideInInspector]
    public iGUILabel BannerRankLabel;

    [HideInInspector]
    public iGUIContainer LeaderboardPositionContainer;

    [HideInInspector]
    public iGUIImage LeaderboardPositionIcon;

    [HideInInspector]
    public iGUILabel LeaderboardPositionLabel;

    [HideInInspector]
    public iGUIContainer HeroesNavButtonContainer;

    [HideInInspector]
    public HeroesScreensNavSmartElements HeroesNavBar;

    /// <summary>
    /// The longest a currency count-up may take, in seconds.
    /// </summary>
    public float MaxDurationForCurrencyAnimation = 1f;

    /// <summary>
    /// While set, changes show at once instead of counting up.
    /// </summary>
    [System.NonSerialized]
    public bool BypassAnimation;

    private bool _homeActive = true;

    /// <summary>
    /// Whether the home button is shown and takes clicks.
    /// </summary>
    public bool HomeActive
    {
        get { return _homeActive; }
        set
        {
            _homeActive = value;
            HomeButton.setEnabled(value);
        }
    }

    public void UpdateEnergyAndStamina(int energy, int stamina)
    {
        EnergyBarElement.value = energy;
        StaminaBarElement.value = stamina;
    }

    /// <summary>
    /// The older top bar (GlobalTopUi) moves each bar and its effect bar to the new amount; the
    /// fill effect between them is drawn animation.
    /// </summary>
    public void OnEnergyChange(float energy)
    {
        EnergyBarElement.value = EnergyBarFXElement.value = energy;
    }

    public void OnStaminaChange(float stamina)
    {
        StaminaBarElement.value = StaminaBarFXElement.value = stamina;
    }

    public void OnPremiumCurrencyChange(int amount, bool gain)
    {
        OnCurrencyChange(amount, gain, new Vector2(Screen.width / 2.0f, Screen.height / 2.0f), true);
    }

    /// <summary>
    /// Shows a new premium (or soft) currency amount. The count-up from the spawn point is drawn
    /// animation; the amount shown is the new one either way.
    /// </summary>
    public void OnCurrencyChange(int amount, bool animate, Vector2 spawnSource, bool premium)
    {
        (premium ? PremiumQuantityLabel : SoftQuantityLabel).label.text = amount.ToString();
    }

    /// <summary>
    /// The sparkle over the XP bar when the player gains XP (drawn effect only).
    /// </summary>
    public void PlayXPCelebrationSparkle()
    {
    }

    /// <summary>
    /// Dims the bar while the tutorial points at something else (fade), or shows it fully again.
    /// </summary>
    public void FadeForFtue(bool fade, float duration, float toOpacity)
    {
        GetComponent<iGUIRoot>().opacity = fade ? toOpacity : 1f;
    }

}
