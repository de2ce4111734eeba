/*
 * Tests the dino and zombie groups in a loaded scene by stepping EngineLoop and checking
 * NavMeshAgent speed, Animator bools, played sounds, player health and group child counts. OneDino
 * loads a scene with a single dino at a chosen distance and stores it in m_Scene. Each dino test
 * then changes fields and advances time with Run or Step. The two group tests load their own scene
 * into a local instead.
 */
using System.Linq;
using UltimateSurvival;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class AITests : SceneTest
{
	/// <summary>
	/// Set only by OneDino, so a test that reads it must call OneDino first.
	/// </summary>
	private GameScene m_Scene;

	// The scene with one dino, placed at a distance from the player.
	private DinoController OneDino (float distance, bool canEat = true, float speed = 3.5f)
	{
		m_Scene = GameScene.Load ();
		// The group is limited to one agent and the prefab is edited before any step, so the one
		// spawned dino carries these settings. The 0.3 s run (three 0.1 s steps) lets it spawn.
		m_Scene.Dinos.MaxAgents = 1;
		m_Scene.Dinos.AgentPrefab.GetComponent<DinoController> ().CanEat = canEat;
		m_Scene.Dinos.AgentPrefab.GetComponent<NavMeshAgent> ().speed = speed;
		EngineLoop.Run (0.3f);
		var dino = m_Scene.Dinos.GetComponentInChildren<DinoController> ();
		// Placing the dino after spawning overrides the spawn point. A yaw of 90 degrees turns its
		// forward to +x, across the line to the origin. ADinoChasesAPlayerInFrontOfIt instead
		// turns it to 180 degrees so it faces the origin along -z.
		dino.transform.position = new Vector3 (0f, 0f, distance);
		dino.transform.rotation = Quaternion.Euler (0f, 90f, 0f);
		return dino;
	}

	private static bool Chasing (DinoController dino)
	{
		// Any speed above 3.5, the speed OneDino gives the prefab by default, counts as chasing.
		// So this check holds only while the walking speed is at most 3.5.
		return dino.GetComponent<NavMeshAgent> ().speed > 3.5f;
	}

	[Fact]
	public void AHitDinoChasesAttacksAndDies ()
	{
		var dino = OneDino (8f);
		var player = m_Scene.Player;
		// A negative delta to TakeDamage is a hit, and it must start a chase even though the
		// player is not in front of the dino.
		dino.AttackInterval = 0.95f;
		dino.TakeDamage (-10f);
		EngineLoop.Run (0.5f);
		Assert.True (Chasing (dino));
		Assert.True (dino.GetComponent<Animator> ().GetBool ("Run"));

		EngineLoop.Run (6f);
		float health = player.Health.Get ();
		// After 6 s the dino has reached and bitten the player. Health below 100 that leaves no
		// remainder when divided by Damage means it fell only by whole bites.
		Assert.True (health < 100f && health % dino.Damage == 0f);
		Assert.True (dino.GetComponent<Animator> ().GetBool ("Attack"));
		Assert.Equal ("Bite", dino.GetComponent<AudioSource> ().Played.First ().name);
		EngineLoop.Run (2f);
		// With AttackInterval at 0.95 s, the test expects exactly two more bites in the 2 s run.
		Assert.Equal (health - 2 * dino.Damage, player.Health.Get ());

		// The 1.95 s before removal fits inside the one step plus the 2 s run below (2.1 s in
		// all), so dino == null, Unity's check for a destroyed object, holds afterwards. The
		// unchanged health shows the dead dino bit no more.
		dino.TimeToDestroyAfterDeath = 1.95f;
		dino.TakeDamage (-100f);
		EngineLoop.Step (0.1f);
		Assert.True (dino.GetComponentInChildren<LootObject> ().enabled);
		Assert.True (dino.GetComponent<Animator> ().GetBool ("Die"));
		Assert.False (dino.GetComponent<NavMeshAgent> ().enabled);
		Assert.Equal ("Roar", dino.GetComponent<AudioSource> ().Played.Last ().name);
		health = player.Health.Get ();
		EngineLoop.Run (2f);
		Assert.True (dino == null);
		Assert.Equal (health, player.Health.Get ());
	}

	[Fact]
	public void ARoamingDinoWalksToNewPointsOrEats ()
	{
		var dino = OneDino (40f, false);
		var agent = dino.GetComponent<NavMeshAgent> ();
		// A destination at its own position counts as reached, so the next steps must pick a new
		// roam point. With CanEat false that choice is a walk, never eating.
		agent.SetDestination (dino.transform.position);
		var start = dino.transform.position;
		EngineLoop.Run (1f);
		Assert.True (dino.GetComponent<Animator> ().GetBool ("Walk") && dino.transform.position != start);
		Assert.False (dino.GetComponent<Animator> ().GetBool ("Eat"));

		dino.CanEat = true;
		// With eating allowed and its probability at 1, the next arrival picks eating within one
		// step.
		dino.EatingProbability = 1f;
		agent.SetDestination (dino.transform.position);
		EngineLoop.Step (0.1f);
		Assert.True (dino.GetComponent<Animator> ().GetBool ("Eat"));
	}

	[Fact]
	public void ADinoChasesAPlayerInFrontOfIt ()
	{
		var dino = OneDino (6f, false);
		// Turned to 180 degrees, the dino faces along -z toward the origin, so it must start
		// chasing within 0.2 s without being hit.
		dino.transform.rotation = Quaternion.Euler (0f, 180f, 0f);
		EngineLoop.Run (0.2f);
		Assert.True (Chasing (dino));
	}

	[Fact]
	public void TheChaseIsGivenUpForEachOfItsReasons ()
	{
		var dino = OneDino (8f);
		dino.TakeDamage (-10f);
		EngineLoop.Run (0.2f);
		// First reason: a player with zero health ends the chase within one step.
		m_Scene.Player.Health.Set (0f);
		EngineLoop.Step (0.1f);
		Assert.False (Chasing (dino));
		Assert.False (dino.GetComponent<Animator> ().GetBool ("Run"));

		m_Scene.Player.Health.Set (100f);
		// Second reason: the player moves 60 units away. With MinimalChaseDuration at 2 s, the
		// chase still holds at 1.5 s and has ended by 2.5 s.
		dino.MinimalChaseDuration = 2f;
		dino.TakeDamage (-10f);
		m_Scene.Player.transform.position = new Vector3 (0f, 0f, 60f);
		EngineLoop.Run (1.5f);
		Assert.True (Chasing (dino));
		EngineLoop.Run (1f);
		Assert.False (Chasing (dino));

		m_Scene.Player.transform.position = Vector3.zero;
		dino.TakeDamage (-10f);
		// Third case: the agent speed is forced to 0. The test expects it to stay 0 through 2.8 s
		// and be set again within the next 0.5 s.
		dino.GetComponent<NavMeshAgent> ().speed = 0f;
		EngineLoop.Run (2.8f);
		Assert.Equal (0f, dino.GetComponent<NavMeshAgent> ().speed);
		EngineLoop.Run (0.5f);
		Assert.NotEqual (0f, dino.GetComponent<NavMeshAgent> ().speed);
	}

	[Fact]
	public void NoAttackWhileThePlayerIsOutOfRange ()
	{
		// At 2 units with speed 0, the dino can bite without moving. The expected 90 is 100 less
		// one bite in 1.5 s.
		var dino = OneDino (2f, speed: 0f);
		dino.TakeDamage (-10f);
		EngineLoop.Run (1.5f);
		Assert.Equal (90f, m_Scene.Player.Health.Get ());

		// At z = -3 the player is 5 units from the dino at z = 2, which cannot close in at speed
		// 0, so health stays at 90 through the 2.5 s run.
		m_Scene.Player.transform.position = new Vector3 (0f, 0f, -3f);
		EngineLoop.Run (2.5f);
		Assert.Equal (90f, m_Scene.Player.Health.Get ());
	}

	[Fact]
	public void GroupsSpawnUnderThemselvesUpToTheirLimit ()
	{
		var scene = GameScene.Load ();
		EngineLoop.Run (1f);
		// After 1 s the dinos fill their limit of 3 and the zombies their limit of 2, each under
		// its own group's transform.
		Assert.Equal (3, scene.Dinos.transform.childCount);
		Assert.Equal (2, scene.Zombies.transform.childCount);
		// At the limit, TrySpawn(false) gives null, while TrySpawn(true) spawns past the limit
		// under the group, making 4.
		Assert.Null (scene.Dinos.TrySpawn (false));
		Assert.True (scene.Dinos.TrySpawn (true).transform.parent == scene.Dinos.transform);
		Assert.Equal (4, scene.Dinos.transform.childCount);

		// DestroyAgents must empty the group at once, with no step in between, and within 1 s the
		// group refills to 3.
		scene.Dinos.DestroyAgents ();
		Assert.Equal (0, scene.Dinos.transform.childCount);
		EngineLoop.Run (1f);
		Assert.Equal (3, scene.Dinos.transform.childCount);

		// At 500 units every dino, inactive ones counted, must be switched off within one step.
		// All must be active again one step after the player returns to the origin.
		scene.Player.transform.position = new Vector3 (500f, 0f, 0f);
		EngineLoop.Step (0.1f);
		Assert.True (scene.Dinos.GetComponentsInChildren<DinoController> (true).All (d => !d.gameObject.activeSelf));
		scene.Player.transform.position = Vector3.zero;
		EngineLoop.Step (0.1f);
		Assert.True (scene.Dinos.GetComponentsInChildren<DinoController> (true).All (d => d.gameObject.activeSelf));
	}

	[Fact]
	public void AGroupRespawnsAfterADeath ()
	{
		var scene = GameScene.Load ();
		EngineLoop.Run (1f);
		var dino = scene.Dinos.GetComponentInChildren<DinoController> ();
		// The dino is killed with 1 s to removal. 0.3 s later a living replacement has already
		// joined the corpse (3 alive, 4 children), and 1 s after that the corpse is gone, leaving
		// 3.
		dino.TimeToDestroyAfterDeath = 1f;
		dino.TakeDamage (-100f);
		EngineLoop.Run (0.3f);
		Assert.Equal (3, scene.Dinos.GetComponentsInChildren<DinoController> ().Count (d => d.Health > 0f));
		Assert.Equal (4, scene.Dinos.transform.childCount);
		EngineLoop.Run (1f);
		Assert.Equal (3, scene.Dinos.transform.childCount);
	}
}
