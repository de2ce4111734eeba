using UnityEngine;
using UltimateSurvival;
using UltimateSurvival.Building;
using System.Collections.Generic;
using System.Linq;

public class BuildingStateHelper : MonoBehaviour
{
		public BuildingPiece[] BuildingPiecePrefabs;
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
				foreach (BuildingHolder bigBh in holders) {
						List<PieceInfo> pieces = new List<PieceInfo> ();
						foreach (BuildingPiece piece in bigBh.GetComponentsInChildren<BuildingPiece>()) {
								PieceInfo bigPiece = new PieceInfo ();
								bigPiece.Id = piece.GetInstanceID ();
								bigPiece.AttachedOn = SafeID (piece.AttachedOn);
								bigPiece.Position = piece.transform.position;
								bigPiece.Rotation = piece.transform.rotation;
								bigPiece.PieceType = piece.GetComponent<BuildingPieceSerializationHelper> ().PrefabId;
								bigPiece.Sockets = new List<SocketInfo> ();
		
								foreach (Socket socket in piece.Sockets) {
										SocketInfo bigSocket = new SocketInfo {
												Occupiers = socket.Occupiers.Select (
								i => new OccupierInfo {
							PieceId = SafeID (i.Occupier),
							Space = i.OccupiedSpace
						}).ToArray ()
										};
										bigPiece.Sockets.Add (bigSocket);
								}
								pieces.Add (bigPiece);
						}
						state.Buildings.Add (new BuildingInfo {
								Pieces = pieces.ToArray ()
						});
				}
				return state;
		}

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

				var pieceById = new Dictionary<int, BuildingPiece> ();
				// Spawn new
				foreach (var bg in buildings.Buildings) {
						GameObject g = new GameObject ();
						g.name = "Deserialized Building";
						BuildingHolder deBuildingHolder = g.AddComponent<BuildingHolder> ();
						foreach (var pieceInfo in bg.Pieces) {
								var pieceType = pieceInfo.PieceType;


								var pieceGo = m_PrefabsByType [pieceType];
								var spawnPoint = Instantiate<GameObject> (pieceGo);
								spawnPoint.transform.position = pieceInfo.Position;
								spawnPoint.transform.rotation = pieceInfo.Rotation;
								spawnPoint.transform.SetParent (deBuildingHolder.transform);

								BuildingPiece piece = spawnPoint.GetComponent<BuildingPiece> ();
								pieceById [pieceInfo.Id] = piece;
								piece.Building = deBuildingHolder;
						}
						foreach (var pieceInfo in bg.Pieces) {
								BuildingPiece piece = pieceById [pieceInfo.Id];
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
								piece.SetState (PieceState.Placed);
								deBuildingHolder.AddPiece (piece);
						}
				}
		}
}
