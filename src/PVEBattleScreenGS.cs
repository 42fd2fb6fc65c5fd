/*
 * Ends a quest battle by choosing the next screen from the battle's results, and passes the map,
 * the step and the outcome flags along in a transition table.
 */
using System.Collections;
using UnityEngine;
using Protos;

public class PVEBattleScreenGS : BattleScreenGS
{
	public PVEBattleScreenGS()
	{
	}

	protected override void OnContinue()
	{
		CloseWinLossPrefab();
		_battleSystem.CleanupUnits();
		
		Hashtable battleTable = new Hashtable();
		battleTable.Add("battleMode", "pve");
		battleTable.Add ("lastBattleMapId", Domain.PVEStatus.CurrentMap.Id);
		battleTable.Add("lastBattleNodeStep", Domain.PVEStatus.CurrentMap.SelectedStep);
		battleTable.Add ("battleScreen", this);
		
		// A node counts as completed on a win while the selected node's Wins equals 1; a win with
		// Wins at 2 does not count.
		bool nodeCompleted = Domain.BattleResult.Result == Outcome.WIN && Domain.PVEStatus.CurrentMap.SelectedNode.Wins == 1;

		if (Domain.BattleResult.Opponent.ContainsMasteryReward)
		{
			battleTable.Add("nodeMastered", true);
		}
		if (nodeCompleted)
		{
			battleTable.Add("nodeCompleted", true);
		}

		// Only the first matching case runs: player level-up, then unit level-ups, then node
		// changes, then the plain results.
		if(Domain.Leveling.PlayerLevelPre < Domain.Leveling.PlayerLevelPost)
		{
			// player leveled up
			PopupManager.Instance.Show<PlayerLevelUpScreenGS>(battleTable);
		}
		else if (Domain.Leveling.AnyUnitsLevelingUp())
		{
			// units leveled up
			Transition.ToState<LevelUpScreenGS>(battleTable);
		}
		else if (Domain.BattleResult.Opponent.ContainsMasteryReward || nodeCompleted)
		{
			// node data changed
			Transition.ToState<PVENodeCompletionScreenGS>(battleTable);
		}
		else
		{
			// regular flow
			Transition.ToState<BattleResultsPopupGS>(battleTable);
		}

	}
}
