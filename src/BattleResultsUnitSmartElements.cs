/*
 * Fills a roster unit tile with the unit's frame and thumbnail, its level after the battle, and an
 * XP bar for that level.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleResultsUnitSmartElements : Elements
{	
	[HideInInspector]
	public iGUI.iGUIContainer RosterUnitContainer;
	[HideInInspector]
	public iGUI.iGUILabel RosterUnitLevelLabel;
	[HideInInspector]
	public iGUI.iGUIImage RosterUnitImage;
	[HideInInspector]
	public iGUICGProgressBar RosterUnitNewXpBar;

	private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
	
	private const string LEVEL_FORMAT = "{0:N0}";

	public void SetData(UnitLevelingDO unitLevelingInfo)
	{
		// Handles from a previous call are released first, so a reused tile does not keep old
		// textures loaded.
		ResourceCacheUtil.ReleaseAndClearResourceHandles(_textureHandles);
		// Uses the inherited domain when it is set, otherwise the injected one, and looks the unit
		// up by the leveling record's id.
		var unitDo = (_domain ?? Injector.Instance.Get<Domain>(null, null)).Roster.GetUnitByUuid(unitLevelingInfo.id);
		ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(unitDo.UnitDef.FrameImage, RosterUnitImage, 0, _textureHandles);
		ResourceCacheUtil.LoadTextureIntoIGUIImage(unitDo.UnitDef.ThumbImage, RosterUnitImage, _textureHandles);
		RosterUnitLevelLabel.label.text = string.Format(LEVEL_FORMAT, unitLevelingInfo.post.level);

		// The max-level check reads the roster unit's level, while the label shows the leveling
		// record's post level.
		if (unitDo.Level == unitDo.UnitDef.MaxLevel)
		{
			// Hack to make sure the bar is full if max level
			RosterUnitNewXpBar.Min = 0;
			RosterUnitNewXpBar.Max = 1;
			RosterUnitNewXpBar.Value = 1;
		}
		else
		{
			// The bar spans from the XP at the start of the current level to the XP needed for the
			// next; 200 to 500 with xp 350 shows it half full.
			RosterUnitNewXpBar.Min = unitLevelingInfo.post.current_level_xp;
			RosterUnitNewXpBar.Max = unitLevelingInfo.post.next_level_xp;
			RosterUnitNewXpBar.Value = unitLevelingInfo.post.xp;
			// only show the bar if the unit has gained XP
			RosterUnitNewXpBar.setEnabled(RosterUnitNewXpBar.Value > RosterUnitNewXpBar.Min);
		}
	}
}
