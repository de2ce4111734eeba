/*
 * Resizes a target's BoxCollider to the combined world-space bounds of all its renderers.
 */
using UnityEngine;

public class FitCollider
{

    static public void FitBoxColliderToChildren(GameObject target)
    {
        var found = false;
        var bounds = new Bounds(Vector3.zero, Vector3.zero);
        foreach (var renderer in target.GetComponentsInChildren<Renderer>())
        {	
			if (renderer != null)
			{
				if (found) { bounds.Encapsulate(renderer.bounds); } else { bounds = renderer.bounds; found = true; }
			}
        }

        var col = target.GetComponent<BoxCollider>();
        // Center is stored as the world-space offset of the bounds from the target's position.
        col.center = bounds.center - target.transform.position;
        col.size = bounds.size;
    }
}
