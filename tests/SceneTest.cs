using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts from an empty scene, with saved games in a folder of its own.
public abstract class SceneTest : IDisposable
{
	protected SceneTest ()
	{
		EngineLoop.Clear ();
		// A fresh temporary folder per test keeps one test's saved games from reaching the next.
		Application.persistentDataPath = Directory.CreateTempSubdirectory ("dino-tests").FullName;
	}

	public void Dispose ()
	{
		EngineLoop.Clear ();
		// A test may switch to edit mode, and the next one must start out playing.
		Application.isPlaying = true;
		Directory.Delete (Application.persistentDataPath, true);
	}

	// As the editor's context menu calls an item.
	protected static void ContextMenu (object target, string item)
	{
		target.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
			.Single (m => m.GetCustomAttribute<ContextMenu> ()?.menuItem == item).Invoke (target, null);
	}
}
