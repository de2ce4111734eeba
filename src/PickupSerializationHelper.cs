/*
 * Component that stores a public integer prefab id; its Awake does nothing.
 */
using UnityEngine;
using UltimateSurvival;

public class PickupSerializationHelper : MonoBehaviour
{
		public int PrefabId;

		void Awake ()
		{
		}
}
