/*
 * One row of the consume unlock list: an unlock icon and name, with either its XP threshold or a
 * check mark. The window calls Configure once and OnConsumeXPChanged as XP changes, and both
 * redraw from the three stored values.
 */
using UnityEngine;

public class ConsumeAspirationUnlockSmartElements : Elements, ILoggable {
	[HideInInspector]
	public iGUI.iGUIImage      AspirationUnlockIcon;
	[HideInInspector]
	public iGUI.iGUILabel      AspirationUnlockNameLabel;
	[HideInInspector]
	public iGUI.iGUIImage      AspirationUnlockCheckedIcon;
	[HideInInspector]
	public iGUI.iGUILabel      AspirationRequiredConsumeXPLabel;

	private int _xpThreshold;
	private int _currentConsumeXP;
	private int _additionalConsumeXP;

	public void Configure(Texture unlockTexture, string unlockName, int xpForConsumeLevel, int currentConsumeXP) 
	{
        _xpThreshold = xpForConsumeLevel;
		_currentConsumeXP = currentConsumeXP;
		_additionalConsumeXP = 0;
		
		AspirationUnlockIcon.image = unlockTexture;
		AspirationUnlockNameLabel.label.text = unlockName;
		
		RedrawUnlockXP();
	}

	public void OnConsumeXPChanged(int unitsCurrentConsumeXP, int additionalConsumeXP)
	{
		_currentConsumeXP = unitsCurrentConsumeXP;
		_additionalConsumeXP = additionalConsumeXP;

		RedrawUnlockXP();
	}
	
	private void RedrawUnlockXP()
	{
		// Once the threshold is reached, the threshold label is hidden and the check mark shown.
		if (_currentConsumeXP >= _xpThreshold)
		{
			AspirationRequiredConsumeXPLabel.enabled = false;
			AspirationUnlockCheckedIcon.enabled = true;
		}
		else
		{
			AspirationRequiredConsumeXPLabel.enabled = true;
			AspirationUnlockCheckedIcon.enabled = false;

			// If the pending XP would reach the threshold, the threshold turns green. For
			// threshold 500, current 400 and additional 150, the total of 550 reaches 500, so
			// "500" shows in green.
			if (_currentConsumeXP + _additionalConsumeXP >= _xpThreshold)
			{
				AspirationRequiredConsumeXPLabel.label.text = "<color=green>" + _xpThreshold + "</color>";
			}
			else
			{
				AspirationRequiredConsumeXPLabel.label.text = _xpThreshold.ToString();
			}
		}
	}
}
