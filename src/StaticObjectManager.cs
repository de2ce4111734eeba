/*
 * Awake clones each prefab under this object, so m_Objects [i] comes from Prefabs [i].
 * GetDestroyedIdxs lists the indices now equal to null, and DestroyObjects destroys the given
 * indices; an index past the array throws.
 */
using System.Collections.Generic;
using UnityEngine;

// Places the scene's static objects from their prefabs; remembers which of them were destroyed in play.
public class StaticObjectManager : MonoBehaviour {
	public GameObject[] Prefabs;

	private GameObject[] m_Objects = new GameObject[0];

	void Awake ()
	{
		InstantiateObjects ();
	}

	public void InstantiateObjects ()
	{
		// Earlier clones are cleared first, so calling this again rebuilds the whole set.
		foreach (var obj in m_Objects) {
			Destroy (obj);
		}

		m_Objects = new GameObject[Prefabs.Length];
		for (int i = 0; i < Prefabs.Length; i++) {
			m_Objects [i] = Instantiate (Prefabs [i]);
			m_Objects [i].transform.SetParent (transform);
		}
	}

	public List<int> GetDestroyedIdxs ()
	{
		var result = new List<int> ();
		for (int i = 0; i < m_Objects.Length; i++) {
			if (m_Objects [i] == null) {
				result.Add (i);
			}
		}
		return result;
	}

	public void DestroyObjects (List<int> idxs)
	{
		foreach (int idx in idxs) {
			Destroy (m_Objects [idx]);
		}
	}
}
