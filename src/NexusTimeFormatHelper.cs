/// <summary>
/// Builds localized countdown text for a nexus map event. Both methods show the unlock countdown
/// when the event is time-gated and unlocked, and the overall time remaining otherwise. The hub
/// variant also returns expiry text, and for run-gated unlocked events it adds the number of runs
/// left, with or without a disclaimer. FormatNexusTimeString returns only the bare time, with
/// negative values clamped to zero. Expiry is judged from TimeRemaining alone, so an event with
/// zero TimeRemaining reads as expired even if UnlockTimeRemaining is positive. The time-gated and
/// run-gated flags are checked separately, so an event that is both gets the unlock time plus a run
/// count. A run count of exactly 1 picks the singular key and passes only the time; any other
/// count, including 0, picks the plural key and passes the count as a second argument.
/// </summary>
public class NexusTimeFormatHelper
{
	private static readonly string PVE_HUB_NEXUS_TIME_REMAINING = "PVE_HUB_NEXUS_TIME_REMAINING";

	private static readonly string PVE_HUB_NEXUS_TIME_AND_ONE_RUN_REMAINING_NO_DISCLAIMER = "PVE_HUB_NEXUS_TIME_AND_ONE_RUN_REMAINING_NO_DISCLAIMER";

	private static readonly string PVE_HUB_NEXUS_TIME_AND_MULTIPLE_RUNS_REMAINING_NO_DISCLAIMER = "PVE_HUB_NEXUS_TIME_AND_MULTIPLE_RUNS_REMAINING_NO_DISCLAIMER";

	private static readonly string PVE_HUB_NEXUS_TIME_AND_ONE_RUN_REMAINING_WITH_DISCLAIMER = "PVE_HUB_NEXUS_TIME_AND_ONE_RUN_REMAINING_WITH_DISCLAIMER";

	private static readonly string PVE_HUB_NEXUS_TIME_AND_MULTIPLE_RUNS_REMAINING_WITH_DISCLAIMER = "PVE_HUB_NEXUS_TIME_AND_MULTIPLE_RUNS_REMAINING_WITH_DISCLAIMER";

	private static readonly string PVE_HUB_NEXUS_TIME_EXPIRED = "PVE_HUB_NEXUS_TIME_EXPIRED";

	[Inject]
	private LocalizationManager _lm;

	public string FormatNexusHubTimeString(NexusMapEventDO nexusEvent, bool includeDisclaimer = false)
	{
		if (nexusEvent.TimeRemaining <= 0L)
		{
			return _lm.Localize(PVE_HUB_NEXUS_TIME_EXPIRED);
		}
		string text;
		if (nexusEvent.IsUnlockableAndTimeGated && nexusEvent.IsUnlocked)
		{
			text = TimeUtil.ShortTimeString(nexusEvent.UnlockTimeRemaining);
		}
		else
		{
			text = TimeUtil.ShortTimeString(nexusEvent.TimeRemaining);
		}
		if (nexusEvent.IsUnlockableAndRunGated && nexusEvent.IsUnlocked)
		{
			if (includeDisclaimer)
			{
				if (nexusEvent.RemainingRuns == 1)
				{
					return _lm.LocalizeAndFormat(PVE_HUB_NEXUS_TIME_AND_ONE_RUN_REMAINING_WITH_DISCLAIMER, text);
				}
				return _lm.LocalizeAndFormat(PVE_HUB_NEXUS_TIME_AND_MULTIPLE_RUNS_REMAINING_WITH_DISCLAIMER, text, nexusEvent.RemainingRuns);
			}
			if (nexusEvent.RemainingRuns == 1)
			{
				return _lm.LocalizeAndFormat(PVE_HUB_NEXUS_TIME_AND_ONE_RUN_REMAINING_NO_DISCLAIMER, text);
			}
			return _lm.LocalizeAndFormat(PVE_HUB_NEXUS_TIME_AND_MULTIPLE_RUNS_REMAINING_NO_DISCLAIMER, text, nexusEvent.RemainingRuns);
		}
		return _lm.LocalizeAndFormat(PVE_HUB_NEXUS_TIME_REMAINING, text);
	}

	public string FormatNexusTimeString(NexusMapEventDO nexusEvent)
	{
		long secondsRemaining;
		if (nexusEvent.IsUnlockableAndTimeGated && nexusEvent.IsUnlocked)
		{
			secondsRemaining = nexusEvent.UnlockTimeRemaining;
		}
		else
		{
			secondsRemaining = nexusEvent.TimeRemaining;
		}
		return TimeUtil.ShortTimeString((secondsRemaining > 0) ? secondsRemaining : 0);
	}
}
