using iGUI;
using UnityEngine;

/// <summary>
/// Elements of the top bar (GlobalTopUiV): home button, level and XP, energy and stamina bars, currencies and trophies.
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
    public iGUILabel LevelLabel;

    [HideInInspector]
    public iGUIProgressBar XpBarElement;

    [HideInInspector]
    public iGUIButton EnergyButton;

    [HideInInspector]
    public iGUIImage EnergyFrame;

    [HideInInspector]
    public iGUIImage EnergySelected;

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

    public void OnEnergyChange(float energy)
    {
        EnergyBarElement.value = energy;
        EnergyBarFXElement.value = energy;
    }

    public void OnStaminaChange(float stamina)
    {
        StaminaBarElement.value = stamina;
        StaminaBarFXElement.value = stamina;
    }

    /// <summary>
    /// Shows the new premium currency amount; showGain marks a gain (the bar's effect).
    /// </summary>
    public void OnPremiumCurrencyChange(int premiumCurrency, bool showGain)
    {
        PremiumQuantityLabel.label.text = premiumCurrency.ToString();
    }

}
