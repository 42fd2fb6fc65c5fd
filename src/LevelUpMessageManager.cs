using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// After the player levels up, shows the tutorial message of a feature that the new level opens
/// (consume, fortify), once for each level.
/// </summary>
public class LevelUpMessageManager : ILoggable
{
    private const string LAST_LEVEL_SHOWN_KEY = "LevelUpMessageLastLevelShown";

    [Inject]
    private Domain _domain;

    [Inject]
    private LocalPrefs _localPrefs;

    private List<LevelUpTutorialMessage> Messages()
    {
        return new List<LevelUpTutorialMessage>
        {
            new LevelUpTutorialMessage { Level = _domain.Player.ConsumeFeatureUnlockLevel, LocString = "LEVEL_UP_MESSAGE_CONSUME", ButtonLocString = "LEVEL_UP_MESSAGE_CONSUME_BUTTON", GameStateToGoTo = LevelUpTransitionScreen.LUTS_Consume },
            new LevelUpTutorialMessage { Level = _domain.Player.FortifyFeatureUnlockLevel, LocString = "LEVEL_UP_MESSAGE_FORTIFY", ButtonLocString = "LEVEL_UP_MESSAGE_FORTIFY_BUTTON", GameStateToGoTo = LevelUpTransitionScreen.LUTS_FortifyScreen }
        };
    }

    /// <summary>
    /// The message of the player's level when it has not been shown yet, else null.
    /// </summary>
    public LevelUpTutorialMessage ShouldWeShowLevelUpMessage()
    {
        int level = _domain.Player.Level;
        if (level <= _localPrefs.GetInt(LAST_LEVEL_SHOWN_KEY, 0))
        {
            return null;
        }
        return Messages().Find(message => message.Level == level);
    }

    /// <summary>
    /// Shows the message of the player's level; skipActionCallback gets true when the player goes
    /// to the message's screen and false when the message is closed.
    /// </summary>
    public void ShowLevelUpMessage(Action<bool> skipActionCallback)
    {
        LevelUpTutorialMessage message = ShouldWeShowLevelUpMessage();
        if (message == null)
        {
            return;
        }
        _localPrefs.SetInt(LAST_LEVEL_SHOWN_KEY, message.Level);

        Hashtable transitionInfo = new Hashtable();
        transitionInfo.Add(LevelUpTutorialMessagePopupView.CURRENT_LEVEL_UP_MESSAGE_INFO_KEY, message);
        transitionInfo.Add(LevelUpTutorialMessagePopupView.SKIP_ACTION_CALLBACK_INFO_KEY, skipActionCallback);
        UIC.ShowView<LevelUpTutorialMessagePopupView>(transitionInfo);
    }
}
