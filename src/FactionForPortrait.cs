/*
 * Inspector-set marker giving a portrait one faction or a pair of factions, None by default.
 */
using UnityEngine;

public class FactionForPortrait : MonoBehaviour
{
	public enum Faction
	{
		None = 0,
		White = 1,
		Black = 2,
		Blue = 3,
		Red = 4,
		WhiteBlack = 5,
		WhiteBlue = 6,
		WhiteRed = 7,
		BlackBlue = 8,
		BlackRed = 9,
		BlueRed = 10
	}

	public Faction faction = Faction.None;
}
