using UnityEngine;

public class RemoveLoadingCamera : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
		// Finds an object by the exact name "Camera" and deactivates it if there is one; if none
		// is found, nothing happens.
		GameObject go = GameObject.Find("Camera");
		if (go != null)
		{
			go.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
