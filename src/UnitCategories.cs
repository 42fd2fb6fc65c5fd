/*
 * Lists the unit categories that roster filters can select. UnitFilterElements builds localization
 * keys as "ROSTER_FILTER_" plus the member name, so renaming a member changes its key.
 */
using UnityEngine;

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
	// The roster filters the roster screens and UnitFilterSorter use.
	ALL_HEROES=9,
	ASSIGNED=10,
	NEWEST=11,
	EVENT=12,
	FORTIFY=13,
	TUTORIAL=14,
	BLACK_FACTION=15,
	WHITE_FACTION=16,
	RED_FACTION=17,
	BLUE_FACTION=18,
	DUAL_FACTION=19,
	LARGE_CREATURES=20,
	COMMON=21,
	UNCOMMON=22,
	RARE=23,
	EPIC=24,
	LEGENDARY=25,
	MYTHIC=26,
	NO_GEAR=27,
	WISP=28,
}
