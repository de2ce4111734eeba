/*
 * Build lays out config, player, inventory, world, buildings, pickups, AI groups, saving and HUD
 * under Root. Every template goes under the separate Prefabs root and is cloned from there. Order
 * inside Build matters: Item asks Inventory for item data, so Inventory and its seven definitions
 * must come before any Put, the crate, the dino loot or the pickups. Program also uses the static
 * Add and Settings helpers to make the menu's config.
 */
using UltimateSurvival;
using UltimateSurvival.AI;
using UltimateSurvival.Building;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using GUI = UltimateSurvival.GUISystem;

// The game scene as the Unity scene holds it, built in code: the host's part, shared by the example and the tests.
// It is built inactive, as a scene on disk, and loaded by activating its root.
public class GameScene
{
	/// <summary>
	/// Prefabs is a second root that is never put under Root and never activated. It holds only the
	/// templates that Build, AIGroup and StaticObjectManager clone.
	/// </summary>
	public GameObject Root, Prefabs;
	public PlayerEventHandler Player;
	public InventoryController Inventory;
	public AIGroup Dinos, Zombies;
	public SerializationManager Serialization;
	public AutoSaving Saving;
	public MineableObjectManager Rocks, Trees;
	public StaticObjectManager Statics;
	public LootObject Crate;
	public GameObject JustSavedUI, AimButton, InteractButton, PlaceButton, RotateJoystick;
	public ETCButton SelectButton, CloseBuildingWheelButton;
	public GUI.BuildingCategory[] Categories;
	public BuildingPiecePanel PiecePanel;

	/// <summary>
	/// Build sets every reference between objects before Root is activated; saveFileName only
	/// reaches GameSettings.GameStateFileName.
	/// </summary>
	public static GameScene Load (string saveFileName = "game.json")
	{
		var scene = new GameScene ();
		scene.Build (saveFileName);
		scene.Root.SetActive (true);
		return scene;
	}

	/// <summary>
	/// The position is set before parenting, and the component is returned. A null parent leaves
	/// the object at the top level, as for the menu's config.
	/// </summary>
	public static T Add<T> (GameObject parent, string name, Vector3 position = default (Vector3)) where T : Component, new()
	{
		var go = new GameObject (name);
		go.transform.position = position;
		if (parent != null) {
			go.transform.SetParent (parent.transform);
		}
		return go.AddComponent<T> ();
	}

	/// <summary>
	/// Each call makes a fresh settings object with the fixed scene names "Menu" and "Game".
	/// </summary>
	public static GameSettings Settings (string saveFileName = "game.json")
	{
		var settings = ScriptableObject.CreateInstance<GameSettings> ();
		settings.MenuScene = "Menu";
		settings.GameScene = "Game";
		settings.GameStateFileName = saveFileName;
		return settings;
	}

	/// <summary>
	/// Returns whatever InventoryController.FindItem puts in its out argument, so it can be used
	/// only once Build has created the controller.
	/// </summary>
	public ItemData Item (string name)
	{
		ItemData data;
		Inventory.FindItem (name, out data);
		return data;
	}

	/// <summary>
	/// The count actually added is ignored. A durability of zero or more overwrites the held item's
	/// Durability, so the Stone Axe Put below leaves it at 70 instead of the 100 NewItem set. Only
	/// items made with that property are given one.
	/// </summary>
	public void Put (ItemHolder holder, string name, int amount, float durability = -1f)
	{
		int added;
		holder.TryAddItem (Item (name), amount, out added);
		if (durability >= 0f) {
			holder.CurrentItem.GetPropertyValue ("Durability").SetValue (ItemProperty.Type.Float, new ItemProperty.FloatRange { Current = durability });
		}
	}

	private static ItemData NewItem (string name, bool durability = false, bool buildable = false)
	{
		var data = new ItemData { Name = name, DisplayName = name == "Wood" ? "" : name.ToUpper (), IsBuildable = buildable };
		if (durability) {
			data.PropertyValues.Add (new ItemProperty.Value { Name = "Durability", Float = new ItemProperty.FloatRange { Current = 100f } });
		}
		return data;
	}

	private void Build (string saveFileName)
	{
		Root = new GameObject ("Game Scene");
		Root.SetActive (false);
		Prefabs = new GameObject ("Prefabs");
		Prefabs.SetActive (false);

		// Config
		Add<GameConfig> (Root, "Game Config").Settings = Settings (saveFileName);
		Add<GetMemory> (Root, "Memory");

		// Player
		Player = Add<PlayerEventHandler> (Root, "Player");
		Add<TouchpadLook> (Player.gameObject, "Camera");
		Add<TimeOfDay> (Root, "Time Of Day").NormalizedTime = 0.3f;
		Add<AIDistanceDisabler> (Root, "AI Distance Disabler");

		var fpManager = Add<FPManager> (Player.gameObject, "FP Manager");
		Add<FPHitscan> (fpManager.gameObject, "Rifle").ObjectName = "Rifle";
		Add<FPBow> (fpManager.gameObject, "Bow").ObjectName = "Bow";
		Add<FPObject> (fpManager.gameObject, "Stone Axe").ObjectName = "Stone Axe";

		// Inventory
		Inventory = Add<InventoryController> (Root, "Inventory");
		Inventory.Items.AddRange (new [] { NewItem ("Stone Axe", true), NewItem ("Rifle", true), NewItem ("Bow"), NewItem ("Wood"),
			NewItem ("Raw Meat"), NewItem ("Wooden Wall", buildable: true), NewItem ("Building Plan") });
		// There are eight inventory slots, four hotbar slots and two equipment holders. The Put
		// calls below index within these, with hotbar [3] being the last.
		for (int i = 0; i < 8; i++) {
			Inventory.m_InventoryCollection.Add (new ItemHolder ());
		}
		for (int i = 0; i < 4; i++) {
			Inventory.m_HotbarCollection.Add (new ItemHolder ());
		}
		Inventory.m_EquipmentHolders.Add (new ItemHolder ());
		Inventory.m_EquipmentHolders.Add (new ItemHolder ());
		Put (Inventory.m_InventoryCollection [1], "Wood", 20);
		Put (Inventory.m_InventoryCollection [4], "Raw Meat", 2);
		Put (Inventory.m_HotbarCollection [0], "Stone Axe", 1, 70f);
		Put (Inventory.m_HotbarCollection [2], "Building Plan", 1);
		Put (Inventory.m_HotbarCollection [3], "Wooden Wall", 5);
		Put (Inventory.m_EquipmentHolders [1], "Rifle", 1, 45f);

		// World
		Statics = Add<StaticObjectManager> (Root, "Static Objects");
		// The barrel templates sit at z = 0, 3 and 6. StaticObjectManager.Awake clones them in
		// this order, so indices 0 to 2 are the ones GetDestroyedIdxs reports.
		Statics.Prefabs = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			Statics.Prefabs [i] = Add<MeshFilter> (Prefabs, "Barrel " + i, new Vector3 (-10f, 0f, i * 3f)).gameObject;
		}
		Rocks = Add<MineableObjectManager> (Root, "Rocks");
		Trees = Add<MineableObjectManager> (Root, "Trees");
		for (int i = 0; i < 3; i++) {
			Add<MineableObject> (Rocks.gameObject, "Rock " + i, new Vector3 (15f, 0f, i * 4f));
			Add<MineableObject> (Trees.gameObject, "Tree " + i, new Vector3 (-15f, 0f, i * 4f));
		}
		Crate = Add<LootObject> (Root, "Crate", new Vector3 (5f, 0f, -5f));
		Crate.gameObject.AddComponent<StaticLootId> ();
		Crate.ItemHolders.Add (new ItemHolder ());
		Crate.ItemHolders.Add (new ItemHolder ());
		Put (Crate.ItemHolders [0], "Bow", 1);

		// Buildings: a foundation with a wall and a floor attached on it
		var buildings = Add<BuildingStateHelper> (Root, "Buildings");
		var pieceNames = new [] { "Foundation", "Wall", "Floor" };
		buildings.BuildingPiecePrefabs = new BuildingPiece[3];
		for (int i = 0; i < 3; i++) {
			var prefab = Add<BuildingPiece> (Prefabs, pieceNames [i]);
			prefab.gameObject.AddComponent<BuildingPieceSerializationHelper> ().PrefabId = i + 1;
			prefab.Sockets = new [] { new Socket (), new Socket () };
			buildings.BuildingPiecePrefabs [i] = prefab;
		}
		var holder = Add<BuildingHolder> (Root, "Building");
		var pieces = new BuildingPiece[3];
		for (int i = 0; i < 3; i++) {
			// Foundation, wall and floor land at (20, 0, 20), (20, 1, 21) and (20, 2, 22). Wall
			// and floor are attached on the foundation, and each piece is Placed before it goes
			// into the holder.
			pieces [i] = Object.Instantiate (buildings.BuildingPiecePrefabs [i]);
			pieces [i].transform.position = new Vector3 (20f, i, 20f + i);
			pieces [i].AttachedOn = i > 0 ? pieces [0] : null;
			pieces [i].SetState (PieceState.Placed);
			holder.AddPiece (pieces [i]);
		}
		// Foundation socket 1 holds the wall as Wall and the floor as Floor, and wall socket 0
		// holds the floor as Roof. These indices need the two sockets that every prefab was given.
		pieces [0].Sockets [1].OccupySpace (BuildingSpace.Wall, pieces [1]);
		pieces [0].Sockets [1].OccupySpace (BuildingSpace.Floor, pieces [2]);
		pieces [1].Sockets [0].OccupySpace (BuildingSpace.Roof, pieces [2]);

		// Pickups
		var pickups = Add<PickupStateHelper> (Root, "Pickups");
		pickups.PickupPrefabs = new ItemPickup[2];
		for (int i = 0; i < 2; i++) {
			pickups.PickupPrefabs [i] = Add<ItemPickup> (Prefabs, "Pickup " + i);
			pickups.PickupPrefabs [i].gameObject.AddComponent<PickupSerializationHelper> ().PrefabId = 10 + i;
		}
		// The three pickups alternate templates by i % 2: Wood x1 at (0, 0, 8), Rifle x2 at (2, 0,
		// 8) and Wood x3 at (4, 0, 8). Each clone is parented under Root.
		for (int i = 0; i < 3; i++) {
			var pickup = Object.Instantiate (pickups.PickupPrefabs [i % 2]);
			pickup.ItemToAdd = new SavableItem (Item (i == 1 ? "Rifle" : "Wood"), i + 1);
			pickup.transform.position = new Vector3 (i * 2f, 0f, 8f);
			pickup.gameObject.AddComponent<PingPong> ();
			pickup.transform.SetParent (Root.transform);
		}

		// AI: a group of dinos and a group of zombies
		var aiManager = Add<AIGroupManager> (Root, "AI Groups");
		// The raptor template, whose loot child holds three Raw Meat, is cloned by the Raptors
		// group, which keeps AIGroup's default cap of 3.
		var dino = Add<DinoController> (Prefabs, "Raptor");
		dino.gameObject.AddComponent<Animator> ();
		dino.gameObject.AddComponent<NavMeshAgent> ();
		dino.gameObject.AddComponent<AudioSource> ();
		dino.CanEat = true;
		dino.AttackSounds = new [] { new AudioClip { name = "Bite" } };
		dino.DeathSounds = new [] { new AudioClip { name = "Roar" } };
		var dinoLoot = Add<LootObject> (dino.gameObject, "Loot");
		dinoLoot.ItemHolders.Add (new ItemHolder ());
		Put (dinoLoot.ItemHolders [0], "Raw Meat", 3);
		Dinos = Add<AIGroup> (aiManager.gameObject, "Raptors", new Vector3 (12f, 0f, 12f));
		Dinos.SerializationId = 1;
		Dinos.AgentPrefab = dino.gameObject;

		// The zombie template has one empty loot holder. Its group, around (-30, 0, -30), is
		// capped at two agents and has SerializationId 2, against the raptors' 1.
		var zombie = Add<AIBrain> (Prefabs, "Zombie");
		zombie.gameObject.AddComponent<EntityEventHandler> ();
		Add<LootObject> (zombie.gameObject, "Loot").ItemHolders.Add (new ItemHolder ());
		Zombies = Add<AIGroup> (aiManager.gameObject, "Zombies", new Vector3 (-30f, 0f, -30f));
		Zombies.SerializationId = 2;
		Zombies.AgentPrefab = zombie.gameObject;
		Zombies.MaxAgents = 2;

		// Saving
		Serialization = Add<SerializationManager> (Root, "Serialization");
		Serialization.BuildingStateHelper = buildings;
		Serialization.PickupStateHelper = pickups;
		Serialization.RockManager = Rocks;
		Serialization.TreeManager = Trees;
		Serialization.StaticObjectManager = Statics;
		Saving = Serialization.gameObject.AddComponent<AutoSaving> ();

		// HUD
		var hud = new GameObject ("HUD");
		hud.transform.SetParent (Root.transform);
		JustSavedUI = new GameObject ("Just Saved");
		Saving.JustSavedUI = JustSavedUI;
		AimButton = new GameObject ("Aim Button");
		InteractButton = new GameObject ("Interact Button");
		PlaceButton = new GameObject ("Place Button");
		RotateJoystick = new GameObject ("Rotate Joystick");
		foreach (var go in new [] { JustSavedUI, AimButton, InteractButton, PlaceButton, RotateJoystick }) {
			go.transform.SetParent (hud.transform);
		}
		hud.AddComponent<AimButtonController> ().AimButton = AimButton;
		hud.AddComponent<InteractButtonController> ().InteractButton = InteractButton;
		var controls = hud.AddComponent<BuildableControlsController> ();
		controls.PlaceButton = PlaceButton;
		controls.RotateJoystick = RotateJoystick;
		// The chained assignments put each button both on the controls component and in this
		// scene's public fields, so callers press the same instance.
		controls.SelectButton = SelectButton = Add<ETCButton> (hud, "Select Button");
		controls.CloseBuildingWheelButton = CloseBuildingWheelButton = Add<ETCButton> (hud, "Close Button");
		controls.BuldingWheel = Add<GUI.BuildingWheel> (hud, "Building Wheel");
		PiecePanel = Add<BuildingPiecePanel> (hud, "Piece Panel");
		Categories = new GUI.BuildingCategory[2];
		// Category c gets c + 1 entries named from pieceNames [c + i]: category 0 holds
		// Foundation, and category 1 holds Wall and Floor. The index c + i never passes 2.
		for (int c = 0; c < 2; c++) {
			Categories [c] = Add<GUI.BuildingCategory> (controls.BuldingWheel.gameObject, "Category " + c);
			Categories [c].gameObject.AddComponent<BuildingCategoryScrollIndex> ().Index = c;
			for (int i = 0; i <= c; i++) {
				var entry = Add<GUI.BuildingPiece> (Categories [c].gameObject, "Entry " + i);
				entry.PieceName = pieceNames [c + i];
				Add<Text> (entry.gameObject, "Label");
				entry.gameObject.AddComponent<PieceNameText> ();
			}
		}
	}
}
