using UnityEngine;
using iGUI;

/// <summary>
/// The PvE node details panel of the battle map and the matchmaking screen (BattleMapGS,
/// BattleMatchmakingScreenGS): the node's name, description, mastery progress and mastery rewards.
/// The progress bar can ease from the wins before the last battle to the wins now.
/// </summary>
public class PveNodeDetailsSmartElements : Elements
{
	private const float PROGRESS_EASE_TIME = 1f;

	public iGUIContainer nodeDataContainer;
	public iGUILabel NodeTitleLabel;
	public iGUILabel NodeDescriptionLabel;
	public iGUILabel NodeCompletionProgressLabel;
	public iGUIProgressBar WinsBar;
	public iGUIContainer RewardsContainer;

	/// <summary>
	/// Gives the mastery reward items; set by the screen that pushes this panel.
	/// </summary>
	[HideInInspector] public SmartObjectPool MatchmakingRewardPrefabPool;

	private MapNodeDO _node;
	private Easing _winsEasing;

	public void SetData(MapNodeDO node, bool refreshAll, bool ease = false)
	{
		bool nodeChanged = node != _node;
		_node = node;
		NodeTitleLabel.label.text = node.NodeName;
		NodeDescriptionLabel.label.text = node.NodeDescription;
		WinsBar.setEnabled(!node.IsGrindNode);
		WinsBar.min = 0;
		WinsBar.max = node.WinsToMaster;
		WinsBar.value = ease ? node.PreviousWins : node.Wins;
		NodeCompletionProgressLabel.label.text = node.IsGrindNode ? string.Empty : node.Wins + "/" + node.WinsToMaster;

		if ((refreshAll || nodeChanged) && MatchmakingRewardPrefabPool != null)
		{
			foreach (iGUIElement item in RewardsContainer.items)
			{
				MatchmakingRewardPrefabPool.CleanElement(item.gameObject);
			}
			foreach (CurrencyRewardDO reward in node.NodeCompletionRewards)
			{
				MatchmakingRewardSmartElements item = SmartObjectUtil.PushListItemWithAllocatedElement<MatchmakingRewardSmartElements>(RewardsContainer, MatchmakingRewardPrefabPool.GetElement());
				item.SetData(reward.Quantity, CurrencyEnumHelper.GetIconFromEnum((CurrencyEnum)reward.CurrencyType));
			}
		}
	}

	/// <summary>
	/// Eases the progress bar from the wins before the last battle to the node's wins.
	/// </summary>
	public void StartEasing()
	{
		_winsEasing = new Easing(PROGRESS_EASE_TIME, _node.PreviousWins, _node.Wins);
	}

	private void Update()
	{
		if (_winsEasing != null)
		{
			WinsBar.value = _winsEasing.Ease(Time.deltaTime);
			if (_winsEasing.Finished())
			{
				_winsEasing = null;
			}
		}
	}
}
