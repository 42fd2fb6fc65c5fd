// Stands in for the engine's physics (Physics, Collider, Rigidbody, RaycastHit, LayerMask) and a few
// other scene components (TextMesh, GUITexture, MovieTexture): rays hit the box, sphere and capsule
// colliders of active objects with their real geometry; nothing moves or collides by itself.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		/// <summary>
		/// The engine takes the collider's attachedRigidbody, which can sit on a parent; here only
		/// a Rigidbody on the collider's own object is found.
		/// </summary>
		public Rigidbody rigidbody { get { return collider == null ? null : collider.GetComponent<Rigidbody>(); } }
	}

	public struct LayerMask
	{
		static readonly string[] s_builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
		// The project's own layers (8 to 31) are its settings, not shipped: a name gets the next free
		// one the first time it is asked for.
		static readonly List<string> s_user = new List<string>();
		public static string LayerToName(int layer) { return layer >= 0 && layer < s_builtIn.Length ? s_builtIn[layer] : layer >= 8 && layer - 8 < s_user.Count ? s_user[layer - 8] : ""; }
		public static int NameToLayer(string layerName)
		{
			int builtIn = System.Array.IndexOf(s_builtIn, layerName);
			if (builtIn >= 0 || string.IsNullOrEmpty(layerName)) return string.IsNullOrEmpty(layerName) ? -1 : builtIn;
			if (!s_user.Contains(layerName) && s_user.Count < 24) s_user.Add(layerName);
			int user = s_user.IndexOf(layerName);
			return user < 0 ? -1 : user + 8;
		}
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		public static bool Raycast(Ray ray) { RaycastHit hit; return Raycast(ray, out hit); }
		public static bool Raycast(Ray ray, float maxDistance) { RaycastHit hit; return Raycast(ray, out hit, maxDistance); }
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) { RaycastHit hit; return Raycast(ray, out hit, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(new Ray(origin, direction)); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return Raycast(new Ray(origin, direction), maxDistance); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), maxDistance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }
		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers); }
		// Every enabled collider of an active object on a layer of the mask that the ray enters within
		// maxDistance, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				RaycastHit hit;
				if ((layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Raycast(ray, out hit, maxDistance)) hits.Add(hit);
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
		/// <summary>
		/// Both overloads always return an empty array, whereas the engine returns every collider
		/// touching the sphere.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return new Collider[0]; }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { return new Collider[0]; }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		/// <summary>
		/// This is a box of zero size at the object's position; the engine gives the world-space
		/// box around the collider's shape.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float distance;
			Vector3 normal;
			if (!enabled || !gameObject.activeInHierarchy || !Intersect(ray, out distance, out normal) || distance > maxDistance) return false;
			hitInfo = new RaycastHit { collider = this, distance = distance, point = ray.GetPoint(distance), normal = normal };
			return true;
		}

		// Where a ray (from outside) first enters the collider, in world units along it.
		internal virtual bool Intersect(Ray ray, out float distance, out Vector3 normal) { distance = 0f; normal = Vector3.zero; return false; }

		internal static bool SphereHit(Ray ray, Vector3 centre, float radius, out float distance)
		{
			Vector3 oc = ray.origin - centre;
			float b = Vector3.Dot(oc, ray.direction), c = Vector3.Dot(oc, oc) - radius * radius, h = b * b - c;
			distance = h < 0f ? -1f : -b - Mathf.Sqrt(h);
			return distance >= 0f;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		// The slab test in the box's own space, where the world distance along the ray stays the
		// same parameter.
		internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center, d = transform.InverseTransformVector(ray.direction);
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int axis = 0;
			distance = 0f;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				float half = Mathf.Abs(size[i]) / 2f;
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (Mathf.Abs(o[i]) > half) return false;
					continue;
				}
				float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > near) { near = t1; axis = i; }
				far = Mathf.Min(far, t2);
			}
			if (near > far || near < 0f) return false;
			Vector3 local = Vector3.zero;
			local[axis] = d[axis] > 0f ? -1f : 1f;
			distance = near;
			normal = transform.TransformDirection(local).normalized;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 scale = transform.lossyScale, centre = transform.TransformPoint(center);
			normal = Vector3.zero;
			if (!SphereHit(ray, centre, radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z)), out distance)) return false;
			normal = (ray.GetPoint(distance) - centre).normalized;
			return true;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;

		// The nearest of the round ends and the side between them.
		internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 scale = transform.lossyScale, axis = Vector3.zero;
			axis[direction] = 1f;
			float r = radius * Mathf.Max(Mathf.Abs(scale[(direction + 1) % 3]), Mathf.Abs(scale[(direction + 2) % 3]));
			float half = Mathf.Max(0f, height * Mathf.Abs(scale[direction]) / 2f - r);
			Vector3 centre = transform.TransformPoint(center), along = transform.TransformDirection(axis).normalized;
			Vector3 a = centre - along * half, b = centre + along * half;
			distance = float.PositiveInfinity;
			float t;
			if (SphereHit(ray, a, r, out t)) distance = t;
			if (SphereHit(ray, b, r, out t)) distance = Mathf.Min(distance, t);
			// The side: the ray's part across the axis meets the circle of radius r.
			Vector3 oc = ray.origin - a, dp = ray.direction - along * Vector3.Dot(ray.direction, along), op = oc - along * Vector3.Dot(oc, along);
			float qa = Vector3.Dot(dp, dp), qb = Vector3.Dot(op, dp), qc = Vector3.Dot(op, op) - r * r, h = qb * qb - qa * qc;
			if (qa > 1e-9f && h >= 0f)
			{
				t = (-qb - Mathf.Sqrt(h)) / qa;
				float y = Vector3.Dot(oc + ray.direction * t, along);
				if (t >= 0f && y >= 0f && y <= 2f * half) distance = Mathf.Min(distance, t);
			}
			normal = Vector3.zero;
			if (float.IsPositiveInfinity(distance)) return false;
			Vector3 p = ray.GetPoint(distance);
			normal = (p - (a + along * Mathf.Clamp(Vector3.Dot(p - a, along), 0f, 2f * half))).normalized;
			return true;
		}
	}

	/// <summary>
	/// Intersect is not overridden, so rays never hit a mesh collider here, as they do in the
	/// engine.
	/// </summary>
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		/// <summary>
		/// Forces and torques are dropped and velocity stays as it was, while in the engine they
		/// change the body's motion.
		/// </summary>
		public void AddForce(Vector3 force) { }
		public void AddForce(Vector3 force, ForceMode mode) { }
		public void AddTorque(Vector3 torque) { }
		/// <summary>
		/// The transform is set at once; the engine moves the body during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
		public void Sleep() { }
		public void WakeUp() { }
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public float characterSize { get; set; } = 1f;
		public float lineSpacing { get; set; } = 1f;
		public float offsetZ { get; set; }
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
		public float tabSize { get; set; } = 4f;
		public bool richText { get; set; } = true;
		public Color color { get; set; } = Color.white;
	}

	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

	public class GUIElement : Behaviour
	{
		/// <summary>
		/// Both tests always give false and GetScreenRect gives an empty rectangle, while the
		/// engine tests the element's rectangle on the screen.
		/// </summary>
		public bool HitTest(Vector3 screenPosition) { return false; }
		public bool HitTest(Vector3 screenPosition, Camera camera) { return false; }
		public Rect GetScreenRect() { return new Rect(); }
	}

	public sealed class GUITexture : GUIElement
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
		public RectOffset border { get; set; } = new RectOffset();
	}

	public sealed class GUIText : GUIElement
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public Material material { get; set; }
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
		public Vector2 pixelOffset { get; set; }
	}

	// No film is decoded: it never plays.
	public sealed class MovieTexture : Texture
	{
		public AudioClip audioClip { get { return null; } }
		public bool loop { get; set; }
		public bool isPlaying { get { return false; } }
		public bool isReadyToPlay { get { return true; } }
		public float duration { get { return 0f; } }
		public void Play() { }
		public void Stop() { }
		public void Pause() { }
	}
}
