/*
 * Editor context-menu tools that prepare a dinosaur model for combat. They create capsule
 * colliders under the bones below CCRoot and give each capsule a HitBox on the Default layer,
 * which DinoController's attack line cast ignores. They also give each HitBox a SurfaceIdentity
 * with the chosen texture, add a disabled LootObject, and remove generated capsules that were
 * never resized.
 */
using UltimateSurvival;
using UnityEngine;

public class DinoSetup : MonoBehaviour
{
	public Transform CCRoot;
	public int CCDirection;
	public string CCPrefix;

	public Texture SurfaceIdentityTexture;

	[ContextMenu("Add Hitboxes")]
	void AddHitboxes()
	{
		var colliders = GetComponentsInChildren<CapsuleCollider>();

		foreach (var coll in colliders)
		{
			var hitBox = coll.GetComponent<HitBox>();
			if (!hitBox)
			{
				coll.gameObject.AddComponent<HitBox>();
			}

			coll.gameObject.layer = LayerMask.NameToLayer("Default");
		}
	}

	[ContextMenu("Add Loot")]
	void AddLootObject()
	{
		var maxRadius = float.MinValue;
		Collider colliderWithMaxRadius = null;

		var colliders = GetComponentsInChildren<CapsuleCollider>();

		foreach (var coll in colliders)
		{
			// The largest-radius capsule gets the loot. Using >= means a tie goes to the later
			// collider in the hierarchy.
			if (coll.radius >= maxRadius)
			{
				colliderWithMaxRadius = coll;
				maxRadius = coll.radius;
			}
		}

		var lootObject = colliderWithMaxRadius.gameObject.AddComponent<LootObject> ();
		// Stays disabled until DinoController's dead state enables it.
		lootObject.enabled = false;
	}

	[ContextMenu("Add Surface Identities")]
	void AddSurfaceIdentities()
	{
		var hitBoxes = GetComponentsInChildren<HitBox>();

		foreach (var hitBox in hitBoxes)
		{
			var surfaceIdentity = hitBox.GetComponent<SurfaceIdentity>();
			if (!surfaceIdentity)
			{
				surfaceIdentity = hitBox.gameObject.AddComponent<SurfaceIdentity>();
			}

			surfaceIdentity.Texture = SurfaceIdentityTexture;
		}
	}

	[ContextMenu("Add Capsule Colliders")]
	void AddCapsuleColliders ()
	{
		// Hitboxes and surface identities are added after the colliders exist so the new capsules
		// get them too.
		AddCapsuleCollidersRecursive (CCRoot);

		AddHitboxes ();
		AddSurfaceIdentities ();
	}

	[ContextMenu("Remove Unused Colliders")]
	void RemoveCapsuleColliders()
	{
		RemoveUnusedCollidersRecursive(CCRoot);
	}

	void AddCapsuleCollidersRecursive (Transform transform)
	{
		if (transform == null) {
			return;
		}

		int childrenCount = transform.childCount;

		for (int i = 0; i < childrenCount; ++i) {
			Transform child = transform.GetChild (i);
			// Children that carry the prefix are generated collider objects, so they are neither
			// given colliders nor recursed into.
			bool hasPrefix = child.name.StartsWith (CCPrefix);
			if (!hasPrefix) {
				string colliderName = CCPrefix + child.name + "_collider";
				// Checking by name keeps repeated runs from adding a second collider to the same
				// bone.
				if (child.Find (colliderName) == null) {
					var ccObject = new GameObject ();
					ccObject.name = colliderName;

					ccObject.transform.parent = child.transform;
					ccObject.transform.localPosition = Vector3.zero;
					ccObject.transform.localRotation = Quaternion.identity;
					ccObject.transform.localScale = Vector3.one;

					var capsuleCollider = ccObject.AddComponent<CapsuleCollider> ();
					// CapsuleCollider.direction takes 0, 1 or 2 for the X, Y or Z axis.
					capsuleCollider.direction = CCDirection;
				}

				AddCapsuleCollidersRecursive (child);
			}
		}
	}

	void RemoveUnusedCollidersRecursive (Transform transform)
	{
		if (transform == null) {
			return;
		}

		int childrenCount = transform.childCount;

		// Walks children from last to first so that destroying one does not shift the indices
		// still to visit.
		for (int i = childrenCount - 1; i >= 0; --i) {
			Transform child = transform.GetChild (i);

			var capsuleCollider = child.GetComponent<CapsuleCollider> ();
			// A generated capsule still at center zero, height 1 and radius 0.5 was never resized,
			// so it is treated as unused and removed.
			if (capsuleCollider && capsuleCollider.name.StartsWith(CCPrefix) 
				&& capsuleCollider.center == Vector3.zero && capsuleCollider.height == 1f 
				&& Mathf.Approximately(capsuleCollider.radius, 0.5f)) {
				// We created this collider, remove
				DestroyImmediate (capsuleCollider.gameObject);
			}

			RemoveUnusedCollidersRecursive (child);
		}
	}
}
