// Stand-in for the rest of the Unity engine that the game calls: animation, audio, physics, colliders,
// renderers, application and player settings, JSON, and the script attributes. Nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public static class Debug
	{
		public static void LogError (object message) { Console.Error.WriteLine (message); }
	}

	public class Animator : Behaviour
	{
		private readonly Dictionary<int, bool> m_Parameters = new Dictionary<int, bool> ();

		// The state last started by Play, and how far into it.
		public string PlayedState { get; private set; }
		public float PlayedTime { get; private set; }

		/// <summary>
		/// Unity's hash is the same in every run, but string.GetHashCode in .NET Core is randomised
		/// per process, so these ids change between runs.
		/// </summary>
		public static int StringToHash (string name) { return name.GetHashCode (); }

		public void SetBool (string name, bool value) { SetBool (StringToHash (name), value); }
		public void SetBool (int id, bool value) { m_Parameters [id] = value; }
		public bool GetBool (string name) { return m_Parameters.TryGetValue (StringToHash (name), out bool value) && value; }
		/// <summary>
		/// A trigger is stored as a bool that stays true until it is set false, unlike Unity, which
		/// resets it when a transition uses it.
		/// </summary>
		public void SetTrigger (string name) { SetBool (name, true); }
		public void SetTrigger (int id) { SetBool (id, true); }

		public void Play (string stateName, int layer, float normalizedTime)
		{
			PlayedState = stateName;
			PlayedTime = normalizedTime;
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public readonly List<AudioClip> Played = new List<AudioClip> ();

		public void PlayOneShot (AudioClip clip) { Played.Add (clip); }
	}

	public class Texture : Object
	{
	}

	public static class LayerMask
	{
		/// <summary>
		/// Unity also knows its other built-in layers and named user layers; here every name but
		/// "Default" gives -1.
		/// </summary>
		public static int NameToLayer (string layerName) { return layerName == "Default" ? 0 : -1; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		// Nothing in this stand-in blocks a line.
		public static bool Linecast (Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			hitInfo = default (RaycastHit);
			return false;
		}
	}

	public class Collider : Component
	{
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 1f;
		public int direction = 1;
	}

	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Renderer : Component
	{
		// The mesh's bounds, moved with the transform.
		public Bounds bounds {
			get {
				var mesh = GetComponent<MeshFilter> ()?.sharedMesh;
				return new Bounds ((mesh == null ? Vector3.zero : mesh.bounds.center) + transform.position, mesh == null ? Vector3.zero : mesh.bounds.size);
			}
		}
	}

	public static class Application
	{
		public static bool isPlaying = true;
		public static string persistentDataPath = Directory.CreateDirectory (Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "DinoSurvival")).FullName;
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, int> s_Ints = new Dictionary<string, int> ();

		public static int GetInt (string key, int defaultValue) { return s_Ints.TryGetValue (key, out int value) ? value : defaultValue; }
		public static void SetInt (string key, int value) { s_Ints [key] = value; }
		public static void Save () { }
	}

	public static class JsonUtility
	{
		// Public fields only, as Unity's serialiser: properties are left out.
		private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions {
			IncludeFields = true,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver {
				Modifiers = {
					info => {
						for (int i = info.Properties.Count - 1; i >= 0; i--)
							if (info.Properties [i].AttributeProvider is PropertyInfo)
								info.Properties.RemoveAt (i);
					}
				}
			}
		};

		public static string ToJson (object obj) { return JsonSerializer.Serialize (obj, obj.GetType (), s_Options); }
		public static T FromJson<T> (string json) { return JsonSerializer.Deserialize<T> (json, s_Options); }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Fixed at 4096, unlike Unity, which reports the device's memory in megabytes.
		/// </summary>
		public static int systemMemorySize = 4096;
	}

	public static class QualitySettings
	{
		public static int masterTextureLimit;
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T> () where T : ScriptableObject, new() { return new T (); }
	}

	public class SerializeField : Attribute
	{
	}

	public class CreateAssetMenu : Attribute
	{
	}

	public class ExecuteInEditMode : Attribute
	{
	}

	public class ContextMenu : Attribute
	{
		public readonly string menuItem;

		public ContextMenu (string itemName) { menuItem = itemName; }
	}
}
