/*
 * Measures how fast the device renders a heavy test scene and turns the result into a quality
 * level. Start checks shader support, builds a camera, a point light, two 2048x2048 textures and a
 * mesh of stacked quads on this object, overrides frame-rate, vsync and pixel-light settings, and
 * records the start time and frame count. Update waits for the test duration, then
 * ExitGraphicsTester computes the average frame rate, picks a QualityEnum, reports it through
 * TestSucceeded, restores the saved settings and destroys what Start created, including this
 * component.
 */
using System;
using UnityEngine;

public class DeviceGraphicsTester : MonoBehaviour
{
	// FPS threshold constants
	private const int ultraFPSThreshold = 55;
	private const int highFPSThreshold = 8;
	private const int mediumFPSThreshold = 5;
	/// <summary>
	/// Seconds of Time.time that Update waits before ending the test.
	/// </summary>
	private const float TestDurationSecs = 5f;
	/// <summary>
	/// Number of stacked quads in the test mesh; each adds 4 vertices and 6 indices, so 7 layers
	/// give 28 vertices and 42 indices.
	/// </summary>
	private const int Layers = 7;

	private QualityEnum estimatedQuality;
	/// <summary>
	/// Invoked with the chosen quality, either early when the shader is unsupported or when the
	/// test ends.
	/// </summary>
	public	Action<QualityEnum>	TestSucceeded;
	private	float timeStarted;
	/// <summary>
	/// Frame count at the end of Start, subtracted at exit to count frames rendered during the
	/// test.
	/// </summary>
	private	int framesRenderedAtStart;
	/// <summary>
	/// The three saved values are written back in ExitGraphicsTester.
	/// </summary>
	private int	savedTargetFrameRate;
	private int	savedVsyncCount;
	private int	savedPixelLightCount;
	private	Material material;
	private	Texture2D texture1;
	private Texture2D texture2;
	private Light myLight;
	private	MeshFilter myMeshFilter;
	private	MeshRenderer myMeshRenderer;
	private	GameObject lightGO;
	private	GameObject cameraGO;
	private	Camera myCamera;
	
	public void Start()
	{
		UnityEngine.Debug.Log("Beginning graphics test");

		// Check to see if the test shader is supported on this device
		Shader shader = Shader.Find("Custom/TestMobileBumpSpec");
		if (!shader.isSupported)
		{
			UnityEngine.Debug.LogWarning("DeviceGraphicsTester - The test shader isn't supported on this device!");
			// This early exit comes before any object is created or setting overridden, so nothing
			// needs restoring.
			this.TestSucceeded(QualityEnum.Low);
			UnityEngine.Object.Destroy(this);
			return ;
		}
		
		// Create a new camera
		cameraGO = new GameObject("_TestCamera");
		myCamera = cameraGO.AddComponent<Camera>();

		// Create a light to test with
		lightGO = new GameObject("_TestLight");
		lightGO.transform.position = new Vector3(0,0,0);
		lightGO.transform.parent = gameObject.transform;
		myLight = lightGO.AddComponent<Light>();
		myLight.range = 1.7f;
		myLight.intensity = 20.0f;
		myLight.renderMode = UnityEngine.LightRenderMode.ForcePixel;
		myLight.type = UnityEngine.LightType.Point;
		myLight.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		myLight.transform.position = new Vector3(0, 1, -10);

		// Create a main texture and a normal map for use with a mesh
		this.texture1 = new Texture2D(2048, 2048, TextureFormat.RGBA32, false);
		this.texture2 = new Texture2D(2048, 2048, TextureFormat.RGBA32, false);
		
		// Index i maps to column i % width and row i / width; with width 2048, i = 2049 is pixel
		// (1, 1).
		int ntexels = this.texture1.width * this.texture1.height;
		for (int i = 0; i < ntexels; i++)
		{
			this.texture1.SetPixel(i % this.texture1.width, i / this.texture1.width, new Color(0.0f, 0.0f, 0.0f, 0.50f));
		}
		
		int oldSeed = UnityEngine.Random.seed;
		// A fixed seed gives the same normal map on every run, and the previous seed is restored
		// afterwards so other random sequences continue undisturbed.
		UnityEngine.Random.seed = 666;
		for (int i = 0; i < ntexels; i++)
		{
			// Red and green fall between 0.5 and 0.8 with blue at 1.
			this.texture2.SetPixel(i % this.texture2.width, i / this.texture2.width, new Color(0.5f + UnityEngine.Random.Range(0.0f, 0.3f), 0.5f + UnityEngine.Random.Range(0.0f, 0.3f), 1f, 1.0f));
		}
		UnityEngine.Random.seed = oldSeed;
		// Apply uploads the SetPixel changes; without it the shader would not sample them.
		this.texture1.Apply();
		this.texture2.Apply();
		
		// Save settings values that we plan to override
		this.savedPixelLightCount = UnityEngine.QualitySettings.pixelLightCount;
		UnityEngine.QualitySettings.pixelLightCount = 4;
		this.savedTargetFrameRate = UnityEngine.Application.targetFrameRate;
		// Uncapping the frame rate and disabling vsync lets the frame count reflect rendering cost
		// rather than the display refresh.
		UnityEngine.Application.targetFrameRate = int.MaxValue;
		this.savedVsyncCount = UnityEngine.QualitySettings.vSyncCount;
		UnityEngine.QualitySettings.vSyncCount = 0;
		
		// Set up new material and mesh
		material = new Material(shader);
		material.SetTexture("_MainTex", this.texture1);
		material.SetTexture("_BumpMap", this.texture2);
		myMeshFilter = gameObject.AddComponent<MeshFilter>();
		myMeshRenderer = gameObject.AddComponent<MeshRenderer>();
		myMeshRenderer.material = material;
		Vector3[] verts = new Vector3[4 * DeviceGraphicsTester.Layers];
		for (int j = 0; j < DeviceGraphicsTester.Layers; j++)
		{
			// Layer j sits at z = 1 + (Layers - j), so the 7 layers run from z = 8 down to z = 2,
			// each a 2x2 square centred on the axis.
			verts[j*4] = new Vector3(-1, -1, 1f + (DeviceGraphicsTester.Layers - j));
			verts[j*4+1] = new Vector3(-1, 1, 1f + (DeviceGraphicsTester.Layers - j));
			verts[j*4+2] = new Vector3(1, 1, 1f + (DeviceGraphicsTester.Layers - j));
			verts[j*4+3] = new Vector3(1, -1,  1f + (DeviceGraphicsTester.Layers - j));
		}
		Vector2[] uvs = new Vector2[4 * DeviceGraphicsTester.Layers];
		for (int k = 0; k < DeviceGraphicsTester.Layers; k++)
		{
			uvs[k*4] = new Vector2(0, 0);
			uvs[k*4+1] = new Vector2(0, 1);
			uvs[k*4+2] = new Vector2(1, 1);
			uvs[k*4+3] = new Vector2(1, 0);
		}
		Vector4[] tangents = new Vector4[4 * DeviceGraphicsTester.Layers];
		for (int l = 0; l < DeviceGraphicsTester.Layers; l++)
		{
			tangents[l*4] = new Vector4(1, 0, 0, 1);
			tangents[l*4+1] = new Vector4(1, 0, 0, 1);
			tangents[l*4+2] = new Vector4(1, 0, 0, 1);
			tangents[l*4+3] = new Vector4(1, 0, 0, 1);
		}
		Vector3[] normals = new Vector3[4 * DeviceGraphicsTester.Layers];
		for (int l = 0; l < DeviceGraphicsTester.Layers; l++)
		{
			normals[l*4] = new Vector3(0, 0, -1);
			normals[l*4+1] = new Vector3(0, 0, -1);
			normals[l*4+2] = new Vector3(0, 0, -1);
			normals[l*4+3] = new Vector3(0, 0, -1);
		}
		int[] indices = new int[6 * DeviceGraphicsTester.Layers];
		for (int l = 0; l < DeviceGraphicsTester.Layers; l++)
		{
			// Two triangles per quad, (0,1,2) and (0,2,3), offset by 4 vertices per layer.
			indices[l*6] = l*4;
			indices[l*6+1] = l*4+1;
			indices[l*6+2] = l*4+2;
			indices[l*6+3] = l*4;
			indices[l*6+4] = l*4+2;
			indices[l*6+5] = l*4+3;
		}
		myMeshFilter.mesh.vertices = verts;
		myMeshFilter.mesh.uv = uvs;
		myMeshFilter.mesh.triangles = indices;
		myMeshFilter.mesh.tangents = tangents;
		myMeshFilter.mesh.normals = normals;

		// Set up the test camera as orthographic
		myCamera.orthographic = true;
		// A half-height of 0.5 units makes the 2-unit-high quads overfill the view vertically.
		myCamera.orthographicSize = 0.5f;
		
		// Track when we started
		timeStarted = UnityEngine.Time.time;
		framesRenderedAtStart = UnityEngine.Time.frameCount;
	}
	
	public void Update()
	{
		// Check elapsed time
		float time = UnityEngine.Time.time - timeStarted;
		// Runs every frame until the elapsed time reaches the duration.
		if (time >= TestDurationSecs)
		{
			this.ExitGraphicsTester();
		}
	}
	
	private void	ExitGraphicsTester()
	{
		// Calculate framerate and set quality setting estimate accordingly
		this.estimatedQuality = QualityEnum.Medium;
		
		// Example: 150 frames over 5 seconds gives 30, which is below 55 but at least 8, so the
		// result is High.
		float nframes = UnityEngine.Time.frameCount - this.framesRenderedAtStart;
		float totalTime = UnityEngine.Time.time - this.timeStarted;
		// The cast truncates, so 54.9 becomes 54 and misses the Ultra threshold.
		int averageFPS = (int)(nframes / totalTime); // In units fps (actual framerate)
		
		if (averageFPS >= DeviceGraphicsTester.ultraFPSThreshold)
		{
			this.estimatedQuality = QualityEnum.Ultra;
		}
		else if (averageFPS >= DeviceGraphicsTester.highFPSThreshold)
		{
			this.estimatedQuality = QualityEnum.High;
		}
		else if (averageFPS >= DeviceGraphicsTester.mediumFPSThreshold)
		{
			this.estimatedQuality = QualityEnum.Medium;
		}
		else
		{
			this.estimatedQuality = QualityEnum.Low;
		}
		
		UnityEngine.Debug.Log("averageFPS:" + averageFPS);
		
		// Ensure device has basic support for rendertextures
		if (!SystemInfo.supportsRenderTextures)
		{
			this.estimatedQuality = QualityEnum.Low;
		}
		
		// Ensure device has basic support for multiple render targets
		if (SystemInfo.supportedRenderTargetCount <= 0)
		{
			this.estimatedQuality = QualityEnum.Low;
		}

		myCamera.orthographic = false;
		// The quality is reported while the test's setting overrides are still in effect.
		this.TestSucceeded(this.estimatedQuality);
		
		// Put back the values we changed
		UnityEngine.Application.targetFrameRate = this.savedTargetFrameRate;
		UnityEngine.QualitySettings.vSyncCount = this.savedVsyncCount;
		UnityEngine.QualitySettings.pixelLightCount = this.savedPixelLightCount;
		
		// Destroy gameobjects and components we created
		UnityEngine.Object.Destroy(this.texture1);
		UnityEngine.Object.Destroy(this.texture2);
		UnityEngine.Object.Destroy(this.lightGO);
		UnityEngine.Object.Destroy(this.cameraGO);
		UnityEngine.Object.Destroy(this.myMeshFilter);
		UnityEngine.Object.Destroy(this.myMeshRenderer);
		// Destroying this component stops later Update calls, so the exit logic runs once.
		UnityEngine.Object.Destroy(this);
	}
}
