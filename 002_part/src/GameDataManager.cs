using System;
using System.Collections.Generic;
using System.Globalization;

public enum G_DataType
{
	关卡中,
	复活物品ID,
	场景名称,
	地图生成ID,
	本局复活的次数,
	当前星级,
	累计分数,
	金币收集率,
	本局距离,
	复活Path,
	当前游戏场景
}

/// <summary>
/// The store of the run's values and of the player's current role, pet, rider and snowboard.
/// </summary>
public static class GameDataManager
{
	static readonly Dictionary<G_DataType, object> values = new Dictionary<G_DataType, object> ();
	static readonly Dictionary<int, Item> costItems = new Dictionary<int, Item> ();
	static int roleId, petId, riderId, snowboardId;

	public static bool HasEnterLevelMode;
	public static bool CurrentGaming;

	public static void setVal (G_DataType type, object value)
	{
		values [type] = value;
	}

	/// <summary>
	/// A value never set reads as 0; with print set, the value read is logged.
	/// </summary>
	public static int getVali (G_DataType type, bool print)
	{
		return Convert.ToInt32 (get (type, print, 0), CultureInfo.InvariantCulture);
	}

	public static float getValf (G_DataType type, bool print)
	{
		return Convert.ToSingle (get (type, print, 0f), CultureInfo.InvariantCulture);
	}

	public static string getValstr (G_DataType type, bool print)
	{
		return Convert.ToString (get (type, print, ""), CultureInfo.InvariantCulture);
	}

	static object get (G_DataType type, bool print, object unset)
	{
		object value;
		if (!values.TryGetValue (type, out value)) {
			value = unset;
		}
		if (print) {
			Log.d (type + "=" + value);
		}
		return value;
	}

	public static void setCurrentIds (int role, int pet, int rider, int snowboard)
	{
		roleId = role;
		petId = pet;
		riderId = rider;
		snowboardId = snowboard;
	}

	public static int getCurrentRoleId ()
	{
		return roleId;
	}

	public static int getCurrentPetId ()
	{
		return petId;
	}

	public static int getCurrentRiderId ()
	{
		return riderId;
	}

	public static int getCurrentSnowboardId ()
	{
		return snowboardId;
	}

	/// <summary>
	/// Records how many of an item this run used up; a count of 0 removes it.
	/// </summary>
	public static void setCostItem (int itemId, int count)
	{
		if (count == 0) {
			costItems.Remove (itemId);
		} else {
			costItems [itemId] = new Item { itemId = itemId, Count = count };
		}
	}

	public static Dictionary<int, Item> getCostItems ()
	{
		return costItems;
	}
}

/// <summary>
/// The running values of the current run.
/// </summary>
public static class DynamicData
{
	public static float RunDistance;
	public static float RunTime;
}
