/*
 * Derives a loot object's serialization id from its world position, so an object that has not
 * moved keeps the same id across sessions. A zero id counts as unset and is recomputed on read.
 */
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
				var offset = (position - level1Point) * 100f;
				// Each axis is scaled by 100 and rounded before mixing, so the id depends on
				// position only in steps of 0.01 units.
				return Mathf.RoundToInt (offset.x) * 73856093 ^ Mathf.RoundToInt (offset.y) * 19349663 ^ Mathf.RoundToInt (offset.z) * 83492791;
		}
}
