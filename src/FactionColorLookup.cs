/*
 * Maps each unit faction to a display colour, with the table built once in the static constructor;
 * a faction with no entry logs a warning and gets magenta.
 */
using UnityEngine;
using System.Collections.Generic;

public class FactionColorLookup
{
	static readonly Color noFactionColor = Color.magenta;

	static FactionColorLookup()
	{
		_FactionColorLookup = new Dictionary<UnitFaction, Color>();
		_FactionColorLookup.Add(UnitFaction.BLACK, new Color(0.23529411764705882352941176470588f, 0.23529411764705882352941176470588f, 0.23529411764705882352941176470588f));
		_FactionColorLookup.Add(UnitFaction.BLUE, new Color(0, 0.49411764705882352941176470588235f, 1));
		_FactionColorLookup.Add(UnitFaction.RED, new Color(0.75294117647058823529411764705882f, 0.0078431372549019607843137254902f, 0.0039215686274509803921568627451f));
		_FactionColorLookup.Add(UnitFaction.WHITE, new Color(1, 1, 1));
	}

	static Dictionary<UnitFaction, Color> _FactionColorLookup;

	static public Color For(UnitFaction unitFaction)
	{
		Color factionColor;
		
		// TryGetValue lets an unregistered faction fall through to the warning instead of
		// throwing.
		if (_FactionColorLookup.TryGetValue(unitFaction, out factionColor))
			return factionColor;

		Log.Warning("No color registered for faction " + unitFaction);
		return noFactionColor;
	}

	static public Color For(UnitFactionDO unitFactionDO)
	{
		// A unit with several factions takes the colour of the first one AsList returns.
		return For(unitFactionDO.AsList()[0]);
	}
}
