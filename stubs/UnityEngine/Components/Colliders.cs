// Stand-in for the Unity engine: colliders, character controller and rigidbody hold what callers set;
// nothing is simulated (CharacterController.Move and Rigidbody.MovePosition move the transform; a
// CharacterController's move down stops at the level's floor, the plane y 0).
namespace UnityEngine
{
	public class Collider : Component
	{
		public Collider()
		{
			enabled = true;
		}

		public bool enabled { get; set; }
		public bool isTrigger { get; set; }
		PhysicMaterial m_Material;
		/// <summary>As in Unity, reading the material gives the collider its own one when it has none.</summary>
		public PhysicMaterial material { get { return m_Material ?? (m_Material = new PhysicMaterial()); } set { m_Material = value; } }
		public PhysicMaterial sharedMaterial { get { return m_Material; } set { m_Material = value; } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		/// <summary>The world-space box around the collider.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>
		/// Only the center is transformed; the size is scaled but not rotated, so a rotated object
		/// still gets an unrotated box. Unity's world bounds enclose the collider as rotated.
		/// </summary>
		internal Bounds WorldBounds(Vector3 center, Vector3 size)
		{
			Vector3 s = transform.lossyScale;
			return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
		}
	}

	public sealed class BoxCollider : Collider
	{
		public BoxCollider()
		{
			size = Vector3.one;
		}

		public Vector3 center { get; set; }
		public Vector3 size { get; set; }
		public override Bounds bounds { get { return WorldBounds(center, size); } }
	}

	public sealed class SphereCollider : Collider
	{
		public SphereCollider()
		{
			radius = 0.5f;
		}

		public Vector3 center { get; set; }
		public float radius { get; set; }
		public override Bounds bounds { get { return WorldBounds(center, Vector3.one * radius * 2f); } }
	}

	public class CapsuleCollider : Collider
	{
		public CapsuleCollider()
		{
			radius = 0.5f;
			height = 2f;
			direction = 1;
		}

		public Vector3 center { get; set; }
		public float radius { get; set; }
		public float height { get; set; }
		public int direction { get; set; }

		public override Bounds bounds
		{
			get
			{
				Vector3 size = Vector3.one * radius * 2f;
				size[direction] = Mathf.Max(height, radius * 2f);
				return WorldBounds(center, size);
			}
		}
	}

	/// <summary>
	/// Keeps the base bounds, a zero-size box at the transform's position, whatever sharedMesh
	/// holds; Unity takes the box from the mesh.
	/// </summary>
	public sealed class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		public bool convex { get; set; }
	}

	public sealed class CharacterController : Collider
	{
		public CharacterController()
		{
			radius = 0.5f;
			height = 2f;
		}

		public Vector3 center { get; set; }
		public float radius { get; set; }
		public float height { get; set; }
		public float slopeLimit { get; set; }
		public float stepOffset { get; set; }
		/// <summary>
		/// Settable here; in Unity isGrounded is read-only and comes from the last move.
		/// </summary>
		public bool isGrounded { get; set; }
		public Vector3 velocity { get; private set; }

		/// <summary>
		/// A level's floor is the plane y 0, where every level lays its points: a move down stops with
		/// the capsule's foot on it and reports the contact (Below, isGrounded).
		/// </summary>
		public CollisionFlags Move(Vector3 motion)
		{
			float foot = bounds.min.y;
			isGrounded = motion.y < 0f && foot + motion.y <= 0f;
			if (isGrounded) motion.y = Mathf.Min(0f, -foot);
			transform.position += motion;
			velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
			return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
		}

		public bool SimpleMove(Vector3 speed)
		{
			Move(speed * Time.deltaTime);
			return isGrounded;
		}

		public override Bounds bounds { get { return WorldBounds(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); } }
	}

	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}

	public sealed class PhysicMaterial : Object
	{
		public float dynamicFriction { get; set; }
		public float staticFriction { get; set; }
		public float bounciness { get; set; }
	}

	public sealed class Rigidbody : Component
	{
		public Rigidbody()
		{
			mass = 1f;
			useGravity = true;
			angularDrag = 0.05f;
		}

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; }
		public float drag { get; set; }
		public float angularDrag { get; set; }
		public bool useGravity { get; set; }
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		/// <summary>
		/// Starts false here; a Unity Rigidbody detects collisions by default.
		/// </summary>
		public bool detectCollisions { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		/// <summary>
		/// Ignores both force and mode, so velocity stays as it was; Unity adds the force to the
		/// body in the physics step.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) { }
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
		public void Sleep() { velocity = Vector3.zero; }
		public void WakeUp() { }
		public bool IsSleeping() { return velocity == Vector3.zero; }
	}

	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	public enum CollisionDetectionMode
	{
		Discrete,
		Continuous,
		ContinuousDynamic
	}

	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}
}
