/*
 * Saves the whole game to one JSON file in persistentDataPath and loads it back. Serialize gathers
 * inventory, player, buildings, pickups, AIs, loot, mineables, destroyed static objects and time
 * of day into one GameState. Deserialize applies them in a fixed order, and only when the stored
 * Version matches the current one. A PlayerPrefs counter records how many saves have been written.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UltimateSurvival;

public class SerializationManager : MonoBehaviour
{
		public BuildingStateHelper BuildingStateHelper;
		public PickupStateHelper PickupStateHelper;
		public MineableObjectManager RockManager;
		public MineableObjectManager TreeManager;
		public StaticObjectManager StaticObjectManager;
		private const string Version = "1.0";

		void Awake ()
		{
		}

		private static string SavedGamePath {
				get {
						return Application.persistentDataPath + "/" + GameConfig.GameStateFileName;
				}
		}

		public void SaveGame ()
		{
				var json = Serialize ();
				File.WriteAllText (SavedGamePath, json);
				// The counter rises only after WriteAllText returns, so a write that throws is not
				// counted.
				SaveCount++;
		}



		public void LoadGame ()
		{
				string json = File.ReadAllText (SavedGamePath);

				Deserialize (json);
		}

		/// <summary>
		/// Kept in PlayerPrefs, so it persists apart from the save file and DeleteSave does not
		/// reset it.
		/// </summary>
		public static int SaveCount {
				get {
						return PlayerPrefs.GetInt ("saveCount", 0);
				}
				private set {
						PlayerPrefs.SetInt ("saveCount", value);
						PlayerPrefs.Save ();
				}
		}

		private string Serialize ()
		{
				var invState = InventoryStateUtil.GetSerializableState (InventoryController.Instance);
				var playerState = PlayerStateUtil.GetSerializableState (GameController.LocalPlayer);
				BuildingsInfo buildingsInfo = BuildingStateHelper.GetSerializableState ();
				PickupsInfo pickupsInfo = PickupStateHelper.GetSerializableState ();
				AIsInfo aiState = AIStateHelper.GetSerializableState ();
				LootsState lootState = LootStateHelper.GetSerializableState ();
				MineablesState mineablesState = MineableObjectStateUtil.GetSerializableState (RockManager, TreeManager);
				GameState state = new GameState () {
						Version = Version,
						Buildings = buildingsInfo,
						PlayerState = playerState,
						Inventory = invState,
						Pickups = pickupsInfo,
						AIs = aiState,
						Loots = lootState,
						Mineables = mineablesState,
						DestroyedStaticIdxs = StaticObjectManager.GetDestroyedIdxs (),
						TimeOfDay = TimeOfDay.Instance.NormalizedTime,
				};

				return JsonUtility.ToJson (state);
		}

		public static void DeleteSave ()
		{
				File.Delete (SavedGamePath);
		}

		public static bool SavedGameExists {
				get {
						return File.Exists (SavedGamePath);
				}
		}

		private void Deserialize (string json)
		{
				GameState gameState = JsonUtility.FromJson<GameState> (json);
				// A save with another Version is ignored, and the scene is left unchanged.
				if (gameState.Version == Version) {
						TimeOfDay.Instance.NormalizedTime = gameState.TimeOfDay;
						// Static objects are recreated before the saved destroyed indexes are
						// removed from them.
						StaticObjectManager.InstantiateObjects ();
						StaticObjectManager.DestroyObjects (gameState.DestroyedStaticIdxs);
						InventoryStateUtil.ApplyState (gameState.Inventory, InventoryController.Instance);
						PlayerStateUtil.ApplyState (gameState.PlayerState, GameController.LocalPlayer);
						BuildingStateHelper.ApplyState (gameState.Buildings);
						PickupStateHelper.ApplyState (gameState.Pickups);
						// AIs are respawned before loot is applied, because LootStateHelper finds
						// loot parents by the SerializationIds that AIStateHelper gives the new
						// agents.
						AIStateHelper.ApplyState (gameState.AIs);
						LootStateHelper.ApplyState (gameState.Loots);
						MineableObjectStateUtil.ApplyState (gameState.Mineables, RockManager, TreeManager);	
				}
		}

		/// <summary>
		/// JsonUtility.ToJson and FromJson map the public fields below by name.
		/// </summary>
		[UnityEngine.SerializeField]
		public struct GameState {
				public string Version;
				public InventoryState Inventory;
				public PlayerState PlayerState;
				public BuildingsInfo Buildings;
				public PickupsInfo Pickups;
				public AIsInfo AIs;
				public LootsState Loots;
				public MineablesState Mineables;
				public List<int> DestroyedStaticIdxs;
				public float TimeOfDay;
		}
}
