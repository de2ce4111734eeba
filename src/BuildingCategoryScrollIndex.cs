/*
 * Records, in a static field shared by all instances, the Index of the category entry the pointer
 * last clicked.
 */
using UltimateSurvival.GUISystem;
using UnityEngine;
using UnityEngine.EventSystems;

public class BuildingCategoryScrollIndex : MonoBehaviour, IPointerClickHandler {
    public int Index;
    public static int Selected = 0;

    public void OnPointerClick(PointerEventData eventData)
    {
        Selected = Index;
    }
}
