/*
 * Displays building pieces per category by cloning a category's BuildingPiece children under this
 * panel on first request and caching the clones; later calls just toggle their active state.
 */
using System.Collections.Generic;
using UltimateSurvival.GUISystem;
using UnityEngine;
using UI = UnityEngine.UI;

public class BuildingPiecePanel : MonoBehaviour {

	private Dictionary<BuildingCategory, List<GameObject>> m_BuildingPiecesByCategory = new Dictionary<BuildingCategory, List<GameObject>>();

    public void ShowPieces(BuildingCategory category)
	{
		if (!m_BuildingPiecesByCategory.ContainsKey(category)) {
			// Copy pieces under this panel for later use
			var pieceList = new List<GameObject>();
			// The list is stored before filling, and a category with no pieces caches an empty
			// list.
			m_BuildingPiecesByCategory [category] = pieceList;

			foreach (var piece in category.GetComponentsInChildren<BuildingPiece>(true)) {
				var copy = Instantiate (piece);
				copy.transform.SetParent (transform);
				copy.transform.localPosition = Vector3.zero;
				copy.transform.localScale = Vector3.one;

				pieceList.Add (copy.gameObject);
			}
		}

		foreach (var piece in m_BuildingPiecesByCategory [category]) {
			piece.SetActive (true);
		}
	}

	public void HidePieces(BuildingCategory category)
	{
		// Categories never shown have no clones, so there is nothing to hide.
		if (!m_BuildingPiecesByCategory.ContainsKey (category))
			return;

		foreach (var piece in m_BuildingPiecesByCategory [category]) {
			piece.SetActive (false);
		}
	}
}
