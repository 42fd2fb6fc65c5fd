/*
 * Fills one side of a login save-conflict choice: player name, level, coins and gems, plus one
 * RosterCharacterElements per squad slot. Configure first sets each slot's level data, then takes
 * the slot's texture from handles already loaded, matching handle names against the slot's icon.
 * Textures that finish loading later are offered to every slot through SetIconForSquadSlots. Each
 * slot keeps only a texture whose name matches its own icon.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConflictSmartElements : Elements
{
	public iGUI.iGUIContainer   ConflictContainer;       //Overall Container... needed for refreshes.
	public iGUI.iGUILabel       PlayerNameLabel;         //Player Name's Elements
	public iGUI.iGUILabel       PlayerLevelLabel;        //Player Level's Elements
	public iGUI.iGUILabel       CoinValueLabel;          //Player Coins' Elements
	public iGUI.iGUILabel       GemValueLabel;           //Player Gem's Elements

	public List<RosterCharacterElements> RosterCharacterElements;
	
	private const int MAXIMUM_NAME_LENGTH = 17;
	private const string NAME_TRUNCATION_SUFFIX = "...";
	
	public void Configure(
		List<ResourceHandle> texturesAlreadyLoaded,
		LoginPopupView.ConflictResolutionSquadLayout squad)
	{
		// Truncate player name, if needed
		string playerName = squad.playerName;
		// A name longer than 17 characters keeps its first 17 and gains the suffix, so a
		// 20-character name becomes 17 characters plus "...".
		if(playerName.Length > MAXIMUM_NAME_LENGTH)
		{
			playerName = playerName.Substring(0, MAXIMUM_NAME_LENGTH) + NAME_TRUNCATION_SUFFIX;
		}
		
		// Each missing label is logged and skipped, so the remaining labels are still filled.
		if(PlayerNameLabel != null)
		{
			PlayerNameLabel.label.text = playerName;
		} 
		else 
		{
			Log.Error("PlayerNanme Label Unassigned on ConflictSmartElements Prefab");
		}
		
		if(PlayerLevelLabel != null)
		{
			PlayerLevelLabel.label.text = squad.playerLevel.ToString();
		} 
		else 
		{
			Log.Error("PlayerLevel Label Unassigned on ConflictSmartElements Prefab");
		}
		
		if(CoinValueLabel != null)
		{
			CoinValueLabel.label.text = squad.CoinsValue.ToString();
		}
		else 
		{
			Log.Error("CoinValue Label Unassigned on ConflictSmartElements Prefab");
		}
		
		if(GemValueLabel != null)
		{
			GemValueLabel.label.text = squad.GemsValue.ToString();
		} 
		else 
		{
			Log.Error("GemValue Label Unassigned on ConflictSmartElements Prefab");
		}

		// Assign Data and Textures to the Roster Elements
		for(int i = 0; i < RosterCharacterElements.Count; ++i)
		{
			// Slot i uses squadUnitData[i], so the squad data needs at least as many entries as
			// there are roster slots; a null entry hides that slot.
			SetupSquadSlotInLoadingPhase(RosterCharacterElements[i], squad.squadUnitData[i]);
			
			Texture2D texture = GetResourceTextureForSlotIfLoaded(texturesAlreadyLoaded, squad.squadUnitData[i]);
			if(texture != null)
			{
				RosterCharacterElements[i].SetImageIfAppropriate(texture);
			}
		}
	}
	
	private void SetupSquadSlotInLoadingPhase(RosterCharacterElements elements, LoginPopupView.ConflictResolutionSquadSlotData slotData) {
		elements.ConfigureForLoadingPhase(slotData);
	}
	
	private Texture2D GetResourceTextureForSlotIfLoaded(
		List<ResourceHandle> texturesAlreadyLoaded, 
		LoginPopupView.ConflictResolutionSquadSlotData slotData)
	{
		// An empty slot has no icon to match.
		if(slotData == null)
			return null;
		
		foreach(ResourceHandle handle in texturesAlreadyLoaded)
		{
			// The first handle whose name equals the slot's icon wins; null is returned if none
			// match.
			if(handle.Name.Equals(slotData.icon))
			{
				return handle.Get() as Texture2D;
			}
		}
		return null;
	}
	
	public void SetIconForSquadSlots(Texture2D texture) {
		foreach(RosterCharacterElements elements in RosterCharacterElements) {
			SetIconForSquadSlot(elements, texture);
		}
	}
	
	private void SetIconForSquadSlot(RosterCharacterElements elements, Texture2D texture) {
		elements.SetImageIfAppropriate(texture);
	}
}
