using UnityEngine;

/// <summary>
/// Tells whether the pointer is over an object of the 3D scene (a unit on the squad grid), seen
/// through the main camera.
/// </summary>
public class CameraRaycaster
{
	private static CameraRaycaster _instance;

	public static CameraRaycaster Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new CameraRaycaster();
			}
			return _instance;
		}
	}

	/// <summary>
	/// True when a ray from the main camera through the pointer hits a collider.
	/// </summary>
	public bool PerformCheck()
	{
		Camera camera = Camera.main;
		if (camera == null)
		{
			return false;
		}
		return Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition));
	}
}
