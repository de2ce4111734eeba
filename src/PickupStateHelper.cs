/*
 * Saves and restores item pickups lying in the scene. Each pickup is stored with the PrefabId of
 * its PickupSerializationHelper, its item name, stack amount and transform. Loading destroys every
 * existing pickup, then instantiates one per record from the prefab table built in Awake and gives
 * it a new SavableItem found by name.
 */
using UnityEngine;
using UltimateSurvival;
using System.Collections.Generic;

public class PickupStateHelper : MonoBehaviour
{
		public ItemPickup[] PickupPrefabs;
		private Dictionary<int, GameObject> m_PrefabsByType = new Dictionary<int, GameObject> ();

		void Awake ()
		{
				foreach (var pickup in PickupPrefabs) {
						var prefabId = pickup.GetComponent<PickupSerializationHelper> ().PrefabId;
						// A duplicate PrefabId is logged as an error, and the later prefab
						// replaces the earlier one in the table.
						if (m_PrefabsByType.ContainsKey (prefabId)) {
								Debug.LogError(prefabId);
						}
						m_PrefabsByType [prefabId] = pickup.gameObject;
				}
		}

		public PickupsInfo GetSerializableState ()
		{
				PickupsInfo state = new PickupsInfo ();
				state.Pickups = new List<PickupInfo> ();
				ItemPickup[] pickups = Object.FindObjectsOfType<ItemPickup> ();
				foreach (var itemPickup in pickups) {
						PickupInfo pickupInfo = new PickupInfo {
								PrefabId = itemPickup.GetComponent<PickupSerializationHelper> ().PrefabId,
								Amount = itemPickup.ItemToAdd.CurrentInStack,
								ItemName = itemPickup.ItemToAdd.Name,
								Position = itemPickup.transform.position,
								Rotation = itemPickup.transform.rotation
						};
						state.Pickups.Add (pickupInfo);
				}
				return state;
		}

		public void ApplyState (PickupsInfo pickups)
		{
		 
				ItemPickup[] existingPickups = Object.FindObjectsOfType<ItemPickup> ();
				// Unity's Destroy takes effect at the end of the frame, so the old objects still
				// exist while the new ones are created.
				foreach (var itemPickup in existingPickups) {
						Destroy (itemPickup.gameObject);
				}
				foreach (var pickupInfo in pickups.Pickups) {
						// Every saved PrefabId must be in the table built in Awake; otherwise the
						// dictionary lookup throws.
						GameObject prefab = m_PrefabsByType [pickupInfo.PrefabId];
						var obj = Instantiate(prefab);
						ItemData itemData;
						InventoryController.Instance.FindItem (pickupInfo.ItemName,out itemData);
						SavableItem sItem = new SavableItem (itemData, pickupInfo.Amount);
						obj.GetComponent<ItemPickup>().ItemToAdd = sItem;
						obj.transform.position = pickupInfo.Position;
						obj.transform.rotation = pickupInfo.Rotation;
				}
		}
}
