using System.Collections.Generic;
using System.Linq;
using iGUI;

/// <summary>
/// Fills an ally list box with one AllyListSmartElements row per ally whose status is one of the
/// statuses given to Initialize. Allies are listed by trophies, most first; requests are listed
/// received first, then sent, then expired. Each row's buttons carry the AllyDO (the battle button
/// the ally's id) in their userData for the callbacks.
/// </summary>
public class AllyListController : SmartScrollableListController<AllyListSmartElements>
{
	private const string ALLY_PENDING_LOC_STRING = "ALLY_PENDING";
	private const string ALLY_EXPIRED_LOC_STRING = "ALLY_EXPIRED";
	private const string ALLY_REQUEST_RECEIVED_LOC_STRING = "ALLY_REQUEST_RECEIVED";

	private LocalizationManager _localizationManager;
	private iGUIEventCallback _onRemove;
	private iGUIEventCallback _onBattle;
	private iGUIEventCallback _onListFull;
	private iGUIEventCallback _onAccept;
	private iGUIEventCallback _onResend;
	private AllyStatus[] _statuses;

	private List<AllyDO> _allies = new List<AllyDO>();
	private bool _isListFull;

	public void Initialize(Domain domain, LocalizationManager localizationManager, iGUIListBox listBox,
	                       iGUIEventCallback onRemove, iGUIEventCallback onBattle, iGUIEventCallback onListFull,
	                       iGUIEventCallback onAccept, iGUIEventCallback onResend, AllyStatus[] statuses)
	{
		_localizationManager = localizationManager;
		_onRemove = onRemove;
		_onBattle = onBattle;
		_onListFull = onListFull;
		_onAccept = onAccept;
		_onResend = onResend;
		_statuses = statuses;
		this.Initialize(domain, listBox);
	}

	public override void Populate()
	{
		// The rows are taken from the domain's list as it is now, so a populate after a service
		// call shows the list the server last sent.
		_allies = _domain.AllyList.Allies.Where(ally => _statuses.Contains(ally.AllyStatus))
			.OrderBy(ally => RequestOrder(ally.AllyStatus))
			.ThenByDescending(ally => ally.AllyStatus == AllyStatus.ALLIED ? ally.TrophyCount : 0)
			.ToList();
		_isListFull = _domain.AllyList.IsListFull();
		base.Populate();
	}

	/// <summary>
	/// The player's 0-based place among the listed allies: just above the first ally whose trophies
	/// the player matches or beats, so ties go to the player (allies [500, 300, 200] and 300 trophies
	/// give 1).
	/// </summary>
	public int GetPlayerIndex()
	{
		int playerTrophies = _domain.Player.Trophies;
		int index = 0;
		foreach (AllyDO ally in _allies)
		{
			if (ally.AllyStatus == AllyStatus.ALLIED && playerTrophies >= ally.TrophyCount)
			{
				return index;
			}
			index++;
		}
		return index;
	}

	private static int RequestOrder(AllyStatus status)
	{
		switch (status)
		{
			case AllyStatus.REQUEST_RECEIVED: return 0;
			case AllyStatus.REQUEST_SENT: return 1;
			case AllyStatus.REQUEST_EXPIRED: return 2;
			default: return 0;
		}
	}

	protected override int DataSourceSize
	{
		get { return _allies.Count; }
	}

	protected override void SetupElementsAtIndex(AllyListSmartElements elements, int idx)
	{
		AllyDO ally = _allies[idx];
		bool allied = ally.AllyStatus == AllyStatus.ALLIED;
		bool received = ally.AllyStatus == AllyStatus.REQUEST_RECEIVED;
		bool sent = ally.AllyStatus == AllyStatus.REQUEST_SENT;
		bool expired = ally.AllyStatus == AllyStatus.REQUEST_EXPIRED;

		elements.NameLabel.label.text = ally.AllyName;
		elements.TrophyCountLabel.label.text = ally.TrophyCount.ToString();
		elements.TrophyImage.enabled = allied;
		elements.TrophyCountLabel.enabled = allied;

		// Allies rank among themselves with the player in between: the rows after the player's
		// place move down one.
		elements.AllyLeaderboardRankLabel.enabled = allied;
		elements.AllyLeaderboardRankLabel.label.text = (idx < GetPlayerIndex() ? idx + 1 : idx + 2).ToString();

		elements.BattleButton.enabled = allied;
		elements.BattleButton.clickUpCallback = _onBattle;
		elements.BattleButton.userData = ally.AllyId;

		elements.RemoveButton.enabled = !received;
		elements.RemoveButton.clickUpCallback = _onRemove;
		elements.RemoveButton.userData = ally;

		elements.AcceptButton.enabled = received;
		elements.AcceptButton.clickUpCallback = _isListFull ? _onListFull : _onAccept;
		elements.AcceptButton.userData = ally;
		elements.RejectButton.enabled = received;
		elements.RejectButton.clickUpCallback = _onRemove;
		elements.RejectButton.userData = ally;
		elements.DescriptionLabel.enabled = received;
		elements.DescriptionLabel.label.text = _localizationManager.Localize(ALLY_REQUEST_RECEIVED_LOC_STRING);

		elements.PendingLabel.enabled = sent;
		elements.PendingLabel.label.text = _localizationManager.Localize(ALLY_PENDING_LOC_STRING);

		elements.ResendButton.enabled = expired;
		elements.ResendButton.clickUpCallback = _onResend;
		elements.ResendButton.userData = ally;
		elements.ExpiredLabel.enabled = expired;
		elements.ExpiredLabel.label.text = _localizationManager.Localize(ALLY_EXPIRED_LOC_STRING);
	}
}
