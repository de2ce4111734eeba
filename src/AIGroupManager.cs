/*
 * Ticks each active child AIGroup from a coroutine, yielding after every MaxTicksPerFrame groups
 * visited so the work spreads across frames.
 */
using System.Collections;
using UltimateSurvival.AI;
using UnityEngine;

public class AIGroupManager : MonoBehaviour {
	public int MaxTicksPerFrame = 10;
	private AIGroup[] m_Groups;

	private IEnumerator Start ()
	{
		m_Groups = GetComponentsInChildren<AIGroup> (true);

		yield return null;

		while (true) {
			int countInThisFrame = 0;

			for (int i = 0; i < m_Groups.Length; i++) {
				AIGroup group = m_Groups [i];
				if (group.isActiveAndEnabled) {
					group.Tick ();
				}

				// Inactive groups count toward the limit too.
				countInThisFrame++;
				if (countInThisFrame == MaxTicksPerFrame) {
					countInThisFrame = 0;
					yield return null;
				}
			}

			yield return null;
		}

	}
}
