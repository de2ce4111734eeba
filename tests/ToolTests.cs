/*
 * Tests for editor tools and small runtime behaviours. Each test starts from the empty scene that
 * SceneTest sets up and builds its objects with GameScene.Add. It then either advances time with
 * EngineLoop or calls a context-menu item by reflection, and checks the components, names, sizes
 * or settings that result.
 */
using System.Linq;
using UltimateSurvival;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class ToolTests : SceneTest
{
	/// <summary>
	/// Builds a mesh whose bounds are its only data; the tested tools read only a mesh's bounds.
	/// </summary>
	private static Mesh Mesh (Vector3 center, Vector3 size)
	{
		return new Mesh { bounds = new Bounds (center, size) };
	}

	[Fact]
	public void TheMenuDinoEatsOnAndOff ()
	{
		var animator = GameScene.Add<Animator> (null, "Menu Dino");
		animator.gameObject.AddComponent<MenuDinoController> ();
		var changes = new System.Collections.Generic.List<float> ();
		bool eating = false;
		// 600 steps of 0.1 s is 60 s of game time, and Time.time is recorded at each flip of the
		// "Eat" flag.
		for (int frame = 0; frame < 600; frame++) {
			EngineLoop.Step (0.1f);
			if (animator.GetBool ("Eat") != eating) {
				eating = !eating;
				changes.Add (Time.time);
			}
		}
		Assert.True (changes.Count >= 6);
		// Every gap between consecutive flips must lie strictly between 2.95 and 10.15 seconds.
		Assert.True (changes.Zip (changes.Skip (1), (a, b) => b - a).All (d => d > 2.95f && d < 10.15f));
	}

	[Fact]
	public void DinoSetupAddsCollidersHitBoxesSurfacesAndLoot ()
	{
		Transform Bone (Transform parent, string name)
		{
			var bone = new GameObject (name).transform;
			bone.SetParent (parent);
			return bone;
		}
		var setup = GameScene.Add<DinoSetup> (null, "Dino");
		var hip = Bone (setup.transform, "Hip");
		var spine = Bone (hip, "Spine");
		Bone (spine, "Head");
		setup.CCRoot = setup.transform;
		setup.CCPrefix = "CC_";
		setup.CCDirection = 2;
		setup.SurfaceIdentityTexture = new Texture ();

		ContextMenu (setup, "Add Capsule Colliders");

		var colliders = setup.GetComponentsInChildren<CapsuleCollider> ();
		// Sorting by name length fixes the order regardless of creation order: CC_Hip_collider has
		// 15 characters, CC_Head_collider 16 and CC_Spine_collider 17.
		Assert.Equal (new [] { "CC_Hip_collider", "CC_Head_collider", "CC_Spine_collider" }, colliders.Select (c => c.name).OrderBy (n => n.Length));
		Assert.True (colliders.All (c => c.direction == 2 && c.GetComponent<HitBox> () && c.gameObject.layer == 0));
		Assert.True (colliders.All (c => c.GetComponent<SurfaceIdentity> ().Texture == setup.SurfaceIdentityTexture));
		Assert.Equal ("Hip", hip.Find ("CC_Hip_collider").parent.name);
		// A second run must not add duplicates, so the count stays at three.
		ContextMenu (setup, "Add Capsule Colliders");
		Assert.Equal (3, setup.GetComponentsInChildren<CapsuleCollider> ().Length);

		var spineCollider = spine.Find ("CC_Spine_collider").GetComponent<CapsuleCollider> ();
		// The spine collider is widened to a radius of 0.8 before loot is added, and the test
		// expects the spine's LootObject to be disabled.
		spineCollider.radius = 0.8f;
		ContextMenu (setup, "Add Loot");
		Assert.False (spineCollider.GetComponent<LootObject> ().enabled);

		// The new Socket bone has no collider; after the removal, the spine collider is the only
		// one left.
		Bone (hip, "Socket");
		ContextMenu (setup, "Remove Unused Colliders");
		Assert.Equal (new [] { spineCollider }, setup.GetComponentsInChildren<CapsuleCollider> ());
	}

	[Fact]
	public void ThePickupGeneratorMakesAFittedPickupPerWeapon ()
	{
		var prefabs = new GameObject ("Prefabs");
		// The prefab parent is inactive, so the pickup and weapon templates under it stay out of
		// play.
		prefabs.SetActive (false);
		var pickup = GameScene.Add<BoxCollider> (prefabs, "Pickup", new Vector3 (5f, 0f, 0f));
		pickup.gameObject.AddComponent<PickupSerializationHelper> ();
		var generator = GameScene.Add<PickupGenerator> (null, "Generator");
		generator.PickupPrefab = pickup.gameObject;
		generator.StartId = 100;
		generator.WeaponPrefabs = new [] { "Axe", "Spear" }.Select (name => {
			var weapon = GameScene.Add<MeshFilter> (prefabs, name, new Vector3 (0f, 9f, 0f));
			weapon.sharedMesh = Mesh (new Vector3 (0f, 0.5f, 0f), new Vector3 (0.2f, name.Length, 0.2f));
			weapon.gameObject.AddComponent<Renderer> ();
			weapon.gameObject.AddComponent<BoxCollider> ();
			return weapon.gameObject;
		}).ToArray ();

		ContextMenu (generator, "Generate Pickups");

		var pickups = Object.FindObjectsOfType<PickupSerializationHelper> ();
		// Pickup ids count up from StartId in WeaponPrefabs order, giving 100 and 101.
		Assert.Equal (new [] { ("Axe_Pickup", 100), ("Spear_Pickup", 101) }, pickups.Select (p => (p.name, p.PrefabId)));
		var spear = pickups [1];
		var weaponObject = spear.transform.GetChild (0);
		// The weapon prefab sits at y = 9, yet its copy inside the pickup is expected at the local
		// origin.
		Assert.Equal (Vector3.zero, weaponObject.localPosition);
		// The spear's own BoxCollider must not survive, leaving only the pickup's box.
		Assert.Single (spear.GetComponentsInChildren<Collider> ());
		var box = spear.GetComponent<BoxCollider> ();
		Assert.Equal ((new Vector3 (0f, 0.5f, 0f), new Vector3 (0.2f, 5f, 0.2f)), (box.center, box.size));
	}

	[Fact]
	public void TheObstacleTakesItsMeshSizeInEditModeOnly ()
	{
		NavMeshObstacle Obstacle (Vector3 size)
		{
			var obstacle = GameScene.Add<NavMeshObstacle> (null, "Obstacle");
			obstacle.size = size;
			GameScene.Add<MeshFilter> (obstacle.gameObject, "Mesh").sharedMesh = Mesh (Vector3.zero, new Vector3 (2f, 3f, 4f));
			obstacle.gameObject.AddComponent<NavMeshObstacleSizeSetter> ();
			return obstacle;
		}
		var played = Obstacle (Vector3.one);
		EngineLoop.Step (0.1f);
		// Edit mode is switched on for the rest of the test; SceneTest's Dispose sets isPlaying
		// back to true.
		Application.isPlaying = false;
		var edited = Obstacle (Vector3.one);
		var sized = Obstacle (new Vector3 (5f, 5f, 5f));
		EngineLoop.Step (0.1f);
		// Only the edit-mode obstacle that started at size one takes the mesh size; the one set to
		// 5 keeps its size.
		Assert.Equal (new [] { Vector3.one, new Vector3 (2f, 3f, 4f), new Vector3 (5f, 5f, 5f) }, new [] { played, edited, sized }.Select (o => o.size));
	}

	[Theory]
	[InlineData (1000, 1)]
	[InlineData (800, 2)]
	public void TheTextureLimitFollowsTheMemorySize (int memory, int limit)
	{
		// 1000 MB of memory must give a texture limit of 1 and 800 MB a limit of 2, and the memory
		// size is also stored under "ram".
		SystemInfo.systemMemorySize = memory;
		QualitySettings.masterTextureLimit = 0;
		GameScene.Add<GetMemory> (null, "Memory");
		EngineLoop.Step (0.1f);
		Assert.Equal ((memory, limit), (PlayerPrefs.GetInt ("ram", 0), QualitySettings.masterTextureLimit));
	}

	[Fact]
	public void PingPongMovesAlongXAndBack ()
	{
		var pingPong = GameScene.Add<PingPong> (null, "Float", new Vector3 (2f, 1f, 0f));
		var xs = new float[4];
		for (int i = 0; i < 4; i++) {
			// Each sample is taken after five more seconds: x goes out 0.5 and back while y stays
			// put. Rounding to three places absorbs floating-point drift.
			EngineLoop.Run (5f);
			xs [i] = pingPong.transform.position.x;
		}
		Assert.Equal (new [] { 2.25f, 2.5f, 2.25f, 2f }, xs.Select (x => (float)System.Math.Round (x, 3)));
		Assert.Equal (1f, pingPong.transform.position.y);
	}

	[Fact]
	public void GameConfigIsFoundAgainAfterItIsReplaced ()
	{
		var config = GameScene.Add<GameConfig> (null, "Config");
		config.Settings = GameScene.Settings ("first.json");
		Assert.Equal (("first.json", "Game", "Menu"), (GameConfig.GameStateFileName, GameConfig.GameSceneName, GameConfig.MenuSceneName));

		// The static lookups must follow the replacement config rather than keep the destroyed
		// one.
		Object.Destroy (config.gameObject);
		GameScene.Add<GameConfig> (null, "Config").Settings = GameScene.Settings ("second.json");
		Assert.Equal ("second.json", GameConfig.GameStateFileName);
	}

	[Fact]
	public void AnItemsDisplayNameFallsBackToItsName ()
	{
		Assert.Equal ("Hatchet", new SavableItem (new ItemData { Name = "Stone Axe", DisplayName = "Hatchet" }, 1).GetDisplayName ());
		// An empty DisplayName falls back to Name.
		Assert.Equal ("Stone Axe", new SavableItem (new ItemData { Name = "Stone Axe", DisplayName = "" }, 1).GetDisplayName ());
	}
}
