/*
 * Captures and restores AI agents group by group. Saving walks every AIGroup in the scene and
 * records each agent's kind, id, group id, health and transform into one flat list. Loading
 * destroys the agents of every group, then spawns one agent per saved record from its group and
 * writes the saved values back. AIBrain agents are recorded as Type 0 and DinoController agents as
 * Type 1. On load, the kind is chosen by which component the spawned object has, not by the stored
 * Type.
 */
using UnityEngine;
using UltimateSurvival;
using UltimateSurvival.AI;
using UltimateSurvival.Extensions;
using UltimateSurvival.GUISystem;
using System.Linq;

public class AIStateHelper
{
		public static AIsInfo GetSerializableState ()
		{
				var result = new AIsInfo {
						AIs = new System.Collections.Generic.List<AIInfo> ()
				};
				AIGroup[] groups = Object.FindObjectsOfType<AIGroup> ();
				foreach (AIGroup group in groups) {
						// Passing true includes inactive children, so agents that are currently
						// disabled are still saved under their group's SerializationId.
						AddZombies (group.GetComponentsInChildren<AIBrain> (true), result, group.SerializationId);
						AddDinos (group.GetComponentsInChildren<DinoController> (true), result, group.SerializationId);
				}
				return result;
		}

		private static void AddZombies (AIBrain[] zombies, AIsInfo result, int groupId)
		{
				foreach (var zombie in zombies) {
						EntityEventHandler entity = zombie.GetComponent<EntityEventHandler> ();
						// Agents without an EntityEventHandler have no health source here and are
						// left out of the save.
						if (entity != null) {
								result.AIs.Add (new AIInfo {
										Type = 0,
										Id = zombie.SerializationId,
										GroupId = groupId,
										Health = entity.Health.Get (),
										Position = entity.transform.position,
										Rotation = entity.transform.rotation
								});
						}
				}
		}

		private static void AddDinos (DinoController[] dinos, AIsInfo result, int groupId)
		{
				foreach (var dino in dinos) {
						result.AIs.Add (new AIInfo {
								Type = 1,
								Id = dino.SerializationId,
								GroupId = groupId,
								Health = dino.Health,
								Position = dino.transform.position,
								Rotation = dino.transform.rotation
						});
				}
		}

		public static void ApplyState (AIsInfo aiState)
		{
				AIGroup[] groups = Object.FindObjectsOfType<AIGroup> ();
				foreach (AIGroup group in groups) {
						// Current agents are removed first, so restored agents replace the scene's
						// agents rather than adding to them.
						group.DestroyAgents ();
				}
				foreach (var savedState in aiState.AIs) {
						// Every saved GroupId must match a group in the scene; First throws when
						// none matches.
						AIGroup group = groups.First (i => i.SerializationId == savedState.GroupId);
						GameObject ai = group.TrySpawn (true);
						AIBrain aiBrain = ai.GetComponent<AIBrain> ();
						if (aiBrain) {
								aiBrain.SerializationId = savedState.Id;
								ai.transform.position = savedState.Position;
								ai.transform.rotation = savedState.Rotation;
								ai.GetComponent<EntityEventHandler> ().Health.Set (savedState.Health);
						} else {
								DinoController dino = ai.GetComponent<DinoController> ();
								dino.SerializationId = savedState.Id;
								dino.transform.position = savedState.Position;
								dino.transform.rotation = savedState.Rotation;
								dino.Health = savedState.Health;
						}


				}
		}
}
