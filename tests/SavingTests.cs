/*
 * Tests the saved game written as JSON to game.json in Application.persistentDataPath. Covers the
 * auto-save interval and forced saves, and a round trip across EngineLoop.Clear and a load on
 * start restoring player, look, time, inventory, rocks, statics, pickups, buildings, AIs and loot.
 * Also covers refusal of a save with another Version, deletion, and the loot and building helpers
 * used alone. ReadSave parses the file back into SerializationManager.GameState with JsonUtility
 * so tests can inspect what was written. Saves are counted by comparing SaveCount before and
 * after.
 */
using System.IO;
using System.Linq;
using UltimateSurvival;
using UltimateSurvival.AI;
using UltimateSurvival.Building;
using UnityEngine;
using Xunit;

public class SavingTests : SceneTest
{
	private static string SavePath { get { return Application.persistentDataPath + "/game.json"; } }

	private static SerializationManager.GameState ReadSave ()
	{
		return JsonUtility.FromJson<SerializationManager.GameState> (File.ReadAllText (SavePath));
	}

	[Fact]
	public void AutoSavingWritesTheGameEveryIntervalAndShowsTheMessage ()
	{
		var scene = GameScene.Load ();
		// With a 5 s interval, Run(4.9f) makes 49 steps of 0.1 s, so there is no save yet. The
		// next three steps reach 5.2 s and must give exactly one save.
		scene.Saving.Interval = 5f;
		int count = SerializationManager.SaveCount;
		EngineLoop.Run (4.9f);
		Assert.False (File.Exists (SavePath));
		Assert.False (scene.JustSavedUI.activeSelf);

		EngineLoop.Run (0.3f);
		Assert.Equal (count + 1, SerializationManager.SaveCount);
		Assert.True (scene.JustSavedUI.activeSelf);
		var state = ReadSave ();
		Assert.Equal ("1.0", state.Version);
		// The written state must hold the axe's durability of 70, three dinos (Type 1) in group 1,
		// two zombies (Type 0) in group 2, one building of three pieces, three pickups and a time
		// of day of 0.3.
		Assert.Equal (70f, state.Inventory.HotbarItems.Single (i => i.Name == "Stone Axe").Durability);
		Assert.Equal (3, state.AIs.AIs.Count (ai => ai.Type == 1 && ai.GroupId == 1));
		Assert.Equal (2, state.AIs.AIs.Count (ai => ai.Type == 0 && ai.GroupId == 2));
		Assert.Equal (3, state.Buildings.Buildings.Single ().Pieces.Length);
		Assert.Equal (3, state.Pickups.Pickups.Count);
		Assert.Equal (0.3f, state.TimeOfDay);

		// 3.2 s later the saved message has been hidden again. ForceSaveGame must write at once,
		// without a step.
		EngineLoop.Run (3.2f);
		Assert.False (scene.JustSavedUI.activeSelf);
		scene.Saving.ForceSaveGame ();
		Assert.Equal (count + 2, SerializationManager.SaveCount);
	}

	[Fact]
	public void StartingWithLoadRestoresTheSavedGame ()
	{
		var scene = GameScene.Load ();
		// One second lets the groups spawn. Each kind of state is then set to a value the scene
		// would not reach on its own.
		EngineLoop.Run (1f);
		scene.Player.Health.Set (55f);
		scene.Player.transform.position = new Vector3 (3f, 0f, 4f);
		TouchpadLook.SetState (30f, -10f);
		TimeOfDay.Instance.NormalizedTime = 0.7f;
		// Durability is set through the property value, so the saved 12 differs from the axe's
		// starting 70.
		scene.Inventory.m_HotbarCollection [0].CurrentItem.GetPropertyValue ("Durability").SetValue (ItemProperty.Type.Float, new ItemProperty.FloatRange { Current = 12f });
		scene.Rocks.GetAll () [1].SetHealth (40f);
		Object.Destroy (scene.Statics.transform.GetChild (1).gameObject);
		var victim = scene.Dinos.GetComponentsInChildren<DinoController> () [1];
		// The second dino is killed and 0.2 s are run before its loot is changed. Its id and
		// position are kept so it can be found after loading.
		victim.TakeDamage (-100f);
		EngineLoop.Run (0.2f);
		victim.GetComponentInChildren<LootObject> ().ItemHolders [0].SetItem (new SavableItem (scene.Item ("Wood"), 7));
		// Raw Meat is put in the crate's second holder. Raw Meat is removed from the item list
		// after reloading, and the assertions expect that holder to come back empty.
		scene.Put (scene.Crate.ItemHolders [1], "Raw Meat", 1);
		var saved = scene.Dinos.GetComponentsInChildren<DinoController> ().Select (d => d.SerializationId).ToArray ();
		var dead = (victim.SerializationId, victim.transform.position);
		var zombieIds = scene.Zombies.GetComponentsInChildren<AIBrain> ().Select (z => z.SerializationId).ToArray ();
		scene.Saving.ForceSaveGame ();

		// Clear destroys everything and resets the clock. The flag makes the new scene load the
		// save as it starts, and Raw Meat is removed before the steps in which that happens.
		EngineLoop.Clear ();
		AutoSaving.ShouldLoadGameProgressOnStart = true;
		scene = GameScene.Load ();
		scene.Inventory.Items.RemoveAll (i => i.Name == "Raw Meat");
		EngineLoop.Run (0.2f);

		Assert.Equal (55f, scene.Player.Health.Get ());
		Assert.Equal (new Vector3 (3f, 0f, 4f), scene.Player.transform.position);
		float rotX, rotY;
		TouchpadLook.GetState (out rotX, out rotY);
		Assert.Equal ((30f, -10f), (rotX, rotY));
		Assert.Equal (0.7f, TimeOfDay.Instance.NormalizedTime);
		var axe = scene.Inventory.m_HotbarCollection [0].CurrentItem;
		Assert.Equal (("Stone Axe", 12f), (axe.Name, axe.GetPropertyValue ("Durability").Float.Current));
		// The test never changed the 20 in inventory holder 1 or the rifle in equipment holder 1,
		// so these checks show that untouched items survive too.
		Assert.Equal (20, scene.Inventory.m_InventoryCollection [1].CurrentItem.CurrentInStack);
		Assert.Equal ("Rifle", scene.Inventory.m_EquipmentHolders [1].CurrentItem.Name);
		Assert.False (scene.Inventory.m_InventoryCollection [4].HasItem || scene.Crate.ItemHolders [1].HasItem);
		// Only the second rock keeps its lowered health, and only index 1 of the statics is listed
		// as destroyed.
		Assert.Equal (new [] { 100f, 40f, 100f }, scene.Rocks.GetAll ().Select (r => r.Health));
		Assert.Equal (new [] { 1 }, scene.Statics.GetDestroyedIdxs ());
		// Pickups are compared sorted by name, since their order is not fixed. The building is one
		// holder with its three pieces.
		Assert.Equal (new [] { "Rifle", "Wood", "Wood" }, Object.FindObjectsOfType<ItemPickup> ().Select (p => p.ItemToAdd.Name).OrderBy (n => n));
		Assert.Equal (3, Object.FindObjectsOfType<BuildingHolder> ().Single ().GetComponentsInChildren<BuildingPiece> ().Length);

		var restored = scene.Dinos.GetComponentsInChildren<DinoController> (true);
		// Ids are compared sorted: the same dinos, inactive ones included, must come back with
		// their saved SerializationId.
		Assert.Equal (saved.OrderBy (i => i), restored.Select (d => d.SerializationId).OrderBy (i => i));
		var restoredDead = restored.Single (d => d.SerializationId == dead.SerializationId);
		// One step later the dead dino must be at its saved position with zero health, its
		// Animator must have played Die at time 1, and its enabled loot must hold the 7 Wood put
		// there before saving.
		EngineLoop.Step (0.1f);
		Assert.Equal ((0f, dead.position), (restoredDead.Health, restoredDead.transform.position));
		var animator = restoredDead.GetComponent<Animator> ();
		Assert.Equal (("Die", 1f), (animator.PlayedState, animator.PlayedTime));
		var deadLoot = restoredDead.GetComponentInChildren<LootObject> ();
		Assert.True (deadLoot.enabled);
		Assert.Equal (("Wood", 7), (deadLoot.ItemHolders [0].CurrentItem.Name, deadLoot.ItemHolders [0].CurrentItem.CurrentInStack));
		Assert.Equal (zombieIds.OrderBy (i => i), scene.Zombies.GetComponentsInChildren<AIBrain> ().Select (z => z.SerializationId).OrderBy (i => i));
	}

	[Fact]
	public void ASaveOfAnotherVersionChangesNothing ()
	{
		var scene = GameScene.Load ();
		EngineLoop.Run (0.5f);
		scene.Saving.ForceSaveGame ();
		// Rewriting Version in the file to 0.9 makes it a save of another version. Health and
		// inventory are then changed so that a load which applied anything would show.
		File.WriteAllText (SavePath, File.ReadAllText (SavePath).Replace ("\"Version\":\"1.0\"", "\"Version\":\"0.9\""));
		scene.Player.Health.Set (20f);
		scene.Inventory.RemoveItemsFromCollection ("Inventory");

		scene.Serialization.LoadGame ();

		// LoadGame must leave both as changed: health at 20 and the inventory slot empty.
		Assert.Equal (20f, scene.Player.Health.Get ());
		Assert.False (scene.Inventory.m_InventoryCollection [1].HasItem);
	}

	[Fact]
	public void SavedGameHousekeeping ()
	{
		var scene = GameScene.Load ();
		EngineLoop.Step (0.1f);
		// Deleting first makes the check independent of any earlier save. SaveGame must then both
		// create the file and add one to SaveCount.
		SerializationManager.DeleteSave ();
		Assert.False (SerializationManager.SavedGameExists);

		int count = SerializationManager.SaveCount;
		scene.Serialization.SaveGame ();
		Assert.True (SerializationManager.SavedGameExists);
		Assert.Equal (count + 1, SerializationManager.SaveCount);

		SerializationManager.DeleteSave ();
		Assert.False (SerializationManager.SavedGameExists);
	}

	[Fact]
	public void LootIsMatchedToItsAIOrStaticParent ()
	{
		var scene = GameScene.Load ();
		EngineLoop.Run (0.5f);
		// The first dino is killed so its loot enters the state. The living dinos are expected to
		// have no entry.
		var dino = scene.Dinos.GetComponentInChildren<DinoController> ();
		dino.TakeDamage (-100f);
		EngineLoop.Run (0.2f);
		// The orphan loot has neither an AI nor a StaticLootId parent and must be left out. The
		// far crate has a StaticLootId and must be included although it is 1961 units away. The
		// step runs Start for the newly added components.
		var orphan = GameScene.Add<LootObject> (null, "Orphan Loot");
		orphan.ItemHolders.Add (new ItemHolder ());
		scene.Put (orphan.ItemHolders [0], "Rifle", 1);
		var crate = GameScene.Add<LootObject> (null, "Far Crate", new Vector3 (-1961f, 0f, -5f));
		crate.gameObject.AddComponent<StaticLootId> ();
		crate.ItemHolders.Add (new ItemHolder ());
		scene.Put (crate.ItemHolders [0], "Wood", 4);
		EngineLoop.Step (0.1f);

		var state = LootStateHelper.GetSerializableState ();

		var crateId = scene.Crate.GetComponent<StaticLootId> ().SerializationId;
		var zombieIds = scene.Zombies.GetComponentsInChildren<AIBrain> ().Select (z => z.SerializationId);
		// Expected parents are every zombie, the scene crate, the far crate and the dead dino,
		// compared sorted since order is not fixed.
		Assert.Equal (zombieIds.Concat (new [] { crateId, crate.GetComponent<StaticLootId> ().SerializationId, dino.SerializationId }).OrderBy (i => i), state.Loots.Select (l => l.ParentId).OrderBy (i => i));
		Assert.Equal ("Bow", state.Loots.Single (l => l.ParentId == crateId).Items.Single ().Name);
		Assert.Equal (("Raw Meat", 3), state.Loots.Single (l => l.ParentId == dino.SerializationId).Items.Select (i => (i.Name, i.Amount)).Single ());

		// The holders are emptied, and ApplyState must put each item back on the loot whose parent
		// id matches.
		scene.Crate.ItemHolders [0].SetItem (null);
		crate.ItemHolders [0].SetItem (null);
		dino.GetComponentInChildren<LootObject> ().ItemHolders [0].SetItem (null);
		LootStateHelper.ApplyState (state);
		Assert.Equal (("Bow", "Wood"), (scene.Crate.ItemHolders [0].CurrentItem.Name, crate.ItemHolders [0].CurrentItem.Name));
		Assert.Equal ("Raw Meat", dino.GetComponentInChildren<LootObject> ().ItemHolders [0].CurrentItem.Name);
	}

	[Fact]
	public void BuildingsComeBackWithTheirSocketsAndAttachments ()
	{
		GameScene.Load ();
		EngineLoop.Step (0.1f);
		var helper = Object.FindObjectOfType<BuildingStateHelper> ();
		var state = helper.GetSerializableState ();

		// Passing the state through JSON and back checks that it survives JsonUtility, not just
		// that the in-memory object is intact.
		helper.ApplyState (JsonUtility.FromJson<BuildingsInfo> (JsonUtility.ToJson (state)));

		var holder = Object.FindObjectsOfType<BuildingHolder> ().Single ();
		// Pieces are keyed by PrefabId 1 to 3. ToDictionary throws if two pieces share an id.
		var pieces = holder.GetComponentsInChildren<BuildingPiece> ().ToDictionary (p => p.GetComponent<BuildingPieceSerializationHelper> ().PrefabId);
		Assert.Equal (3, pieces.Count);
		Assert.Equal (new Vector3 (20f, 2f, 22f), pieces [3].transform.position);
		// Expected tree: piece 1 stands alone, and pieces 2 and 3 are attached on it. Piece 1's
		// first socket is empty and its second holds 2 as a wall then 3 as a floor. Piece 2's
		// first socket holds 3 as a roof.
		Assert.True (pieces [1].AttachedOn == null && pieces [2].AttachedOn == pieces [1] && pieces [3].AttachedOn == pieces [1]);
		Assert.Empty (pieces [1].Sockets [0].Occupiers);
		Assert.Equal (new [] { (pieces [2], BuildingSpace.Wall), (pieces [3], BuildingSpace.Floor) }, pieces [1].Sockets [1].Occupiers.Select (o => (o.Occupier, o.OccupiedSpace)));
		Assert.Equal ((pieces [3], BuildingSpace.Roof), pieces [2].Sockets [0].Occupiers.Select (o => (o.Occupier, o.OccupiedSpace)).Single ());
		// Every restored piece must be Placed and belong to the one holder.
		Assert.True (pieces.Values.All (p => p.State == PieceState.Placed && p.Building == holder));
	}
}
