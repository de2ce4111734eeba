/*
 * Saves and restores the contents of the inventory, hotbar and equipment slots of an
 * InventoryController. Each occupied slot is stored with its index, stack amount, item name and
 * durability; -1 marks items without a Durability property. Restoring first empties all three
 * collections. It then looks up each saved name with FindItem, adds the stored amount into the
 * slot with the same index and writes the durability back. Names that FindItem does not know are
 * skipped.
 */
using UltimateSurvival;
using System.Collections.Generic;
using UnityEngine;

public class InventoryStateUtil
{

		public static InventoryState GetSerializableState (InventoryController controller)
		{
		
				InventoryState state = new InventoryState ();
				state.HotbarItems = new List<ItemInfo> ();
				state.InventoryItems = new List<ItemInfo> ();
				state.EquipmentItems = new List<ItemInfo> ();
		
				// Only occupied slots are written, so Idx keeps each item's slot position across
				// the gaps; for example, items in slots 0 and 4 are saved as Idx 0 and Idx 4.
				for (int i = 0; i < controller.m_InventoryCollection.Count; i++) {
						var holder = controller.m_InventoryCollection [i];
						if (holder.HasItem) {
				
								state.InventoryItems.Add (new ItemInfo {
										Idx = i,
										Amount = holder.CurrentItem.CurrentInStack,
										Name = holder.CurrentItem.Name,
										Durability = GetDurability (holder.CurrentItem)
								});
						}
				}
				for (int i = 0; i < controller.m_HotbarCollection.Count; i++) {
						var holder = controller.m_HotbarCollection [i];
						if (holder.HasItem) {
				
								state.HotbarItems.Add (new ItemInfo {
										Idx = i,
										Amount = holder.CurrentItem.CurrentInStack,
										Name = holder.CurrentItem.Name,
										Durability = GetDurability (holder.CurrentItem)
								});
						}
				}
				for (int i = 0; i < controller.m_EquipmentHolders.Count; i++) {
						var holder = controller.m_EquipmentHolders [i];
						if (holder.HasItem) {
				
								state.EquipmentItems.Add (new ItemInfo {
										Idx = i,
										Amount = holder.CurrentItem.CurrentInStack,
										Name = holder.CurrentItem.Name,
										Durability = GetDurability (holder.CurrentItem)
								});
						}
				}
		
				return state;
		}

		private static float GetDurability (SavableItem item)
		{
				// SetDurability tests the restored item for the property itself rather than
				// checking for this -1.
				return item.HasProperty ("Durability") ? item.GetPropertyValue ("Durability").Float.Current : -1;
		}

		public static void ApplyState (InventoryState state, InventoryController controller)
		{
				// Inventory and hotbar are cleared by collection name and equipment holder by
				// holder, so every slot is empty before TryAddItem fills it.
				controller.RemoveItemsFromCollection ("Inventory");
				controller.RemoveItemsFromCollection ("Hotbar");

				foreach (var holder in controller.m_EquipmentHolders) {
						holder.SetItem (null);
				}

				foreach (var itemInfo in state.InventoryItems) {
						int addedAmount;
						ItemData itemData;
						if (!controller.FindItem (itemInfo.Name, out itemData)) {
								continue;
						}
						// Idx must be a valid slot index of the current collection. TryAddItem
						// reports the amount it actually added through addedAmount, which is not
						// read here.
						controller.m_InventoryCollection [itemInfo.Idx].TryAddItem (itemData, itemInfo.Amount, out addedAmount);
						SetDurability (controller.m_InventoryCollection [itemInfo.Idx].CurrentItem, itemInfo);
				}

				foreach (var itemInfo in state.HotbarItems) {
						int addedAmount;
						ItemData itemData;
						if (!controller.FindItem (itemInfo.Name, out itemData)) {
								continue;
						}
						controller.m_HotbarCollection [itemInfo.Idx].TryAddItem (itemData, itemInfo.Amount, out addedAmount);
						SetDurability (controller.m_HotbarCollection [itemInfo.Idx].CurrentItem, itemInfo);
				}

				foreach (var itemInfo in state.EquipmentItems) {
						ItemData itemData;
						if (!controller.FindItem (itemInfo.Name, out itemData)) {
								continue;
						}
						int addedAmount;
						controller.m_EquipmentHolders [itemInfo.Idx].TryAddItem (itemData, itemInfo.Amount, out addedAmount);
						SetDurability (controller.m_EquipmentHolders [itemInfo.Idx].CurrentItem, itemInfo);
				}
		}

		private static void SetDurability (SavableItem savableItem, ItemInfo itemInfo)
		{
				if (!savableItem.HasProperty ("Durability")) {
						return;
				}
				// The Float value is read, its Current replaced and the whole value set back
				// through SetValue. For example, a saved 35 becomes the current durability, while
				// the other fields stay as they were read.
				var durability = savableItem.GetPropertyValue ("Durability").Float;
				durability.Current = itemInfo.Durability;
				savableItem.GetPropertyValue ("Durability").SetValue (ItemProperty.Type.Float, durability);
		}

}
