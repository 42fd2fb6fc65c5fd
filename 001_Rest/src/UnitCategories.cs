using UnityEngine;

/// <summary>
/// The enum names are joined to "ROSTER_FILTER_" to form localization keys, so renaming a member
/// changes its key.
/// </summary>
public enum UnitCategories {
	NONE = 0,
	ALL=1,
	LEVEL=2,
	RANK=3,
	COST=4,
	FACTION=5,
	COLLECTION=6,
	FULL_HEALTH=7,
	COMBAT_READY=8,
}
