// Stands in for the engine's renderers and meshes on game objects (Renderer, MeshRenderer,
// SkinnedMeshRenderer, MeshFilter, LineRenderer, TrailRenderer, SpriteRenderer, Light): they keep
// their settings and draw nothing.
using System.Linq;

namespace UnityEngine
{
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
	public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }
	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

	public class Renderer : Component
	{
		Material[] m_materials = { new Material() };

		public bool enabled { get; set; } = true;
		/// <summary>
		/// Here this is only enabled plus an active object; the engine's isVisible reports whether
		/// any camera sees the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		/// <summary>
		/// A zero-size box at the object's position; the engine bounds the drawn mesh in world
		/// space.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Material material
		{
			get { return m_materials.Length == 0 ? null : m_materials[0]; }
			set { if (m_materials.Length == 0) m_materials = new Material[1]; m_materials[0] = value; }
		}
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return m_materials.ToArray(); } set { m_materials = value == null ? new Material[0] : value.ToArray(); } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
		public bool updateWhenOffscreen { get; set; }
		/// <summary>
		/// Blend shape weights aren't kept: each reads 0, while setting or baking does nothing.
		/// </summary>
		public float GetBlendShapeWeight(int index) { return 0f; }
		public void SetBlendShapeWeight(int index, float value) { }
		public void BakeMesh(Mesh mesh) { }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
	}

	public class LineRenderer : Renderer
	{
		public bool useWorldSpace { get; set; } = true;
		public int positionCount { get; set; }
		public void SetPosition(int index, Vector3 position) { }
		public void SetPositions(Vector3[] positions) { }
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
		public void SetVertexCount(int count) { positionCount = count; }
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public void Clear() { }
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; } = new Mesh();
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public sealed class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public float spotAngle { get; set; } = 30f;
		public int cullingMask { get; set; } = -1;
		public LightShadows shadows { get; set; }
		public LightRenderMode renderMode { get; set; }
	}

	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
}
