using System;
using UnityEngine;
using iGUI;

/// <summary>
/// The battle screen's elements: team health bars, round counter, battle messages, rune rows,
/// initiative display, the end-of-battle summary and the continue, skip and fast-forward buttons.
/// </summary>
public class BattleScreenElements : Elements
{
    public iGUIWindow battleWindow;
    public iGUIContainer combatTextContainer;

    // Team health bars; a value of 100 is full health.
    public iGUIContainer LeftBarContainer;
    public iGUIContainer RightBarContainer;
    public iGUIProgressBar LeftHealthBar;
    public iGUIProgressBar RightHealthBar;

    // Names and guilds.
    public iGUIContainer PlayerNameAndGuildContainer;
    public iGUIContainer OpponentNameAndGuildContainer;
    public iGUILabel PlayerNameLabel;
    public iGUILabel OpponentNameLabel;
    public iGUILabel PlayerNameGuildLabel;
    public iGUILabel OpponentNameGuildLabel;
    public iGUILabel PlayerGuildLabel;
    public iGUILabel OpponentGuildLabel;
    public iGUIImage PlayerGuildEmblem;
    public iGUIImage OpponentGuildEmblem;
    public iGUILabel NameVSLabel;

    // Round counter and initiative.
    public iGUIContainer CounterContainer;
    public iGUILabel CounterLabel;
    public iGUIContainer InitiativeContainer;
    public iGUILabel InitiativeLabel;
    public iGUIImage InitiativeIcon;
    public iGUIImage InitiativeImage;

    // Pre-battle and event messages.
    public iGUIContainer battleMessageContainer;
    public iGUILabel battleTextLabel;
    public iGUIImage EventBackgroundImage;
    public iGUILabel EventBattleTextLabel;
    public iGUIContainer BattleScreen_UnitPortraitsContainer;
    public iGUIImage[] UnitPortraits;

    // Action messages: the actor's and one for each team.
    public iGUIContainer ActorMessage;
    public iGUILabel MessageLabelActor;
    public iGUILabel MessageBonusLabelActor;
    public iGUIImage MessageImageActor;
    public iGUIContainer TeamOneMessage;
    public iGUILabel MessageLabelOne;
    public iGUILabel MessageBonusLabelOne;
    public iGUIImage MessageImageOne;
    public iGUIContainer TeamTwoMessage;
    public iGUILabel MessageLabelTwo;
    public iGUILabel MessageBonusLabelTwo;
    public iGUIImage MessageImageTwo;

    // Runes in play.
    public iGUIContainer playerRuneContainer;
    public iGUIContainer opponentRuneContainer;

    // Bonus gold won during the battle.
    public iGUIContainer PlayerGoldCounterContainer;
    public iGUIImage PlayerGoldImage;
    public iGUILabel PlayerGoldLabel;

    // End-of-battle summary.
    public iGUIContainer BattleSummaryContainer;
    public iGUILabel TapToContinueLabel;
    public iGUILabel DamageDealtLabel;
    public iGUILabel PlayerDamageDealtLabel;
    public iGUILabel OpponentDamageDealtLabel;
    public iGUILabel MVPLabel;
    public iGUILabel PlayerMVPLabel;
    public iGUILabel OpponentMVPLabel;
    public iGUILabel CritHitsLabel;
    public iGUILabel PlayerCritHitsLabel;
    public iGUILabel OpponentCritHitsLabel;
    public iGUILabel StartingHealthLabel;
    public iGUILabel PlayerStartingHealthLabel;
    public iGUILabel OpponentStartingHealthLabel;
    public iGUILabel FactionHitsLabel;
    public iGUILabel PlayerFactionHitsLabel;
    public iGUILabel OpponentFactionHitsLabel;
    public iGUILabel SurvivorsLabel;
    public iGUILabel PlayerSurvivorsLabel;
    public iGUILabel OpponentSurvivorsLabel;

    // Defeat tip.
    public iGUIContainer DefeatTipContainer;
    public iGUIImage DefeatTipImage;
    public iGUILabel DefeatTipLabel;

    // Buttons.
    public iGUIButton ContinueButton;
    public iGUIButton SkipButton;
    public iGUIToggleButton FastForwardButton;

    private Action _continueButtonOnClick;

    public float LeftHealthBarValue
    {
        get { return LeftHealthBar.value; }
        set { LeftHealthBar.value = value; }
    }

    public float RightHealthBarValue
    {
        get { return RightHealthBar.value; }
        set { RightHealthBar.value = value; }
    }

    public bool ContinueButtonEnabled
    {
        get { return ContinueButton.enabled; }
        set { ContinueButton.setEnabled(value); }
    }

    /// <summary>
    /// What a tap on the continue button does; a new action replaces the last.
    /// </summary>
    public Action ContinueButtonOnClick
    {
        get { return _continueButtonOnClick; }
        set
        {
            _continueButtonOnClick = value;
            ContinueButton.clickCallback = caller =>
            {
                if (_continueButtonOnClick != null)
                {
                    _continueButtonOnClick();
                }
            };
        }
    }

    /// <summary>
    /// Flies a burst of coins between two screen points (the stand-in draws no particles; the gold
    /// label shows the running total).
    /// </summary>
    public void CurrencyParticleAnimation(Vector2 start, Vector2 end, bool loop)
    {
    }
}
