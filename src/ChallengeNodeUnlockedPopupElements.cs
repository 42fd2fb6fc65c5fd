/*
 * Holds public, Inspector-hidden references to two labels and the try-now and next-map buttons of
 * a challenge-unlocked popup.
 */
using UnityEngine;

public class ChallengeNodeUnlockedPopupElements : Elements
{
	[HideInInspector]
	public iGUI.iGUILabel ChallengeLabel;
	[HideInInspector]
	public iGUI.iGUILabel DiscoveredChallengeLabel;
	[HideInInspector]
	public iGUI.iGUIButton TryNowButton;
	[HideInInspector]
	public iGUI.iGUIButton NextMapButton;
}
