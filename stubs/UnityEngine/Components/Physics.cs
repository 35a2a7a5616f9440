// Stand-in for the Unity engine (UnityEngine.Physics, RaycastHit, LayerMask): nothing is simulated and
// casts hit nothing; OverlapSphere finds the enabled colliders whose box touches the sphere. Each frame,
// a collider whose box first meets a trigger collider's (one of the two with a rigidbody) sends
// OnTriggerEnter: to the trigger's object with the collider, and to the collider's object with the trigger.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public struct LayerMask
	{
		/// <summary>
		/// Only the built-in layers 0 to 5 have names in this stub, so a layer named in a project's
		/// settings gets -1 from NameToLayer and is left out of GetMask.
		/// </summary>
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask m;
			m.m_Mask = intVal;
			return m;
		}

		public static int NameToLayer(string layerName) { return layerName == "" ? -1 : System.Array.IndexOf(s_Names, layerName); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < s_Names.Length ? s_Names[layer] : ""; }

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer >= 0) mask |= 1 << layer;
			}
			return mask;
		}
	}

	public sealed class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		public const int IgnoreRaycastLayer = 4;

		/// <summary>
		/// Starts at zero here; Unity's default gravity is (0, -9.81, 0).
		/// </summary>
		public static Vector3 gravity { get; set; }

		public static bool Raycast(Vector3 origin, Vector3 direction) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers); }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			return false;
		}

		public static bool Raycast(Ray ray) { return false; }
		public static bool Raycast(Ray ray, float maxDistance) { return false; }
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray.origin, ray.direction, out hitInfo); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo); }
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return new RaycastHit[0]; }
		public static bool Linecast(Vector3 start, Vector3 end) { return false; }
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask) { return false; }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) { return Raycast(start, end - start, out hitInfo); }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) { return Raycast(start, end - start, out hitInfo); }
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(point1, direction, out hitInfo); }
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(point1, direction, out hitInfo); }
		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance, int layermask) { return new RaycastHit[0]; }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo); }
		/// <summary>
		/// Both IgnoreCollision overloads and IgnoreLayerCollision do nothing, so ignored pairs
		/// still meet in SendTriggerEnters; in Unity an ignored pair sends no trigger messages.
		/// </summary>
		public static void IgnoreCollision(Collider collider1, Collider collider2) { }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore) { }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { }

		// The pairs (a trigger, a collider inside it) met at the last frame.
		static HashSet<KeyValuePair<Collider, Collider>> s_Inside = new HashSet<KeyValuePair<Collider, Collider>>();

		/// <summary>
		/// Only enter messages are sent here; Unity also sends OnTriggerStay while a pair overlaps
		/// and OnTriggerExit when it separates. Overlap is tested on axis-aligned boxes rather than
		/// on the colliders' shapes.
		/// </summary>
		internal static void SendTriggerEnters()
		{
			List<Collider> all = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (c.enabled) all.Add(c);
			}
			Bounds[] box = new Bounds[all.Count];
			Rigidbody[] body = new Rigidbody[all.Count];
			for (int i = 0; i < all.Count; i++)
			{
				box[i] = all[i].bounds;
				body[i] = all[i].attachedRigidbody;
			}
			HashSet<KeyValuePair<Collider, Collider>> inside = new HashSet<KeyValuePair<Collider, Collider>>();
			List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
			{
				if (!all[i].isTrigger) continue;
				for (int j = 0; j < all.Count; j++)
				{
					// Colliders of one object or one rigidbody do not meet; one of the two needs a rigidbody.
					if (i == j || all[i].gameObject == all[j].gameObject || (body[i] == null ? body[j] == null : body[i] == body[j])) continue;
					if (!box[i].Intersects(box[j])) continue;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(all[i], all[j]);
					inside.Add(pair);
					if (!s_Inside.Contains(pair)) entered.Add(pair);
				}
			}
			s_Inside = inside;
			foreach (KeyValuePair<Collider, Collider> pair in entered)
			{
				// A message before may have destroyed or turned off either one.
				if (pair.Key == null || pair.Value == null || !pair.Key.enabled || !pair.Value.enabled) continue;
				pair.Key.gameObject.SendMessage("OnTriggerEnter", pair.Value, SendMessageOptions.DontRequireReceiver);
				if (!pair.Value.isTrigger && pair.Key != null && pair.Value != null) pair.Value.gameObject.SendMessage("OnTriggerEnter", pair.Key, SendMessageOptions.DontRequireReceiver);
			}
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }

		/// <summary>
		/// Tests each collider's axis-aligned box, so a sphere near a box corner of a sphere or
		/// capsule collider counts even when it misses the shape; Unity tests the shape itself.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				Vector3 closest = Vector3.Max(b.min, Vector3.Min(b.max, position));
				if ((closest - position).sqrMagnitude <= radius * radius) found.Add(c);
			}
			return found.ToArray();
		}
	}
}
