/*
 * Holds shared default render dimensions and a static screenshot entry point taking a camera, file
 * name, size and texture format.
 */
using UnityEngine;

public class ScreenshotUtil : MonoBehaviour {

	/// <summary>
	/// Public static fields, so any change is seen by every reader.
	/// </summary>
	public static int 	rWidth		= 1024;
	public static int 	rHeight		= 1024;
	static GameObject _depthNormalCam;

	
	
	// Update is called once per frame
	void Update () 
	{
	}
	
		
	public static void TakeScreenshot(Camera camera, 
                                      string fileName, 
                                      int resWidth, 
                                      int resHeight, 
                                      TextureFormat txrFormat) 
	{
	}


}
