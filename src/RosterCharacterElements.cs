/*
 * Holds one squad slot's widgets in the conflict view. Being serializable lets a list of them be
 * set up in the inspector. The slot data it keeps decides which later textures the slot accepts.
 */
using UnityEngine;

[System.Serializable]
public class RosterCharacterElements
{
	public iGUI.iGUIContainer   Container; //We use this guy to refresh our layouts.
	public iGUI.iGUIImage       UnitImage;
	public iGUI.iGUIImage       FortifyImage;
	public iGUI.iGUILabel       LevelLabel;
	public iGUICGProgressBar    ProgressBar;
	
	private LoginPopupView.ConflictResolutionSquadSlotData _slotData;
	
	public void ConfigureForLoadingPhase(LoginPopupView.ConflictResolutionSquadSlotData slotData) {
		_slotData = slotData;
		
		// A null slot hides the whole container and leaves the other widgets untouched.
		if(_slotData == null)
		{
			Container.enabled = false;
			return;
		} else {
			Container.enabled = true;
		}
		
		FortifyImage.enabled = _slotData.fortified;
		LevelLabel.label.text = _slotData.level.ToString();
		// Progress is drawn on a 0 to 1 scale from the slot's current level progress.
		ProgressBar.SetProgress(0f, 1f, _slotData.currentLevelProgress);
		
		Container.refreshRect();
	}
	
	public void SetImageIfAppropriate(Texture2D texture) 
	{
		// A texture is used only when its name equals the slot's icon; with no slot data, it is
		// ignored.
		if(_slotData != null && _slotData.icon.Equals(texture.name)) {
			UnitImage.image = texture;
		}
	}
}
