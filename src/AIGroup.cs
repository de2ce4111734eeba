/*
 * Tick drops destroyed agents, which compare equal to null, and spawns at most one agent per call
 * until MaxAgents is reached; TrySpawn(true) ignores the cap. Agents land within SpawnRadius on
 * the group's horizontal plane.
 */
using UnityEngine;

// Spawns agents of one kind under itself and keeps their number up.
public class AIGroup : MonoBehaviour {
	public int SerializationId;
	public GameObject AgentPrefab;
	public int MaxAgents = 3;
	public float SpawnRadius = 10f;

	private readonly System.Collections.Generic.List<GameObject> m_Agents = new System.Collections.Generic.List<GameObject> ();

	public void Tick ()
	{
		m_Agents.RemoveAll (agent => agent == null);
		TrySpawn (false);
	}

	public GameObject TrySpawn (bool force)
	{
		if (!force && m_Agents.Count >= MaxAgents) {
			return null;
		}

		var offset = Random.insideUnitSphere * SpawnRadius;
		offset.y = 0f;

		var agent = Instantiate (AgentPrefab);
		agent.transform.position = transform.position + offset;
		agent.transform.SetParent (transform);
		m_Agents.Add (agent);
		return agent;
	}

	public void OnDeath (Component agent)
	{
		// Removes by the component's GameObject, so any component on the agent will do.
		m_Agents.Remove (agent.gameObject);
	}

	public void DestroyAgents ()
	{
		// Destroys every child, whether tracked or not, then forgets all agents.
		for (int i = transform.childCount - 1; i >= 0; i--) {
			Destroy (transform.GetChild (i).gameObject);
		}
		m_Agents.Clear ();
	}
}
