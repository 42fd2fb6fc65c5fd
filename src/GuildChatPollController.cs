using UnityEngine;

/// <summary>
/// Asks the server for new guild chat and event messages while the player is a guild member:
/// often while the chat popup is on screen (ChangeOnScreen), seldom otherwise, so the main
/// screen's chat badge can count unread messages. A message sent from the chat popup brings the
/// new messages back with it, so it counts as a poll (ManuallyPolled).
/// </summary>
public class GuildChatPollController : MonoBehaviour, ILoggable
{
    private const float ON_SCREEN_POLL_INTERVAL_SECONDS = 5f;
    private const float OFF_SCREEN_POLL_INTERVAL_SECONDS = 60f;

    [Inject]
    private Domain _domain;
    [Inject]
    private GuildHelper _guildHelper;
    [Inject]
    private UpdateGuildMessagesService _updateGuildMessagesService;

    private bool _onScreen;
    // Time of the last poll; the first poll is due as soon as the player is a member.
    private float _lastPollTime = float.NegativeInfinity;

    public void ChangeOnScreen(bool onScreen)
    {
        _onScreen = onScreen;
    }

    public void ManuallyPolled()
    {
        _lastPollTime = Time.time;
    }

    private void Update()
    {
        if (_domain == null || _domain.Player.Guild == null || !_guildHelper.IsPlayerAGuildMember())
        {
            return;
        }

        float interval = _onScreen ? ON_SCREEN_POLL_INTERVAL_SECONDS : OFF_SCREEN_POLL_INTERVAL_SECONDS;
        if (Time.time - _lastPollTime < interval)
        {
            return;
        }

        _lastPollTime = Time.time;
        _updateGuildMessagesService.Call(new ServiceActions
                                         {
                                             Failed = (error) => this.LogWarning("Guild chat poll failed: " + error)
                                         },
                                         new Protos.GuildMessagesRequest
                                         {
                                             LastKnownMessageTime = _domain.GuildChatDO.LastMessageTimestamp
                                         });
    }
}
