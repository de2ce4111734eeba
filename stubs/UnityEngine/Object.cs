// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform).
// Not the engine: just enough scene, lifecycle and Instantiate behaviour for the game's scripts to run.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 660, 661 // == compares as Unity does; Equals stays reference equality

namespace UnityEngine
{
	public class Object
	{
		private static int s_NextId;
		private readonly int m_InstanceId = ++s_NextId;
		private string m_Name = "";
		internal bool m_Destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		public int GetInstanceID () { return m_InstanceId; }

		public static bool operator == (Object a, Object b)
		{
			bool aNull = (object)a == null || a.m_Destroyed, bNull = (object)b == null || b.m_Destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }

		public static implicit operator bool (Object obj) { return obj != null; }

		public static T Instantiate<T> (T original) where T : Object
		{
			var go = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object> ();
			var clone = EngineLoop.CloneTree (go, map);
			clone.name = go.name + "(Clone)";
			clone.transform.localPosition = go.transform.position;
			clone.transform.localRotation = go.transform.rotation;
			clone.Refresh ();
			return (T)map [original];
		}

		/// <summary>
		/// Destroy takes effect at once in this stub, the same as DestroyImmediate, unlike Unity,
		/// which defers the actual destruction of the object until after the current Update loop.
		/// </summary>
		public static void Destroy (Object obj) { EngineLoop.DestroyNow (obj); }

		public static void Destroy (Object obj, float delay) { EngineLoop.s_Delayed.Add ((obj, Time.time + delay)); }

		public static void DestroyImmediate (Object obj) { EngineLoop.DestroyNow (obj); }

		public static T[] FindObjectsOfType<T> () where T : Object
		{
			return EngineLoop.s_Objects.Where (go => go.activeInHierarchy).SelectMany (go => go.m_Components.OfType<T> ()).ToArray ();
		}

		public static T FindObjectOfType<T> () where T : Object { return FindObjectsOfType<T> ().FirstOrDefault (); }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component> ();
		internal bool m_ActiveSelf = true;
		public int layer;
		public Transform transform { get; }

		public GameObject (string name = "GameObject")
		{
			this.name = name;
			transform = new Transform ();
			Attach (transform);
			EngineLoop.s_Objects.Add (this);
		}

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return m_ActiveSelf && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy); } }

		public void SetActive (bool value)
		{
			m_ActiveSelf = value;
			Refresh ();
		}

		internal void Attach (Component component)
		{
			component.m_GameObject = this;
			m_Components.Add (component);
		}

		public T AddComponent<T> () where T : Component, new()
		{
			var component = new T ();
			Attach (component);
			(component as Behaviour)?.UpdateState ();
			return component;
		}

		public T GetComponent<T> () { return m_Components.OfType<T> ().FirstOrDefault (); }

		public T GetComponentInChildren<T> (bool includeInactive = false) { return GetComponentsInChildren<T> (includeInactive).FirstOrDefault (); }

		public T[] GetComponentsInChildren<T> (bool includeInactive = false)
		{
			var result = new List<T> ();
			Collect (this, includeInactive, result);
			return result.ToArray ();
		}

		private static void Collect<T> (GameObject go, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			result.AddRange (go.m_Components.OfType<T> ());
			foreach (var child in go.transform.m_Children)
				Collect (child.gameObject, includeInactive, result);
		}

		public T GetComponentInParent<T> ()
		{
			for (var t = transform; t != null; t = t.m_Parent) {
				var component = t.gameObject.GetComponent<T> ();
				if (component != null)
					return component;
			}
			return default (T);
		}

		internal void Refresh ()
		{
			foreach (var component in m_Components.ToArray ())
				(component as Behaviour)?.UpdateState ();
			foreach (var child in transform.m_Children.ToArray ())
				child.gameObject.Refresh ();
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

		public T GetComponent<T> () { return m_GameObject.GetComponent<T> (); }
		public T GetComponentInChildren<T> (bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T> (includeInactive); }
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T> (includeInactive); }
		public T GetComponentInParent<T> () { return m_GameObject.GetComponentInParent<T> (); }
	}

	public class Behaviour : Component
	{
		[SerializeField]
		private bool m_Enabled = true;
		internal bool m_Awoken, m_OnEnabled, m_Started;

		public bool enabled {
			get { return m_Enabled; }
			set {
				m_Enabled = value;
				UpdateState ();
			}
		}

		public bool isActiveAndEnabled { get { return m_OnEnabled; } }

		internal void UpdateState ()
		{
			if (m_Destroyed)
				return;
			bool active = gameObject.activeInHierarchy;
			if (active && !m_Awoken) {
				m_Awoken = true;
				EngineLoop.Send (this, "Awake");
			}
			bool on = active && m_Enabled && !m_Destroyed;
			if (on && !m_OnEnabled) {
				m_OnEnabled = true;
				EngineLoop.Send (this, "OnEnable");
				if (!m_Started)
					EngineLoop.s_PendingStart.Add (this);
			} else if (!on && m_OnEnabled) {
				m_OnEnabled = false;
				EngineLoop.Send (this, "OnDisable");
			}
			if (!active)
				EngineLoop.s_Coroutines.RemoveAll (c => c.m_Owner == this);
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine (IEnumerator routine)
		{
			var coroutine = new Coroutine { m_Owner = this, m_Routine = routine };
			if (coroutine.MoveNext ())
				EngineLoop.s_Coroutines.Add (coroutine);
			return coroutine;
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal float m_ResumeTime;
		internal int m_ResumeFrame;

		internal bool MoveNext ()
		{
			if (!m_Routine.MoveNext ())
				return false;
			m_ResumeFrame = Time.frameCount + 1;
			m_ResumeTime = m_Routine.Current is WaitForSeconds wait ? Time.time + wait.m_Seconds : 0f;
			return true;
		}
	}

	public class WaitForSeconds
	{
		internal float m_Seconds;

		public WaitForSeconds (float seconds) { m_Seconds = seconds; }
	}

	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform> ();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position {
			// World position here ignores every parent's localScale and only adds the parent's
			// rotated offset, unlike Unity, where a scaled parent also scales the child's offset.
			get { return m_Parent == null ? localPosition : m_Parent.position + m_Parent.rotation * localPosition; }
			set { localPosition = m_Parent == null ? value : Quaternion.Inverse (m_Parent.rotation) * (value - m_Parent.position); }
		}

		public Quaternion rotation {
			get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse (m_Parent.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public int childCount { get { return m_Children.Count; } }
		public Transform parent { get { return m_Parent; } set { SetParent (value); } }

		public Transform GetChild (int index) { return m_Children [index]; }

		/// <summary>
		/// Only direct children are matched, by exact name, in this stub, unlike Unity, where Find
		/// also accepts a path such as "a/b" to reach deeper descendants.
		/// </summary>
		public Transform Find (string name) { return m_Children.FirstOrDefault (c => c.name == name); }

		public void SetParent (Transform parent)
		{
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Attach (parent);
			position = worldPosition;
			rotation = worldRotation;
			gameObject.Refresh ();
		}

		internal void Attach (Transform parent)
		{
			m_Parent?.m_Children.Remove (this);
			m_Parent = parent;
			parent?.m_Children.Add (this);
		}
	}
}
