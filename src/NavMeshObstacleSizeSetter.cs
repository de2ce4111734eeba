/*
 * Outside play mode, sets the NavMeshObstacle's size from the bounds of the first MeshFilter on
 * this object or its children while the size is still one on each axis.
 */
using UnityEngine;
using UnityEngine.AI;

[ExecuteInEditMode]
public class NavMeshObstacleSizeSetter : MonoBehaviour {

	void Start () {
		if (!Application.isPlaying) {
			var navMeshObstacle = GetComponent<NavMeshObstacle> ();
			if (navMeshObstacle.size == Vector3.one) {
				navMeshObstacle.size = GetComponentInChildren<MeshFilter> ().sharedMesh.bounds.size;
			}
		}
	}
}
