// Replacement for the Ultimate Survival kit's items: item data with properties (such as Durability),
// items in holders, the inventory with its item list, loot containers and pickups.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UltimateSurvival
{
	public static class ItemProperty
	{
		public enum Type { Float }

		[Serializable]
		public struct FloatRange
		{
			public float Current;
		}

		[Serializable]
		public class Value
		{
			public string Name;
			public FloatRange Float;

			public void SetValue (Type type, object value)
			{
				if (type == Type.Float)
					Float = (FloatRange)value;
			}
		}
	}

	[Serializable]
	public class ItemData
	{
		public string Name;
		public string DisplayName;
		public bool IsBuildable;
		public List<ItemProperty.Value> PropertyValues = new List<ItemProperty.Value> ();
	}

	public class SavableItem
	{
		private readonly List<ItemProperty.Value> m_Properties;

		public ItemData ItemData { get; private set; }
		public string Name { get { return ItemData.Name; } }
		public int CurrentInStack { get; set; }

		public SavableItem (ItemData data, int amount)
		{
			ItemData = data;
			CurrentInStack = amount;
			m_Properties = data.PropertyValues.Select (p => new ItemProperty.Value { Name = p.Name, Float = p.Float }).ToList ();
		}

		public bool HasProperty (string name) { return GetPropertyValue (name) != null; }

		public ItemProperty.Value GetPropertyValue (string name) { return m_Properties.Find (p => p.Name == name); }
	}

	[Serializable]
	public class ItemHolder
	{
		[SerializeField]
		private SavableItem m_CurrentItem;

		public SavableItem CurrentItem { get { return m_CurrentItem; } }
		public bool HasItem { get { return m_CurrentItem != null; } }

		public void SetItem (SavableItem item) { m_CurrentItem = item; }

		public bool TryAddItem (ItemData data, int amount, out int added)
		{
			added = 0;
			if (HasItem && CurrentItem.Name != data.Name)
				return false;
			if (!HasItem)
				m_CurrentItem = new SavableItem (data, 0);
			added = amount;
			CurrentItem.CurrentInStack += added;
			return true;
		}
	}

	public class InventoryController : MonoBehaviour
	{
		public static InventoryController Instance { get; private set; }

		public List<ItemData> Items = new List<ItemData> ();
		public List<ItemHolder> m_InventoryCollection = new List<ItemHolder> ();
		public List<ItemHolder> m_HotbarCollection = new List<ItemHolder> ();
		public List<ItemHolder> m_EquipmentHolders = new List<ItemHolder> ();

		private void Awake () { Instance = this; }

		public bool FindItem (string name, out ItemData data)
		{
			data = Items.Find (item => item.Name == name);
			return data != null;
		}

		public void RemoveItemsFromCollection (string collectionName)
		{
			foreach (var holder in collectionName == "Hotbar" ? m_HotbarCollection : m_InventoryCollection)
				holder.SetItem (null);
		}
	}

	public class LootObject : MonoBehaviour
	{
		public List<ItemHolder> ItemHolders = new List<ItemHolder> ();
	}

	public class ItemPickup : MonoBehaviour
	{
		public SavableItem ItemToAdd;
	}
}
