/*
 * Component that stores a prefab id as a public integer.
 */
using UnityEngine;

public class BuildingPieceSerializationHelper : MonoBehaviour
{
		public int PrefabId;

}
