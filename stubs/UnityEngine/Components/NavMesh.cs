// Stand-in for the Unity engine (UnityEngine.NavMeshAgent, NavMesh, NavMeshObstacle): there is no
// navigation mesh, every point is walkable; an agent walks its transform straight toward its destination
// at its speed as the frame loop runs.
namespace UnityEngine
{
	public sealed class NavMeshAgent : Behaviour
	{
		bool m_Stopped;

		public NavMeshAgent()
		{
			speed = 3.5f;
			angularSpeed = 120f;
			acceleration = 8f;
			radius = 0.5f;
			height = 2f;
			autoRepath = true;
			updatePosition = true;
			updateRotation = true;
			avoidancePriority = 50;
		}

		public float speed { get; set; }
		public float angularSpeed { get; set; }
		public float acceleration { get; set; }
		public float stoppingDistance { get; set; }
		public float radius { get; set; }
		public float height { get; set; }
		public float baseOffset { get; set; }
		public bool autoRepath { get; set; }
		public bool autoBraking { get; set; }
		public bool updatePosition { get; set; }
		public bool updateRotation { get; set; }
		public int avoidancePriority { get; set; }
		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; }
		public Vector3 destination { get; set; }
		public bool hasPath { get; private set; }
		public bool pathPending { get { return false; } }
		public Vector3 velocity { get; set; }
		public Vector3 nextPosition { get { return transform.position; } set { transform.position = value; } }
		public bool isOnNavMesh { get { return true; } }
		public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, destination) : 0f; } }
		public bool isStopped { get { return m_Stopped; } set { m_Stopped = value; } }

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasPath = true;
			m_Stopped = false;
			return true;
		}

		public void Stop() { m_Stopped = true; velocity = Vector3.zero; }
		public void Stop(bool stopUpdates) { Stop(); }
		public void Resume() { m_Stopped = false; }

		public void ResetPath()
		{
			hasPath = false;
			velocity = Vector3.zero;
		}

		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			hasPath = false;
			return true;
		}

		/// <summary>
		/// Moves by the full offset because there is no mesh to clamp to; Unity keeps the agent on
		/// the navigation mesh.
		/// </summary>
		public void Move(Vector3 offset) { transform.position += offset; }

		internal override void Tick()
		{
			if (!hasPath || m_Stopped) return;
			Vector3 to = destination - transform.position;
			float left = to.magnitude, step = speed * Time.deltaTime;
			if (left <= Mathf.Max(stoppingDistance, step))
			{
				// As in Unity, the agent keeps its path at the end of it (remainingDistance near 0).
				if (updatePosition && left <= step) transform.position = destination;
				velocity = Vector3.zero;
				return;
			}
			velocity = to / left * speed;
			if (updatePosition) transform.position += to / left * step;
			Vector3 flat = new Vector3(to.x, 0f, to.z);
			if (updateRotation && flat.sqrMagnitude > 1E-06f) transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * Time.deltaTime);
		}
	}

	public enum ObstacleAvoidanceType
	{
		NoObstacleAvoidance,
		LowQualityObstacleAvoidance,
		MedQualityObstacleAvoidance,
		GoodQualityObstacleAvoidance,
		HighQualityObstacleAvoidance
	}

	public sealed class NavMeshObstacle : Behaviour
	{
		public bool carving { get; set; }
		public float radius { get; set; }
		public float height { get; set; }
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public bool hit { get; set; }
	}

	public struct NavMeshTriangulation
	{
		public Vector3[] vertices;
		public int[] indices;
	}

	public sealed class NavMesh
	{
		public const int AllAreas = -1;

		/// <summary>
		/// Ignores maxDistance and areaMask and always reports a hit at the source point itself;
		/// Unity returns false when no navigation mesh lies within maxDistance, and otherwise gives
		/// the nearest point on the mesh.
		/// </summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit();
			hit.position = sourcePosition;
			hit.hit = true;
			return true;
		}

		/// <summary>
		/// Always gives empty arrays here; Unity gives the baked mesh's vertices and triangle
		/// indices.
		/// </summary>
		public static NavMeshTriangulation CalculateTriangulation()
		{
			NavMeshTriangulation t;
			t.vertices = new Vector3[0];
			t.indices = new int[0];
			return t;
		}
	}
}
