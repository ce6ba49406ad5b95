/*
 * Keeps a mailbox of received rewards in PlayerPrefs as JSON under the Warehouse key. Loading
 * drops entries older than limitDays and saves the pruned list back, and each add or delivery
 * saves again. Delivery sends coin entries to CoinMaster and other entries to an
 * InventoryController, then removes them from the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WarehouseItem
{
	[SerializeField]
	public int id;

	[SerializeField]
	public int itemId;

	[SerializeField]
	public int type;
	public enum ITEM_TYPE
	{
		ITEM = 0,
		COIN = 1
	}


	[SerializeField]
	public int count;


	[SerializeField]
	public int situation;
	public enum SITUATION
	{
		LOGIN = 0
	}


	[SerializeField]
	public int stage;


	/// <summary>
	/// Kept as text in the yyyy/MM/dd HH:mm:ss form so JsonUtility can store it. GetLimitDate and
	/// GetMessage parse it back with the same pattern.
	/// </summary>
	[SerializeField]
	public string getDate;


	public WarehouseItem(int itemId ,ITEM_TYPE type , int count , SITUATION situation , int stage , DateTime getDate)
	{
		this.itemId = itemId;
		this.type = (int)type;
		this.count = count;
		this.situation = (int)situation;
		this.stage = stage;
		this.getDate = getDate.ToString("yyyy/MM/dd HH:mm:ss");
	}

	/// <summary>
	/// Leaves stage at 0; the id is set later by BringToWarehouse.
	/// </summary>
	public WarehouseItem(int itemId ,ITEM_TYPE type , int count , SITUATION situation , DateTime getDate)
	{
		this.itemId = itemId;
		this.type = (int)type;
		this.count = count;
		this.situation = (int)situation;
		this.getDate = getDate.ToString("yyyy/MM/dd HH:mm:ss");
	}

	/// <summary>
	/// Only LOGIN has text, so any other situation value returns an empty string.
	/// </summary>
	public string GetMessage()
	{
		string message = string.Empty;
		switch (situation) {
		case (int)SITUATION.LOGIN:
			if (Application.systemLanguage == SystemLanguage.Japanese) {
				message = DateTime.ParseExact (getDate, "yyyy/MM/dd HH:mm:ss", null).ToString ("M月d日") + "のログインボーナスです。";
			} else {
				message = "Login Bonus at " + DateTime.ParseExact (getDate, "yyyy/MM/dd HH:mm:ss", null).ToString ("M/d");
			}
			break;
		}

		return message;
	}

}

/// <summary>
/// A wrapper object, because JsonUtility needs an object at the root rather than a bare list.
/// </summary>
[Serializable]
public class Warehouse
{
	[SerializeField]
	public List<WarehouseItem> warehouseItems = new List<WarehouseItem> ();
}

public class WarehouseController {

	public List<WarehouseItem> items;
	public int limitDays = 30;

	public WarehouseController()
	{
		items = LoadWarehouse ().warehouseItems;
	}

	void SaveWarehouse()
	{
		var w = new Warehouse ();
		w.warehouseItems = items;

		string warehouseJson = JsonUtility.ToJson (w);
		PlayerPrefs.SetString ("Warehouse", warehouseJson);
	}

	Warehouse LoadWarehouse()
	{
		Warehouse w;

		var warehouseStr = PlayerPrefs.GetString ("Warehouse", String.Empty);
		if (warehouseStr != String.Empty) {
			w = JsonUtility.FromJson<Warehouse> (warehouseStr);
		} else {
			w = new Warehouse();
		}

		//Limit Check
		items = new List<WarehouseItem> ();
		for (int i = 0; i < w.warehouseItems.Count; i++) {
			// An entry is kept through its limit date. An item received at 00:00 thirty days ago
			// has a limit of today 00:00, which compares equal and is kept, while an item one day
			// older is dropped.
			if (GetLimitDate (w.warehouseItems [i].getDate).CompareTo (DateTime.Today) >= 0) {
				items.Add(w.warehouseItems [i]);
			}
		}
		w.warehouseItems = items;
		// Saving here makes the pruning permanent even when nothing else changes.
		SaveWarehouse ();

		return w;	
	}


	public void BringToInventryAll(InventoryController inventory , CoinMaster cm) {

		foreach (WarehouseItem n in items) {
			if (n.type == (int)WarehouseItem.ITEM_TYPE.COIN) {
				cm.AddCoin (n.count);
			} else {
				inventory.TakeFromWarehouse (n.itemId, n.count);
			}
		}

		items = new List<WarehouseItem> ();

		SaveWarehouse ();
	}

	/// <summary>
	/// An unknown id delivers nothing, but the list is still saved.
	/// </summary>
	public void BringToInventry(int id , InventoryController inventory, CoinMaster cm) {
		int num = -1;
		for (int i = 0; i < items.Count; i++) {
			if (items[i].id == id) {
				num = i;

				if (items [i].type == (int)WarehouseItem.ITEM_TYPE.COIN) {
					cm.AddCoin (items [i].count);
				} else {
					inventory.TakeFromWarehouse (items [i].itemId, items [i].count);
				}

				break;
			}
		}

		// Removal happens after the loop, and only of the item that was delivered.
		if (num >= 0) {
			items.RemoveAt (num);
		}

		SaveWarehouse ();
	}

	public void BringToWarehouse(WarehouseItem item)
	{
		int itemNum = 0;
		if (items.Count != 0) {
			// A new id follows the last entry's id, so a last id of 7 gives 8; an empty list gives
			// 0.
			itemNum = items [items.Count - 1].id + 1;
		}
		item.id = itemNum;

		items.Add(item);

		SaveWarehouse ();
	}

	/// <summary>
	/// Throws a FormatException if date does not match the pattern.
	/// </summary>
	public DateTime GetLimitDate(string date)
	{
		return DateTime.ParseExact (date , "yyyy/MM/dd HH:mm:ss" , null).AddDays (limitDays);
	}

}
