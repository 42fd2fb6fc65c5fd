using System.Collections.Generic;
using UnityEngine;

public class Portrait_Icon_GameData : MonoBehaviour {

    //always update if editing
    public int unitsCount = 0;

    /// <summary>
    /// This is a struct, so each entry passed to AddUnit is copied by value.
    /// </summary>
    public struct IconUnitEntry
    {
		public string 	name;
		public string	rarity; //Common, Uncommon, Rare, Epic, Legendary
        public string 	unit_prefab;
        public string 	base_prefab;
        public string 	faction_prefab;
		public int 		role; //Fighter, Guardian, Assassin, Mage, Tank, Giant

		public bool 	isGiant; // Use rarity across the majority & Role for Giants

		public IconUnitEntry(string nam, string rar, string up, string bp, string fp, int rol, bool g)
		{
            name 			= nam;
            rarity 			= rar;
            unit_prefab 	= up;
            base_prefab 	= bp;
            faction_prefab 	= fp;
            role 			= rol;
			isGiant 		= g;
        }
    }

    //always update if below is edited
    public List<string>  unitNames         = new List<string> ();
    public List<string>  unitRarities      = new List<string> ();
    public List<string>  unitPrefabs       = new List<string> ();
    public List<string>  unitBasePrefabs   = new List<string> ();
    public List<string>  unitFactionPrefabs = new List<string>();
    public List<int>     unitRoles         = new List<int>();
	public List<bool>	 unitGiants        = new List<bool> ();

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Increments the count and appends one value to each list, keeping every list's length equal
	/// to unitsCount.
	/// </summary>
	public void AddUnit(IconUnitEntry unit){
        unitsCount++;
        unitNames.Add       (unit.name);
        unitRarities.Add    (unit.rarity);
        unitPrefabs.Add     (unit.unit_prefab);
        unitBasePrefabs.Add (unit.base_prefab);
        unitFactionPrefabs.Add(unit.faction_prefab);
        unitRoles.Add       (unit.role);
        unitGiants.Add(unit.isGiant);
    }
}
