// Replacement for the Ultimate Survival kit's player events: values with change listeners,
// activities with start and stop listeners, messages and attempts, as the game's scripts call them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UltimateSurvival
{
	[Serializable]
	public class Value<T>
	{
		[SerializeField]
		private T m_Value;
		private readonly List<Action> m_Listeners = new List<Action> ();

		public Value () { }

		public Value (T value) { m_Value = value; }

		public T Get () { return m_Value; }

		public void Set (T value)
		{
			m_Value = value;
			foreach (var listener in m_Listeners.ToArray ())
				listener ();
		}

		public void AddChangeListener (Action listener) { m_Listeners.Add (listener); }
		public void RemoveChangeListener (Action listener) { m_Listeners.Remove (listener); }
	}

	public class Activity
	{
		private readonly List<Action> m_StartListeners = new List<Action> (), m_StopListeners = new List<Action> ();

		public bool Active { get; private set; }

		public void AddStartListener (Action listener) { m_StartListeners.Add (listener); }
		public void AddStopListener (Action listener) { m_StopListeners.Add (listener); }

		public bool TryStart ()
		{
			if (Active)
				return false;
			Active = true;
			m_StartListeners.ForEach (listener => listener ());
			return true;
		}

		public bool TryStop ()
		{
			if (!Active)
				return false;
			ForceStop ();
			return true;
		}

		public void ForceStop ()
		{
			Active = false;
			m_StopListeners.ForEach (listener => listener ());
		}
	}

	public class Message<T1, T2>
	{
		private readonly List<Action<T1, T2>> m_Listeners = new List<Action<T1, T2>> ();

		public void AddListener (Action<T1, T2> listener) { m_Listeners.Add (listener); }
		public void RemoveListener (Action<T1, T2> listener) { m_Listeners.Remove (listener); }

		public void Send (T1 arg1, T2 arg2)
		{
			foreach (var listener in m_Listeners.ToArray ())
				listener (arg1, arg2);
		}
	}

	public class Attempt<T>
	{
		private Func<T, bool> m_Tryer;

		public void SetTryer (Func<T, bool> tryer) { m_Tryer = tryer; }

		public bool Try (T arg) { return m_Tryer != null && m_Tryer (arg); }
	}

	public class HealthEventData
	{
		public float Delta { get; private set; }

		public HealthEventData (float delta) { Delta = delta; }
	}

	// What the player looks at.
	public class RaycastData
	{
		public bool ObjectIsInteractable { get; private set; }

		public RaycastData (bool objectIsInteractable) { ObjectIsInteractable = objectIsInteractable; }

		public static implicit operator bool (RaycastData data) { return data != null; }
	}

	public class EntityEventHandler : MonoBehaviour
	{
		public Value<float> Health = new Value<float> (100f);
	}

	public class PlayerEventHandler : EntityEventHandler
	{
		public Value<float> Hunger = new Value<float> (100f);
		public Value<float> Stamina = new Value<float> (100f);
		public Value<float> Defense = new Value<float> (0f);
		public Value<float> Thirst = new Value<float> (100f);
		public readonly Value<RaycastData> RaycastData = new Value<RaycastData> ();
		public readonly Value<Building.BuildingPiece> SelectedBuildable = new Value<Building.BuildingPiece> ();
		public readonly Attempt<HealthEventData> ChangeHealth = new Attempt<HealthEventData> ();
		public readonly Message<SavableItem, bool> ChangeEquippedItem = new Message<SavableItem, bool> ();
		public readonly Activity Aim = new Activity ();
		public readonly Activity SelectBuildable = new Activity ();

		private void Awake ()
		{
			GameController.LocalPlayer = this;
			ChangeHealth.SetTryer (data => {
				Health.Set (Health.Get () + data.Delta);
				return true;
			});
		}
	}

	public static class GameController
	{
		public static PlayerEventHandler LocalPlayer { get; internal set; }
	}
}
