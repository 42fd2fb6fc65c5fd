/*
 * Fetches the matchmaking reward smart object pool by name and caches it, so once the first lookup
 * has returned, later calls get the cached pool passed to their callback at once.
 */
using System;

public class RewardSmartElementPoolHelper
{
	#region vars
	private static readonly string MATCHMAKING_REWARD_SMART = "MatchmakingRewardSmart";
	private SmartObjectPool _pool = null;
	#endregion

	public void GetInstance(Action<SmartObjectPool> callback)
	{
		// Until the first lookup's callback has run, _pool is still null, so calls made in that
		// window each start a lookup of their own.
		if (_pool != null)
		{
			callback(_pool);
			return;
		}

		SmartObjectPool.GetOrCreateSmartObjectPool(MATCHMAKING_REWARD_SMART, (SmartObjectPool pool) => {
			_pool = pool;
			callback(_pool);
		});
	}
}
