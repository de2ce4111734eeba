/*
 * Editor tool that builds one pickup object per weapon prefab. Each pickup gets a collider-free
 * copy of the weapon as a child and a fitted box collider. Prefab ids count up from StartId, so
 * StartId 100 with three weapons gives 100, 101 and 102.
 */
using UnityEngine;

public class PickupGenerator : MonoBehaviour {
	public GameObject PickupPrefab;
	public GameObject[] WeaponPrefabs;

	public int StartId;

	[ContextMenu("Generate Pickups")]
	public void GeneratePickups ()
	{
		int id = StartId;
		foreach (var weaponPrefab in WeaponPrefabs) {
			var pickupObject = Instantiate (PickupPrefab);
			var weaponObject = Instantiate (weaponPrefab);

			pickupObject.name = weaponObject.name.Replace ("(Clone)", string.Empty) + "_Pickup";

			var colliders = weaponObject.GetComponentsInChildren<Collider> ();
			// The weapon copy's own colliders are removed before FitCollider sizes the pickup's
			// box collider around its children.
			foreach (var col in colliders) {
				DestroyImmediate (col);
			}
			weaponObject.transform.parent = pickupObject.transform;
			weaponObject.transform.localPosition = Vector3.zero;
			weaponObject.transform.localRotation = Quaternion.identity;

			FitCollider.FitBoxColliderToChildren (pickupObject);

			pickupObject.GetComponent<PickupSerializationHelper> ().PrefabId = id;

			id++;
		}
	}
}
