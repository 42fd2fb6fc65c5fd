/*
 * Converts runes between the protocol message and the domain object, orders runes for display, and
 * reports rune expirations to telemetry. It also keeps the latest reported inventory expiry time
 * in local preferences.
 */
using System;
using System.Collections.Generic;
using Protos;

public class RuneUtil
{
	#region vars
	public const string EMPTY_RUNE_SLOT_ASSET = "tex.empty_rune_slot";
    public const string ADD_RUNE_SLOT_ASSET = "tex.add_rune_slot";
    private const string LAST_REPORTED_RUNE_EXPIRATION_KEY = "LAST_REPORTED_RUNE_EXPIRATION";
	#endregion

	#region public methods
	public static RuneDO CreateRuneDO(Rune protoRune)
	{
		RuneDO rune = new RuneDO {ExpireTime = protoRune.ExpireTime, UUID = protoRune.Id, InventoryExpireTime = protoRune.InventoryExpireTime, DefinitionId = protoRune.RuneDefId};
		// NewlyOwned is kept on the rune's definition, not on the rune itself, so it is copied
		// through RuneDef here and read back from it in ToProtoRune.
		rune.RuneDef.NewlyOwned = protoRune.NewlyOwned;
		return rune;
	}

	public static Rune ToProtoRune(RuneDO rune)
	{
		return new Rune()
		{
			ExpireTime = rune.ExpireTime,
			Id = rune.UUID,
			InventoryExpireTime = rune.InventoryExpireTime,
			RuneDefId = rune.DefinitionId,
			NewlyOwned = rune.RuneDef.NewlyOwned
		};
	}

	/// <summary>
	/// Unlike the other members this is an instance method. It maps each rune with ToProtoRune and
	/// keeps the list order.
	/// </summary>
	public List<Rune> ToProtoRunes(List<RuneDO> runes)
	{
		List<Rune> protoRunes = new List<Rune>();
		foreach (RuneDO rune in runes)
		{
			protoRunes.Add(ToProtoRune(rune));
		}
		return protoRunes;
	}

	/// <summary>
	/// Comparison for sorting. Higher rarity, then higher buff type, buff value and duration come
	/// first, in that priority. Remaining ties put the earlier inventory expiry first. For example,
	/// two runes equal except for expiries 100 and 200 sort with the 100 one first.
	/// </summary>
	public static int RuneSortHelper(RuneDO x, RuneDO y)
	{
		int result = y.Rarity.CompareTo(x.Rarity);
		if (result == 0)
		{
			result = y.BuffType.CompareTo(x.BuffType);
		}
		if (result == 0)
		{
			result = y.BuffValue.CompareTo(x.BuffValue);
		}
		if (result == 0)
		{
			result = y.Duration.CompareTo(x.Duration);
		}
		if (result == 0)
		{
			result = x.InventoryExpireTime.CompareTo(y.InventoryExpireTime);
		}
		return result;
	}

	public static long GetLastReportedRuneExpireTime()
	{
		return Injector.Instance.Get<LocalPrefs>().GetLong(LAST_REPORTED_RUNE_EXPIRATION_KEY);
	}

	public static void ReportRuneExpiration(RuneDO rune)
	{
		Injector.Instance.Get<PrototypeSynergyService>().SendRequiredTelemetryEvent((int)GameTelemetrics.Feature.RUNE, SynergyTrackingEventKey.ClickType,
																					rune.DefinitionId, SynergyTrackingEventKey.ExtraInfo, rune.Rarity.ToString(),
																					SynergyTrackingEventKey.Misc, Injector.Instance.Get<Domain>().Player.Level.ToString());

		// Only an expiry later than the stored one is saved, so the stored value never moves
		// backward. The telemetry event above is sent either way.
		if (rune.InventoryExpireTime > GetLastReportedRuneExpireTime())
		{
			Injector.Instance.Get<LocalPrefs>().SetLong(LAST_REPORTED_RUNE_EXPIRATION_KEY, rune.InventoryExpireTime, reportToSynergy:true);
		}
	}
	#endregion
}
