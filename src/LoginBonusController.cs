using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LoginBonusItem
{
	public enum BONUS_TYPE
	{
		ITEM = 1,
		COIN = 2
	}

	[SerializeField]
	public int type;

	[SerializeField]
	public int itemId;

	[SerializeField]
	public int count;

	/// <summary>
	/// Empty until the day is claimed, then the claiming day as "yyyy/MM/dd HH:mm:ss".
	/// </summary>
	[SerializeField]
	public string dateOfAcquisition;

	public LoginBonusItem(BONUS_TYPE type, int itemId, int count)
	{
		this.type = (int)type;
		this.itemId = itemId;
		this.count = count;
		this.dateOfAcquisition = string.Empty;
	}
}

[Serializable]
public class LoginBonus
{
	[SerializeField]
	public List<LoginBonusItem> itemList = new List<LoginBonusItem>();
}

/// <summary>
/// The seven-day login bonus card, kept in PlayerPrefs "LoginBonus"; a claimed day's reward goes to
/// the mailbox.
/// </summary>
public class LoginBonusController {

	public LoginBonus loginBonus;

	public LoginBonusController()
	{
		string json = PlayerPrefs.GetString (Const.prefLoginBonus, string.Empty);
		if (json != string.Empty) {
			loginBonus = JsonUtility.FromJson<LoginBonus> (json);
		}

		// A new card starts when there is none yet, or when all seven days were claimed before today.
		if (loginBonus == null || loginBonus.itemList.TrueForAll (c => c.dateOfAcquisition != string.Empty && DateTime.ParseExact (c.dateOfAcquisition, "yyyy/MM/dd HH:mm:ss", null).CompareTo (DateTime.Today) < 0)) {
			MakeLoginBonus ();
		}
	}

	void MakeLoginBonus()
	{
		// コイン、アイテム（ItemMasterの使用アイテム 0～3）
		loginBonus = new LoginBonus ();
		loginBonus.itemList.Add (new LoginBonusItem (LoginBonusItem.BONUS_TYPE.COIN, 0, 100));
		loginBonus.itemList.Add (new LoginBonusItem (LoginBonusItem.BONUS_TYPE.ITEM, 0, 1));
		loginBonus.itemList.Add (new LoginBonusItem (LoginBonusItem.BONUS_TYPE.COIN, 0, 200));
		loginBonus.itemList.Add (new LoginBonusItem (LoginBonusItem.BONUS_TYPE.ITEM, 1, 1));
		loginBonus.itemList.Add (new LoginBonusItem (LoginBonusItem.BONUS_TYPE.COIN, 0, 300));
		loginBonus.itemList.Add (new LoginBonusItem (LoginBonusItem.BONUS_TYPE.ITEM, 2, 1));
		loginBonus.itemList.Add (new LoginBonusItem (LoginBonusItem.BONUS_TYPE.ITEM, 3, 1));
		SaveLoginBonus ();
	}

	void SaveLoginBonus()
	{
		PlayerPrefs.SetString (Const.prefLoginBonus, JsonUtility.ToJson (loginBonus));
	}

	/// <summary>
	/// Stamps the day with today and puts its reward in the mailbox.
	/// </summary>
	public void BringToWarehouse(int day)
	{
		LoginBonusItem item = loginBonus.itemList [day];
		item.dateOfAcquisition = DateTime.Today.ToString ("yyyy/MM/dd HH:mm:ss");
		SaveLoginBonus ();

		WarehouseItem.ITEM_TYPE type = (item.type == (int)LoginBonusItem.BONUS_TYPE.COIN) ? WarehouseItem.ITEM_TYPE.COIN : WarehouseItem.ITEM_TYPE.ITEM;
		new WarehouseController ().BringToWarehouse (new WarehouseItem (item.itemId, type, item.count, WarehouseItem.SITUATION.LOGIN, DateTime.Today));
	}
}
