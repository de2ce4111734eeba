/*
 * Static properties read scene names and the save file name from the GameSettings of one
 * GameConfig, found lazily with FindObjectOfType and cached until that instance is destroyed.
 */
using UnityEngine;

public class GameConfig : MonoBehaviour {
	public GameSettings Settings;

	static public string GameStateFileName {
		get { return Instance.Settings.GameStateFileName; }
	}

	static public string GameSceneName {
		get { return Instance.Settings.GameScene; }
	}

	static public string MenuSceneName {
		get { return Instance.Settings.MenuScene; }
	}

	static GameConfig Instance
	{
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType<GameConfig> (); 
			}
			return s_Instance;
		}
	}

	static GameConfig s_Instance;

	void Awake(){
		
	}

	void OnDestroy ()
	{
		if (s_Instance == this) {
			s_Instance = null;
		}
	}

}
