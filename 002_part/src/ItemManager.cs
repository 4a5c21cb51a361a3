using System;
using System.Collections.Generic;

/// <summary>
/// Ids of the larger program's own items (roles, pets, riders and snowboards use their own ids as items too).
/// </summary>
public enum ItemID
{
	APPLE = 1,
	DIAMOND = 2,
	无尽之路 = 3
}

public class Item
{
	public int itemId;
	public int Count;
	public int Level;
}

/// <summary>
/// The player's items by id.
/// </summary>
public class ItemManager
{
	public static readonly ItemManager instance = new ItemManager ();

	readonly SortedDictionary<int, Item> items = new SortedDictionary<int, Item> ();

	/// <summary>
	/// Replaces the player's items with those in data, in the format GetItemDataString gives.
	/// </summary>
	public void SetItemData (string data)
	{
		items.Clear ();
		foreach (string entry in data.Split (new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)) {
			string[] f = entry.Split ('_');
			items [int.Parse (f [0])] = new Item { itemId = int.Parse (f [0]), Count = int.Parse (f [1]), Level = int.Parse (f [2]) };
		}
	}

	/// <summary>
	/// null when the player has no such item.
	/// </summary>
	public Item GetItem (int itemId)
	{
		Item item;
		items.TryGetValue (itemId, out item);
		return item;
	}

	public Item GetItem (ItemID itemId)
	{
		return GetItem ((int)itemId);
	}

	/// <summary>
	/// Every item as itemId_count_level, by id, joined with commas, e.g. "1_120_0,2_35_0".
	/// </summary>
	public string GetItemDataString ()
	{
		List<string> parts = new List<string> ();
		foreach (Item item in items.Values) {
			parts.Add (item.itemId + "_" + item.Count + "_" + item.Level);
		}
		return string.Join (",", parts);
	}
}
