using System.Collections.Generic;
using UltimateSurvival;
using UnityEngine;

// Deactivates the AIs that are far from the player, and activates them again when the player comes near.
public class AIDistanceDisabler : MonoBehaviour {
	public static AIDistanceDisabler Instance { get; private set; }

	public float Distance = 80f;

	private readonly List<GameObject> m_AIs = new List<GameObject> ();

	void Awake ()
	{
		Instance = this;
	}

	public void AddAI (GameObject ai)
	{
		m_AIs.Add (ai);
	}

	public void RemoveAI (GameObject ai)
	{
		m_AIs.Remove (ai);
	}

	void Update ()
	{
		var playerPosition = GameController.LocalPlayer.transform.position;
		foreach (var ai in m_AIs.ToArray ()) {
			bool near = (ai.transform.position - playerPosition).sqrMagnitude < Distance * Distance;
			if (ai.activeSelf != near) {
				ai.SetActive (near);
			}
		}
	}
}
