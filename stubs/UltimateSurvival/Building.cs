// Replacement for the Ultimate Survival kit's building system (pieces with sockets, buildings)
// and its building GUI (the wheel, its categories and their piece entries).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UltimateSurvival.Building
{
	public enum PieceState { Preview, Placed }

	public enum BuildingSpace { Floor, Wall, Roof }

	[Serializable]
	public class SpaceOccupier
	{
		public BuildingPiece Occupier;
		public BuildingSpace OccupiedSpace;
	}

	[Serializable]
	public class Socket
	{
		public List<SpaceOccupier> Occupiers = new List<SpaceOccupier> ();

		public void OccupySpace (BuildingSpace space, BuildingPiece piece)
		{
			Occupiers.Add (new SpaceOccupier { Occupier = piece, OccupiedSpace = space });
		}
	}

	public class BuildingPiece : MonoBehaviour
	{
		public BuildingHolder Building;
		public BuildingPiece AttachedOn;
		public Socket[] Sockets = new Socket[0];

		public PieceState State { get; private set; }

		public void SetState (PieceState state) { State = state; }
	}

	public class BuildingHolder : MonoBehaviour
	{
		public void AddPiece (BuildingPiece piece)
		{
			piece.Building = this;
			piece.transform.SetParent (transform);
		}
	}
}

namespace UltimateSurvival.GUISystem
{
	// An entry of the building wheel.
	public class BuildingPiece : MonoBehaviour
	{
		public string PieceName;
	}

	// Holds its entries as children.
	public class BuildingCategory : MonoBehaviour
	{
	}

	public class BuildingWheel : MonoBehaviour
	{
		public bool IsOpen { get { return GameController.LocalPlayer.SelectBuildable.Active; } }
	}
}
