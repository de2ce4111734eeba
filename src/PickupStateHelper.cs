using UnityEngine;
using UltimateSurvival;
using System.Collections.Generic;

public class PickupStateHelper : MonoBehaviour
{
		public ItemPickup[] PickupPrefabs;
		private Dictionary<int, GameObject> m_PrefabsByType = new Dictionary<int, GameObject> ();

		void Awake ()
		{
				foreach (var piece in PickupPrefabs) {
						var prefabId = piece.GetComponent<PickupSerializationHelper> ().PrefabId;
						if (m_PrefabsByType.ContainsKey (prefabId)) {
								Debug.LogError(prefabId);
						}
						m_PrefabsByType [prefabId] = piece.gameObject;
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
				foreach (var itemPickup in existingPickups) {
						Destroy (itemPickup.gameObject);
				}
				foreach (var dpickup in pickups.Pickups) {
						var prefabId = dpickup.PrefabId;
						GameObject prefab = m_PrefabsByType [prefabId];
						var obj = Instantiate(prefab);
						ItemData itemData;
						var res = InventoryController.Instance.FindItem (dpickup.ItemName,out itemData);
						SavableItem sItem = new SavableItem (itemData, dpickup.Amount);
						obj.GetComponent<ItemPickup>().ItemToAdd = sItem;
						obj.transform.position = dpickup.Position;
						obj.transform.rotation = dpickup.Rotation;
				}
		}
}
