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
	ALL_HEROES=9,
	ASSIGNED=10,
	BLACK_FACTION=11,
	RED_FACTION=12,
	WHITE_FACTION=13,
	BLUE_FACTION=14,
	DUAL_FACTION=15,
	LARGE_CREATURES=16,
	TUTORIAL=17,
	EVENT=18,
	NEWEST=19,
	FORTIFY=20,
	COMMON=21,
	UNCOMMON=22,
	RARE=23,
	EPIC=24,
	LEGENDARY=25,
	MYTHIC=26,
	NO_GEAR=27,
	WISP=28,
}
