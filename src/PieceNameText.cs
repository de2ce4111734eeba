/*
 * On Awake, shows this object's BuildingPiece PieceName in a child Text, even an inactive one.
 */
using UnityEngine;
using UnityEngine.UI;
using UltimateSurvival;
using UltimateSurvival.GUISystem;

public class PieceNameText : MonoBehaviour
{
    void Awake()
    {
        GetComponentInChildren<Text>(true).text = GetComponent<BuildingPiece>().PieceName;
    }
}
