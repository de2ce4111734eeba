// Stand-in for the Unity engine's player loop: the frame that the host (example/ or a test) steps,
// message calls (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines,
// delayed Destroy, and Instantiate's copy of serialised fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject> ();
		internal static readonly List<Behaviour> s_PendingStart = new List<Behaviour> ();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine> ();
		internal static readonly List<(Object, float)> s_Delayed = new List<(Object, float)> ();
		private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo> ();
		private const BindingFlags k_Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static void Step (float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			while (s_PendingStart.Count > 0) {
				var pending = s_PendingStart.ToArray ();
				s_PendingStart.Clear ();
				foreach (var behaviour in pending.Where (b => b.m_OnEnabled && !b.m_Started)) {
					behaviour.m_Started = true;
					if (Send (behaviour, "Start") is IEnumerator routine)
						((MonoBehaviour)behaviour).StartCoroutine (routine);
				}
			}
			SendToAll ("Update");
			foreach (var coroutine in s_Coroutines.ToArray ()) {
				if (s_Coroutines.Contains (coroutine) && Time.frameCount >= coroutine.m_ResumeFrame && Time.time >= coroutine.m_ResumeTime && !coroutine.MoveNext ())
					s_Coroutines.Remove (coroutine);
			}
			SendToAll ("LateUpdate");
			foreach (var delayed in s_Delayed.Where (d => d.Item2 <= Time.time).ToArray ()) {
				s_Delayed.Remove (delayed);
				DestroyNow (delayed.Item1);
			}
		}

		public static void Run (float seconds, float deltaTime = 0.1f)
		{
			for (float t = 0f; t < seconds - deltaTime * 0.5f; t += deltaTime)
				Step (deltaTime);
		}

		// Unloads the scene: every object is destroyed and the clock starts again.
		public static void Clear ()
		{
			foreach (var go in s_Objects.Where (go => go.transform.m_Parent == null).ToArray ())
				DestroyNow (go);
			s_Objects.Clear ();
			s_PendingStart.Clear ();
			s_Coroutines.Clear ();
			s_Delayed.Clear ();
			// Time.time and Time.frameCount restart at zero here. In Unity, loading a scene leaves
			// both running, and only Time.timeSinceLevelLoad starts again.
			Time.time = 0f;
			Time.frameCount = 0;
		}

		private static void SendToAll (string message)
		{
			foreach (var go in s_Objects.ToArray ())
				foreach (var behaviour in go.m_Components.OfType<Behaviour> ().ToArray ())
					if (behaviour.m_OnEnabled && behaviour.m_Started)
						Send (behaviour, message);
		}

		internal static object Send (Behaviour behaviour, string message)
		{
			var key = (behaviour.GetType (), message);
			if (!s_Methods.TryGetValue (key, out var method)) {
				for (var type = key.Item1; method == null && type != typeof (Object); type = type.BaseType)
					method = type.GetMethod (message, k_Members, null, Type.EmptyTypes, null);
				s_Methods [key] = method;
			}
			return method?.Invoke (behaviour, null);
		}

		internal static void DestroyNow (Object obj)
		{
			if (obj == null)
				return;
			var go = obj as GameObject;
			var components = go ? go.GetComponentsInChildren<Component> (true) : new [] { (Component)obj };
			foreach (var behaviour in components.OfType<Behaviour> ()) {
				if (behaviour.m_OnEnabled) {
					behaviour.m_OnEnabled = false;
					Send (behaviour, "OnDisable");
				}
				if (behaviour.m_Awoken)
					Send (behaviour, "OnDestroy");
				s_Coroutines.RemoveAll (c => c.m_Owner == behaviour);
			}
			foreach (var component in components) {
				component.m_Destroyed = true;
				if (go is object) {
					component.gameObject.m_Destroyed = true;
					s_Objects.Remove (component.gameObject);
				}
			}
			if (go is object)
				go.transform.Attach (null);
			else
				((Component)obj).gameObject.m_Components.Remove ((Component)obj);
		}

		internal static GameObject CloneTree (GameObject original, Dictionary<Object, Object> map)
		{
			var pairs = new List<(Component, Component)> ();
			var clone = CloneObject (original, map, pairs);
			foreach (var (from, to) in pairs)
				CopyFields (from, to, map);
			return clone;
		}

		private static GameObject CloneObject (GameObject original, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var clone = new GameObject (original.name) { layer = original.layer, m_ActiveSelf = original.activeSelf };
			map [original] = clone;
			foreach (var component in original.m_Components) {
				var copy = component is Transform ? clone.transform : (Component)Activator.CreateInstance (component.GetType (), true);
				if (copy != clone.transform)
					clone.Attach (copy);
				map [component] = copy;
				pairs.Add ((component, copy));
			}
			foreach (var child in original.transform.m_Children)
				CloneObject (child.gameObject, map, pairs).transform.Attach (clone.transform);
			return clone;
		}

		private static void CopyFields (object from, object to, Dictionary<Object, Object> map)
		{
			for (var type = from.GetType (); type != null && type != typeof (Object); type = type.BaseType)
				foreach (var field in type.GetFields (k_Members))
					if (!field.IsInitOnly && (field.IsPublic || field.IsDefined (typeof (SerializeField))))
						field.SetValue (to, CopyValue (field.GetValue (from), map));
		}

		private static object CopyValue (object value, Dictionary<Object, Object> map)
		{
			if (value is Object obj)
				return map.TryGetValue (obj, out var copy) ? copy : obj;
			var type = value?.GetType ();
			if (value is Array array) {
				var result = Array.CreateInstance (type.GetElementType (), array.Length);
				for (int i = 0; i < array.Length; i++)
					result.SetValue (CopyValue (array.GetValue (i), map), i);
				return result;
			}
			if (value is IList list) {
				var result = (IList)Activator.CreateInstance (type);
				foreach (var item in list)
					result.Add (CopyValue (item, map));
				return result;
			}
			if (type != null && type.IsClass && type != typeof (string) && type.IsDefined (typeof (SerializableAttribute), false)) {
				var result = Activator.CreateInstance (type, true);
				CopyFields (value, result, map);
				return result;
			}
			return value;
		}
	}
}
