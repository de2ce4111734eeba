using UnityEngine;

[ExecuteInEditMode]
public class StaticLootId : MonoBehaviour
{
		private int m_SerializationId;

		public int SerializationId {
				get {
						if (m_SerializationId == 0) {
								InitId ();
						}
						return m_SerializationId;
				}
		}

		void Awake ()
		{
				InitId ();
		}

		private void InitId ()
		{
				m_SerializationId = SerializationIdFromPosition (transform.position);
		}

		private static int SerializationIdFromPosition(Vector3 position)
		{
				var level1Point = new Vector3 (-978f, 187f, 325f);
				var distance = Vector3.Distance (position, level1Point);
				int result = Mathf.RoundToInt (distance * 100f);
				return result;
		}
}
