/*
 * Slides the object along world X between its starting X and that value plus MaxOffset, one sweep
 * every Duration seconds.
 */
using UnityEngine;

public class PingPong : MonoBehaviour
{
		private float m_InitialX;
		private float m_Offset;
		public float Duration = 10f;
		public float MaxOffset = 0.5f;

		void Awake ()
		{
				m_InitialX = transform.position.x;
		}

		void Update ()
		{
				m_Offset = Mathf.PingPong (Time.time / (Duration / MaxOffset), MaxOffset);
				Vector3 position = transform.position;
				position.x = m_InitialX + m_Offset;
				transform.position = position;
		}
}
