/*
 * Holds two scene markers that give where a unit's faction icon and circular health bar sit.
 */
using UnityEngine;

public class CharacterBaseData : MonoBehaviour {
	public GameObject UnitFactionIconLocationMarker;
	public GameObject CircularHealthBarLocationMarker;
	
	void Start () {
		
	}
	
	void Update () {
	
	}
}
