using UnityEngine;

public class Portrait_Icon_DataUnit : MonoBehaviour {

	//global for all classes above and below this one (one add'l var per Unit Class)
	public string unitName = string.Empty;
	/// <summary>
	/// Both names default to empty rather than null.
	/// </summary>
	public string factionPrefabName = string.Empty;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

}
