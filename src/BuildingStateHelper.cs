/*
 * Saves and rebuilds player buildings. Each BuildingHolder becomes a list of pieces with prefab
 * type, transform, the piece it is attached on and the occupiers of each socket; pieces refer to
 * each other by Unity instance IDs. Loading destroys every holder, then creates a new holder for
 * each saved building and instantiates every piece from the prefab table built in Awake. Sockets
 * and attachments are linked only in a second pass, because they may refer to pieces that are
 * created later in the same building. The table must hold every PieceType found in the save.
 */
using UnityEngine;
using UltimateSurvival;
using UltimateSurvival.Building;
using System.Collections.Generic;
using System.Linq;

public class BuildingStateHelper : MonoBehaviour
{
		public BuildingPiece[] BuildingPiecePrefabs;
		/// <summary>
		/// Maps the PrefabId from each prefab's BuildingPieceSerializationHelper to its prefab; a
		/// later prefab with the same id replaces an earlier one.
		/// </summary>
		private Dictionary<int, GameObject> m_PrefabsByType = new Dictionary<int, GameObject> ();

		void Awake ()
		{
				foreach (var piece in BuildingPiecePrefabs) {
						var prefabId = piece.GetComponent<BuildingPieceSerializationHelper> ().PrefabId;
						m_PrefabsByType [prefabId] = piece.gameObject;
				}
		}

		public BuildingsInfo GetSerializableState ()
		{
				BuildingsInfo state = new BuildingsInfo ();
				state.Buildings = new List<BuildingInfo> ();
				BuildingHolder[] holders = FindObjectsOfType<BuildingHolder> ();
				foreach (BuildingHolder holder in holders) {
						List<PieceInfo> pieces = new List<PieceInfo> ();
						foreach (BuildingPiece piece in holder.GetComponentsInChildren<BuildingPiece>()) {
								PieceInfo pieceInfo = new PieceInfo ();
								// Instance IDs change between sessions, so they only link pieces
								// within one save and are remapped through pieceById on load.
								pieceInfo.Id = piece.GetInstanceID ();
								pieceInfo.AttachedOn = SafeID (piece.AttachedOn);
								pieceInfo.Position = piece.transform.position;
								pieceInfo.Rotation = piece.transform.rotation;
								pieceInfo.PieceType = piece.GetComponent<BuildingPieceSerializationHelper> ().PrefabId;
								pieceInfo.Sockets = new List<SocketInfo> ();
		
								foreach (Socket socket in piece.Sockets) {
										SocketInfo socketInfo = new SocketInfo {
												Occupiers = socket.Occupiers.Select (
								i => new OccupierInfo {
							PieceId = SafeID (i.Occupier),
							Space = i.OccupiedSpace
						}).ToArray ()
										};
										pieceInfo.Sockets.Add (socketInfo);
								}
								pieces.Add (pieceInfo);
						}
						state.Buildings.Add (new BuildingInfo {
								Pieces = pieces.ToArray ()
						});
				}
				return state;
		}

		/// <summary>
		/// Returns int.MaxValue for a missing object, which ApplyState reads as not attached.
		/// </summary>
		private static int SafeID (Object obj)
		{
				if (obj == null) {
						return int.MaxValue;
				}
				return obj.GetInstanceID ();
		}

		public void ApplyState (BuildingsInfo buildings)
		{
				// Destroy old
				BuildingHolder[] holders = FindObjectsOfType<BuildingHolder> ();
				foreach (var holder in holders) {
						Destroy (holder.gameObject);
				}

				// Shared across all saved buildings, so a link can also resolve to a piece created
				// for an earlier building from the same save.
				var pieceById = new Dictionary<int, BuildingPiece> ();
				// Spawn new
				foreach (var buildingInfo in buildings.Buildings) {
						GameObject g = new GameObject ();
						g.name = "Deserialized Building";
						BuildingHolder deBuildingHolder = g.AddComponent<BuildingHolder> ();
						foreach (var pieceInfo in buildingInfo.Pieces) {
								var pieceObject = Instantiate<GameObject> (m_PrefabsByType [pieceInfo.PieceType]);
								pieceObject.transform.position = pieceInfo.Position;
								pieceObject.transform.rotation = pieceInfo.Rotation;
								pieceObject.transform.SetParent (deBuildingHolder.transform);

								BuildingPiece piece = pieceObject.GetComponent<BuildingPiece> ();
								pieceById [pieceInfo.Id] = piece;
								piece.Building = deBuildingHolder;
						}
						foreach (var pieceInfo in buildingInfo.Pieces) {
								BuildingPiece piece = pieceById [pieceInfo.Id];
								// Sockets are matched by index, so the instantiated prefab must
								// list its sockets in the same order as the piece that was saved.
								for (int socketIdx = 0; socketIdx < pieceInfo.Sockets.Count; socketIdx++) {
										SocketInfo socketInfo = pieceInfo.Sockets [socketIdx];
										foreach (var occupier in socketInfo.Occupiers) {
												var obj = pieceById [occupier.PieceId];
												piece.Sockets [socketIdx].OccupySpace (occupier.Space, obj);
										}
								}
								if (pieceInfo.AttachedOn != int.MaxValue) {
										piece.AttachedOn = pieceById [pieceInfo.AttachedOn];
								}
								// Socket occupiers and attachment are set before the piece is
								// marked Placed and added to its holder.
								piece.SetState (PieceState.Placed);
								deBuildingHolder.AddPiece (piece);
						}
				}
		}
}
