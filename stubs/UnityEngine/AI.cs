// Stand-in for Unity's navigation (UnityEngine.AI): a flat NavMesh on the plane y = 0 and an agent that walks straight to its destination.
namespace UnityEngine.AI
{
	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		/// <summary>
		/// Unity searches the baked NavMesh within maxDistance; this stub always snaps to y = 0 and
		/// succeeds when the height is within maxDistance.
		/// </summary>
		public static bool SamplePosition (Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = new Vector3 (sourcePosition.x, 0f, sourcePosition.z) };
			return System.Math.Abs (sourcePosition.y) <= maxDistance;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		private Vector3 m_Destination;

		public bool hasPath { get; private set; }
		public Vector3 velocity { get; private set; }
		public float remainingDistance { get { return hasPath ? Vector3.Distance (transform.position, m_Destination) : 0f; } }

		public bool SetDestination (Vector3 target)
		{
			m_Destination = target;
			hasPath = true;
			return true;
		}

		private void Update ()
		{
			var toTarget = m_Destination - transform.position;
			float distance = toTarget.magnitude, step = speed * Time.deltaTime;
			if (!hasPath || distance <= stoppingDistance) {
				velocity = Vector3.zero;
				hasPath &= distance > 0f;
				return;
			}
			step = System.Math.Min (step, distance);
			velocity = toTarget * (speed / distance);
			transform.position += toTarget * (step / distance);
		}
	}

	public class NavMeshObstacle : Behaviour
	{
		public Vector3 size = Vector3.one;
	}
}
