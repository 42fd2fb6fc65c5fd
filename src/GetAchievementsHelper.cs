using System.Collections.Generic;
using Protos;

/// <summary>
/// Rebuilds the player's missions from the achievements of the player reply.
/// </summary>
public class GetAchievementsHelper
{
	[Inject]
	private Domain _domain;

	/// <summary>
	/// Every mission is replaced. Its award's currencies become the mission's currency rewards and
	/// its units the unit rewards (by definition id).
	/// </summary>
	public void UpdateDomain(List<Achievement> achievements)
	{
		_domain.MissionStatus.ClearMissions();
		foreach (Achievement achievement in achievements)
		{
			MissionDO mission = new MissionDO
			{
				Id = achievement.Id,
				ProgressQuantity = achievement.Progress,
				Completed = achievement.Achieved,
				CompletionQuantity = achievement.CompletionQuantity,
				MissionOrder = achievement.MissionOrder,
				Order = achievement.Order,
				Claimed = achievement.Claimed
			};
			if (achievement.Award != null)
			{
				foreach (InventoryItem item in achievement.Award.Item)
				{
					mission.SetCurrencyReward((CurrencyEnum)item.Id, item.Quantity);
				}
				foreach (Unit unit in achievement.Award.Unit)
				{
					mission.AddUnitReward(unit.DefinitionId);
				}
			}
			_domain.MissionStatus.AddMission(mission);
		}
	}
}
