// Replacement for the Ultimate Survival kit's world pieces that the game's scripts use: mineable rocks and trees,
// hit boxes, surfaces, first-person objects, the time of day and the zombie brain.
using UnityEngine;

namespace UltimateSurvival
{
	public class MineableObject : MonoBehaviour
	{
		[SerializeField]
		private float m_Health = 100f;

		public float Health { get { return m_Health; } }

		public void SetHealth (float health) { m_Health = health; }

		public void ResetObject () { m_Health = 100f; }
	}

	public class HitBox : MonoBehaviour
	{
	}

	public class SurfaceIdentity : MonoBehaviour
	{
		public Texture Texture;
	}

	public class FPManager : MonoBehaviour
	{
	}

	public class FPObject : MonoBehaviour
	{
		public string ObjectName;
	}

	public class FPHitscan : FPObject
	{
	}

	public class FPBow : FPObject
	{
	}

	public class FPSpear : FPObject
	{
	}

	public class TimeOfDay : MonoBehaviour
	{
		public static TimeOfDay Instance { get; private set; }

		// 0 to 1 over a day.
		public float NormalizedTime;

		private void Awake () { Instance = this; }
	}
}

namespace UltimateSurvival.AI
{
	public class AIBrain : MonoBehaviour
	{
		public int SerializationId { get; set; }

		private void Awake () { SerializationId = Random.Range (int.MinValue, int.MaxValue); }
	}
}

namespace UltimateSurvival.Extensions
{
}
