/*
 * Plain serializable data for the saved game. Each top-level class wraps a list or array in one
 * public field, so the JSON root is an object. Every member is a public field, which JsonUtility
 * writes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UltimateSurvival.Building;

[Serializable]
public class AIsInfo
{
	public List<AIInfo> AIs;
}

[Serializable]
public class AIInfo
{
	public int Type;
	public int Id;
	public int GroupId;
	public float Health;
	public Vector3 Position;
	public Quaternion Rotation;
}

[Serializable]
public class BuildingsInfo
{
	public List<BuildingInfo> Buildings;
}

[Serializable]
public class BuildingInfo
{
	public PieceInfo[] Pieces;
}

[Serializable]
public class PieceInfo
{
	public int Id;
	public int AttachedOn;
	public int PieceType;
	/// <summary>
	/// Vector3 and Quaternion fields are written as their x, y, z (and w) fields.
	/// </summary>
	public Vector3 Position;
	public Quaternion Rotation;
	public List<SocketInfo> Sockets;
}

[Serializable]
public class SocketInfo
{
	/// <summary>
	/// A socket lists its occupiers, each a piece id and a space, matching the shape of the
	/// OccupySpace calls that GameScene makes.
	/// </summary>
	public OccupierInfo[] Occupiers;
}

[Serializable]
public class OccupierInfo
{
	public int PieceId;
	/// <summary>
	/// An enum, written as its number.
	/// </summary>
	public BuildingSpace Space;
}

[Serializable]
public class PickupsInfo
{
	public List<PickupInfo> Pickups;
}

[Serializable]
public class PickupInfo
{
	public int PrefabId;
	public int Amount;
	public string ItemName;
	public Vector3 Position;
	public Quaternion Rotation;
}

[Serializable]
public class LootsState
{
	public List<LootState> Loots;
}

[Serializable]
public class LootState
{
	public int ParentId;
	public List<LootItem> Items;
}

[Serializable]
public class LootItem
{
	public int Amount;
	public string Name;
}

[Serializable]
public class MineablesState
{
	/// <summary>
	/// Rocks and trees are kept apart, matching the two MineableObjectManagers that serialization
	/// is given.
	/// </summary>
	public List<MineableState> Rocks;
	public List<MineableState> Trees;
}

[Serializable]
public class MineableState
{
	public int Idx;
	public float Health;
}

[Serializable]
public class InventoryState
{
	public List<ItemInfo> InventoryItems;
	public List<ItemInfo> HotbarItems;
	public List<ItemInfo> EquipmentItems;
}

[Serializable]
public class ItemInfo
{
	public int Idx;
	public int Amount;
	public string Name;
	public float Durability;
}

[Serializable]
public class PlayerState
{
	public float Health;
	public float Hunger;
	public float Stamina;
	public float Defense;
	public float Thirst;
	public Vector3 Position;
	public Quaternion Rotation;
	public float RotX;
	public float RotY;
}
