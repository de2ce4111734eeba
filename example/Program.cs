/*
 * Main makes the menu's config, decides whether AutoSaving loads a save, builds the scene, then
 * steps the engine 1200 times by 0.1 s. On each step it reports any new save. At frame 400 it
 * damages the first live raptor, and every 50 frames, or five game seconds, it prints the player
 * and every raptor. A forced save ends the run.
 */
using System;
using System.Linq;
using UltimateSurvival;
using UnityEngine;

// Starts the game scene and plays it for two minutes of game time; "continue" loads the saved game first, as the main menu does.
public static class Program
{
	public static void Main (string[] args)
	{
		// The main menu: it has the game's config too, and starts the game scene
		GameScene.Add<GameConfig> (null, "Menu Config").Settings = GameScene.Settings ();
		bool resume = args.Contains ("continue");
		if (resume) {
			Console.WriteLine (SerializationManager.SavedGameExists ? "Continuing the saved game" : "No saved game to continue");
			// This is set before GameScene.Load, and only to whether a save exists, so "continue"
			// without a file starts a fresh game.
			AutoSaving.ShouldLoadGameProgressOnStart = SerializationManager.SavedGameExists;
		}
		Console.WriteLine ("Loading scene {0} from {1}", GameConfig.GameSceneName, GameConfig.MenuSceneName);
		EngineLoop.Clear ();

		var scene = GameScene.Load ();
		scene.Saving.Interval = 30f;
		var player = scene.Player;
		// The baseline, so only saves made inside the loop are printed.
		int saves = SerializationManager.SaveCount;
		DinoController victim = null;

		for (int frame = 1; frame <= 1200; frame++) {
			EngineLoop.Step (0.1f);
			if (frame == 2 && resume) {
				PrintRestored (scene);
			}
			if (SerializationManager.SaveCount != saves) {
				saves = SerializationManager.SaveCount;
				Console.WriteLine ("[{0,5:F1}s] Game saved (save #{1}) to {2}/{3}", Time.time, saves, Application.persistentDataPath, GameConfig.GameStateFileName);
			}
			if (frame == 400) {
				// With no live raptor, victim stays null and nothing is hit or reported later.
				victim = Dinos (scene).FirstOrDefault (d => d.Health > 0f);
				if (victim != null) {
					Console.WriteLine ("[{0,5:F1}s] The player hits {1} for 100", Time.time, victim.name);
					victim.TakeDamage (-100f);
				}
			}
			if (frame % 50 == 0) {
				Console.WriteLine ("[{0,5:F1}s] Player health {1:F0}, time of day {2:F2}", Time.time, player.Health.Get (), TimeOfDay.Instance.NormalizedTime);
				foreach (var dino in Dinos (scene)) {
					Console.WriteLine ("         {0} #{1}: {2}, health {3:F0}, at {4}", dino.name, dino.GetInstanceID (), State (dino), dino.Health, dino.transform.position);
				}
			}
		}
		// The cast makes this a plain reference test, true whenever a raptor was picked, even if
		// it has been destroyed since. The bool test on victim below uses UnityEngine.Object's
		// conversion, which is false once the object is destroyed.
		if ((object)victim != null) {
			Console.WriteLine ("The dino that was hit is {0}", victim ? "still there" : "gone; its group has " + Dinos (scene).Count (d => d.Health > 0f) + " live dinos");
		}
		scene.Saving.ForceSaveGame ();
		Console.WriteLine ("Saved on exit (save #{0}) to {1}/{2}", SerializationManager.SaveCount, Application.persistentDataPath, GameConfig.GameStateFileName);
		Console.WriteLine ("Run with \"continue\" to load it.");
	}

	/// <summary>
	/// Passing true includes inactive raptors, such as those AIDistanceDisabler has switched off.
	/// </summary>
	private static DinoController[] Dinos (GameScene scene)
	{
		return scene.Dinos.GetComponentsInChildren<DinoController> (true);
	}

	/// <summary>
	/// The checks run in order: dead, then inactive, then the first set flag of Run, Eat and Walk,
	/// then Attack. A raptor with both Run and Walk set reads as chasing.
	/// </summary>
	private static string State (DinoController dino)
	{
		var animator = dino.GetComponent<Animator> ();
		if (dino.Health <= 0f) {
			return "dead";
		}
		if (!dino.gameObject.activeSelf) {
			return "disabled (far away)";
		}
		foreach (var state in new [] { "Run", "Eat", "Walk" }) {
			if (animator.GetBool (state)) {
				return state == "Run" ? "chasing" : state == "Eat" ? "eating" : "roaming";
			}
		}
		return animator.GetBool ("Attack") ? "attacking" : "idle";
	}

	/// <summary>
	/// Lists filled holders in inventory, hotbar and equipment order. Zombies are counted as
	/// children of their group, and raptors by component.
	/// </summary>
	private static void PrintRestored (GameScene scene)
	{
		var player = scene.Player;
		Console.WriteLine ("Restored: player health {0:F0} at {1}, time of day {2:F2}", player.Health.Get (), player.transform.position, TimeOfDay.Instance.NormalizedTime);
		foreach (var holder in scene.Inventory.m_InventoryCollection.Concat (scene.Inventory.m_HotbarCollection).Concat (scene.Inventory.m_EquipmentHolders).Where (h => h.HasItem)) {
			var durability = holder.CurrentItem.HasProperty ("Durability") ? ", durability " + holder.CurrentItem.GetPropertyValue ("Durability").Float.Current : "";
			Console.WriteLine ("  item {0} x{1}{2}", holder.CurrentItem.GetDisplayName (), holder.CurrentItem.CurrentInStack, durability);
		}
		Console.WriteLine ("  {0} building pieces, {1} pickups, {2} dinos, {3} zombies, destroyed static objects: {4}",
			UnityEngine.Object.FindObjectsOfType<UltimateSurvival.Building.BuildingPiece> ().Length, UnityEngine.Object.FindObjectsOfType<ItemPickup> ().Length,
			Dinos (scene).Length, scene.Zombies.transform.childCount, scene.Statics.GetDestroyedIdxs ().Count);
	}
}
