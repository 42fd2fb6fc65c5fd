/*
 * Holds the unit battle data and the opponent list for matchmaking. The current PVP opponent is
 * looked up in that list by the index stored on the domain's CurrentPVPOpponent.
 */
using System.Collections.Generic;

public class MatchmakingDO : DomainObject {

	private UnitBattleDataCollectionDO _unitBattleCollection = new UnitBattleDataCollectionDO();
	private List<OpponentsDO> _Opponents = new List<OpponentsDO>();

	public MatchmakingDO() {
	}


	public UnitBattleDataCollectionDO UnitBattleDataCollection {
		get {
			return _unitBattleCollection;
		}
	}


	public List<OpponentsDO> Opponents {
		get { 
			return _Opponents;
		}
		// Only replacing the whole list calls Change; editing the returned list in place does not.
		set {
			_Opponents = value; 
			Change();
		}
	}

	public OpponentsDO GetCurrentPVPOpponent () {
		// Uses the injected Domain when none is set. An index outside the list throws
		// ArgumentOutOfRangeException.
		return _Opponents[(_domain ?? Injector.Instance.Get<Domain>()).CurrentPVPOpponent.MatchmakingOpponentsIndex];
	}

	public int GetCurrentPVPTrophyDifference () {
		OpponentPlayer opponent = GetCurrentPVPOpponent().Opponent;
		return opponent.TrophiesGain + opponent.TrophiesLost;
	}
	
}
