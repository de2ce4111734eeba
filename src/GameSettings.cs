/*
 * Asset holding the menu and game scene names and the game state file name.
 */
using UnityEngine;

[CreateAssetMenu]
public class GameSettings : ScriptableObject
{
	public string MenuScene;
	public string GameScene;
	public string GameStateFileName;
}
