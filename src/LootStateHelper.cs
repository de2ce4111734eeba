/*
 * Saves and restores the items held by loot objects. Each enabled LootObject is keyed by the
 * SerializationId of the AIBrain or DinoController above it, or else of a StaticLootId on the same
 * object; loot with none of these is skipped. Restoring resolves each saved ParentId against
 * zombies, then dinos, then static loot ids. It then enables the LootObject it finds, clears its
 * holders and refills them in order with the saved items.
 */
using UnityEngine;
using UltimateSurvival;
using UltimateSurvival.AI;
using UltimateSurvival.GUISystem;
using System.Collections.Generic;
using System.Linq;

public class LootStateHelper
{

		public static LootsState GetSerializableState ()
		{

				LootsState state = new LootsState ();
				state.Loots = new List<LootState> ();
				LootObject[] loots = Object.FindObjectsOfType<LootObject> ();
		
				foreach (var lootObj in loots) {
						// Disabled loot objects are not saved; ApplyState enables each LootObject
						// it restores.
						if (!lootObj.enabled) {
								continue;
						}
						// The zero is always overwritten below, or the loot is skipped.
						int parentId = 0;
						AIBrain parentZombie = lootObj.GetComponentInParent<AIBrain> ();
						DinoController parentDino = null;
						if (!parentZombie) {
								parentDino = lootObj.GetComponentInParent<DinoController> ();
						}
				
						if (parentZombie) {
								parentId = parentZombie.SerializationId;			
						} else if (parentDino) {
								parentId = parentDino.SerializationId;
						} else {
								StaticLootId parentStatic = lootObj.GetComponent<StaticLootId> ();
								if (parentStatic == null) {
										continue;
								}
								parentId = parentStatic.SerializationId;
						}
						var lootState = new LootState ();
						lootState.ParentId = parentId;
						lootState.Items = new List<LootItem> ();
						if (lootObj.ItemHolders != null) {
				
								foreach (var holder in lootObj.ItemHolders) {
										if (holder.CurrentItem == null) {
												continue;
										}
								
										var item = new LootItem {
												Amount = holder.CurrentItem.CurrentInStack,
												Name = holder.CurrentItem.Name
										};
										lootState.Items.Add (item);
								}
						}
						state.Loots.Add (lootState);
				}
				return state;
		}

		public static void ApplyState (LootsState state)
		{
		
				AIBrain[] zombies = Object.FindObjectsOfType<AIBrain> ();
				DinoController[] dinos = Object.FindObjectsOfType<DinoController> ();
				StaticLootId[] staticLoots = Object.FindObjectsOfType<StaticLootId> ();

				foreach (var loot in state.Loots) {
						Component lootParent = zombies.FirstOrDefault (i => i.SerializationId == loot.ParentId);
						if (!lootParent) {
								lootParent = dinos.FirstOrDefault (i => i.SerializationId == loot.ParentId);
						}
						if (!lootParent) {
								lootParent = staticLoots.FirstOrDefault (i => i.SerializationId == loot.ParentId);
						}
				
						if (lootParent == null) {			
								continue;
						}
						// The true argument lets a disabled LootObject below the parent be found.
						LootObject lootObj = lootParent.GetComponentInChildren<LootObject> (true);
						lootObj.enabled = true;
						foreach (var holder in lootObj.ItemHolders) {
								holder.SetItem (null);
						}
						int idx = 0;
						// Saved items fill holders in order. Extra holders stay empty, and items
						// beyond the holder count are dropped. An unknown item name leaves its
						// holder empty but still advances idx, so later items keep their
						// positions.
						foreach (var holder in lootObj.ItemHolders) {
								if (idx >= loot.Items.Count) {
										break;
								}
								var item = loot.Items [idx];
								ItemData itemData;
								if (!InventoryController.Instance.FindItem (item.Name, out itemData)) {
										idx++;
										continue;
								}
								var sItem = new SavableItem (itemData, item.Amount);
								holder.SetItem (sItem);
								idx++;
						}
				}
		}
}
