/*
 * Runs the title screen: once the tutorial flag exists, it compares the saved last-login day with
 * today, draws the seven-day login bonus strip, claims at most one day's bonus and stores today as
 * the last login. The claim only prepares the result text and sets a flag, which Update turns into
 * a delayed panel. A WarehouseController holds the mailbox. makeMailArea builds one row per item,
 * and each row's ToInventryButton passes the item id to OnClickGet. Deliveries go to
 * itemMaster.inventory for items and to CoinMaster for coins.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Globalization;
using System.Collections.Generic;

public class TitleController : MonoBehaviour {

	private ItemMaster itemMaster;

	public GameObject loginBonusPanel1;
	public GameObject[] days;
	public GameObject loginBonusPanel2;

	public Button shop;
	public GameObject mail;

	public Image itemImage;
	public Text bonusCoin;
	public Sprite coinImage;

	Color lockColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);

	public GameObject itemPanel;
	public GameObject mailArea;

	public GameObject message;
	public GameObject mailPanel;
	public GameObject mailIcon;

	public GameObject allGet;

	BgmController bgm;

	int coin = 0;

	LoginBonusController lbc;
	DateTime today;

	/// <summary>
	/// Set by GetLoginBonus during Start and consumed once by Update to open the result panel.
	/// </summary>
	private bool LoginBonusFlag;

	private WarehouseController warehouseController;
	private Inventory inventory = new Inventory();

	private CoinMaster coinMaster;

	public Text gotMessage;

	void Start () {
		itemMaster = FindObjectOfType<ItemMaster> ();
		coinMaster = FindObjectOfType<CoinMaster> ();
		coin = PlayerPrefs.GetInt("Coin", 0);

		warehouseController = new WarehouseController();

		if (Application.systemLanguage == SystemLanguage.Japanese) {
			gotMessage.text = "受け取りました";
		} else {
			gotMessage.text = "You got it.";
		}

		// TutorialMaster writes the Tutorial key after its last section, so login bonuses only
		// begin once the tutorial is finished.
		if (PlayerPrefs.HasKey ("Tutorial")) {
			// A missing LastLogin falls back to a fixed past default, so the first launch after
			// the tutorial counts as a new day.
			DateTime last_login = DateTime.ParseExact(PlayerPrefs.GetString("LastLogin" , "2018/01/01 00:00:00"), "yyyy/MM/dd HH:mm:ss" , CultureInfo.InvariantCulture);
			lbc = new LoginBonusController ();

			// LastLogin is saved as this midnight value, so the check below works per calendar
			// day. A stored value of yesterday 00:00 is less than today and claims, while today
			// 00:00 compares equal and skips.
			today = DateTime.Today;

			makeLoginBonusPanel ();

			if (last_login.CompareTo (today) < 0) {
				GetLoginBonus ();
			} else {
				loginBonusPanel1.SetActive (false);
				loginBonusPanel2.SetActive (false);
			}

			PlayerPrefs.SetString ("LastLogin" , today.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture));
		}

		bgm = FindObjectOfType<BgmController> ();
		if (bgm.GetComponent<AudioSource> ().clip != bgm.clips [0]) {
			bgm.playBGM (0);
		}

	}

	private void Update()
	{
		// Clearing the flag stops the coroutine from being started again on the next frame.
		if (LoginBonusFlag) {
			StartCoroutine(OpenLoginItemGetPanel ());
			LoginBonusFlag = false;
		}

		// The icon follows the item count every frame, so it hides as soon as deliveries empty the
		// list.
		if (warehouseController != null) {
			if (warehouseController.items.Count > 0) {
				mailIcon.SetActive (true);
			} else {
				mailIcon.SetActive (false);
			}
		}
	}

	void makeLoginBonusPanel()
	{
		for (int i = 0; i < 7; i++) {
			GameObject itemImage = days[i].transform.Find("ItemBack").transform.Find("ItemImage").gameObject;

			if (lbc.loginBonus.itemList [i].type == (int)LoginBonusItem.BONUS_TYPE.COIN) {
				RectTransform rt = itemImage.GetComponent<RectTransform>();
				// Coin icons are made square from the current height, so a size of 80 by 120
				// becomes 120 by 120.
				rt.sizeDelta = new Vector2(rt.sizeDelta.y, rt.sizeDelta.y);
				itemImage.GetComponent<Image>().sprite = coinImage;
			} else {
				itemImage.GetComponent<Image>().sprite = itemMaster.GetItemSprite(lbc.loginBonus.itemList[i].itemId);
			}

			itemImage.transform.Find ("Symbol").transform.Find ("Count").GetComponent<Text> ().text = lbc.loginBonus.itemList [i].count.ToString();

			// Stamp rules by acquisition date: an empty date means unclaimed with no stamp, an
			// earlier date shows the stamp, today shows the stamp and the frame, and a later date
			// shows no stamp.
			if (lbc.loginBonus.itemList[i].dateOfAcquisition == string.Empty) {
				days[i].transform.Find("ItemBack").transform.Find("GetImage").gameObject.SetActive(false);
				continue;
			}

			if (DateTime.ParseExact(lbc.loginBonus.itemList[i].dateOfAcquisition , "yyyy/MM/dd HH:mm:ss" , null).CompareTo (today) < 0) {
				days[i].transform.Find("ItemBack").transform.Find("GetImage").gameObject.SetActive(true);
				continue;
			}

			if (DateTime.ParseExact(lbc.loginBonus.itemList[i].dateOfAcquisition , "yyyy/MM/dd HH:mm:ss" , null).CompareTo (today) == 0) {
				days[i].transform.Find("ItemBack").transform.Find("GetImage").gameObject.SetActive(true);
				days [i].transform.Find ("Frame").gameObject.SetActive (true);
				continue;
			}

			days[i].transform.Find("ItemBack").transform.Find("GetImage").gameObject.SetActive(false);
		}
	}

	void GetLoginBonus()
	{
		// Panel 1 still opens when all seven days hold earlier dates and nothing is claimed.
		loginBonusPanel1.SetActive (true);

		// The scan stops at the first match, so one call claims at most one day. A day already
		// claimed today only gets its frame. With days 0 to 2 claimed earlier and day 3 empty, day
		// 3 is claimed and its text reads day 4.
		for (int i = 0; i < 7; i++) {
			if (lbc.loginBonus.itemList [i].dateOfAcquisition != string.Empty && DateTime.ParseExact(lbc.loginBonus.itemList [i].dateOfAcquisition , "yyyy/MM/dd HH:mm:ss" , null).CompareTo (today) == 0) {
				days [i].transform.Find ("Frame").gameObject.SetActive (true);
				break;
			}
			if (lbc.loginBonus.itemList [i].dateOfAcquisition == string.Empty) {
				days [i].transform.Find ("Frame").gameObject.SetActive (true);

				lbc.BringToWarehouse (i);

				loginBonusPanel2.transform.Find ("BonusText").GetComponent<Text> ().text = makeBonusText (i, (LoginBonusItem.BONUS_TYPE)lbc.loginBonus.itemList [i].type, lbc.loginBonus.itemList [i].itemId);
				LoginBonusFlag = true;

				days[i].transform.Find("ItemBack").transform.Find("GetImage").gameObject.SetActive(true);

				break;
			}
		}

		// Recreating the controller re-reads the Warehouse key, so items matches what is stored
		// after the claim above.
		warehouseController = new WarehouseController ();
	}

	private DateTime GetFirstDateOfThisWeek()
	{
		DateTime dt = DateTime.Now.Date;
		var dayOfWeek = (int)dt.DayOfWeek;
		var firstDay = 1 - dayOfWeek;
		if (firstDay > 0)
		{
			firstDay -= 7;
		}
		return dt.AddDays(firstDay);
	}

	/// <summary>
	/// day is the 0-based list index and is shown as day + 1. The count comes from that list entry,
	/// while itemId only chooses the name.
	/// </summary>
	private string makeBonusText(int day, LoginBonusItem.BONUS_TYPE type , int itemId)
	{
		string txt = string.Empty;
		if (Application.systemLanguage == SystemLanguage.Japanese) {
			if (type == LoginBonusItem.BONUS_TYPE.COIN) {
				txt = (day + 1) + "日目ログインボーナスとして\nコイン × " + lbc.loginBonus.itemList [day].count + "\nをGETしました。";
			} else {
				txt = (day + 1) + "日目ログインボーナスとして\n" + itemMaster.GetItemName (itemId) + " × " + lbc.loginBonus.itemList [day].count + "\nをGETしました。";
			}
		} else {
			if (type == LoginBonusItem.BONUS_TYPE.COIN) {
				txt = "Login Bonus\nCoin x " + lbc.loginBonus.itemList [day].count + "\n was gotten.";
			} else {
				txt = "Login Bonus\n" + itemMaster.GetItemName (itemId) + " x " + lbc.loginBonus.itemList [day].count + "\n was gotten.";
			}
		}
		return txt;
	}

	IEnumerator OpenLoginItemGetPanel()
	{
		yield return new WaitForSeconds (0.5f);
		loginBonusPanel2.SetActive (true);

	}

	public void CloseLoginBonusPanels()
	{
		loginBonusPanel2.SetActive (false);
	}

	public void makeMailArea()
	{
		if (warehouseController == null) {
			warehouseController = new WarehouseController ();
		}

		if (warehouseController.items.Count > 0) {
			allGet.SetActive (true);
		}

		// Old rows are destroyed first so that reopening the panel does not duplicate entries.
		foreach (Transform n in mailArea.transform) {
			GameObject.Destroy (n.gameObject);
		}
		for (int i = 0; i < warehouseController.items.Count; i++) {
			var mail = Instantiate (itemPanel);

			if (warehouseController.items[i].type == (int)WarehouseItem.ITEM_TYPE.COIN) {
				mail.transform.Find ("ItemBG").transform.Find ("ItemImage").GetComponent<Image> ().sprite = coinImage;
				if (Application.systemLanguage == SystemLanguage.Japanese) {
					mail.transform.Find ("ItemNameText").GetComponent<Text> ().text = "コイン × " + warehouseController.items[i].count.ToString ();
				} else {
					mail.transform.Find ("ItemNameText").GetComponent<Text> ().text = "Coin x " + warehouseController.items[i].count.ToString ();
				}
			} else {
				mail.transform.Find ("ItemBG").transform.Find ("ItemImage").GetComponent<Image> ().sprite = itemMaster.GetItemSprite (warehouseController.items [i].itemId);

				if (Application.systemLanguage == SystemLanguage.Japanese) {
					mail.transform.Find ("ItemNameText").GetComponent<Text> ().text = itemMaster.GetItemName (warehouseController.items [i].itemId) + " × " + warehouseController.items[i].count.ToString ();
				} else {
					mail.transform.Find ("ItemNameText").GetComponent<Text> ().text = itemMaster.GetItemName (warehouseController.items [i].itemId) + " x " + warehouseController.items[i].count.ToString ();
				}
			}

			mail.transform.Find ("ItemBG").transform.Find ("Symbol").transform.Find ("ItemCountText").GetComponent<Text> ().text = warehouseController.items [i].count.ToString ();
			mail.transform.Find ("ItemConditionText").GetComponent<Text> ().text = warehouseController.items [i].GetMessage ();

			// The remaining time is getDate plus limitDays, minus today's midnight. TotalDays is a
			// double, so an item received at 12:00 today with 30 limit days shows 30.5.
			var td = warehouseController.GetLimitDate(warehouseController.items[i].getDate) - DateTime.Today;

			if (Application.systemLanguage == SystemLanguage.Japanese) {
				mail.transform.Find ("LimitTimeText").GetComponent<Text> ().text = "残り" + td.TotalDays  + "日";
			} else {
				mail.transform.Find ("LimitTimeText").GetComponent<Text> ().text = td.TotalDays  + " days remaining";
			}

			// The button keeps the warehouse id rather than the list index, so it still finds its
			// item after other rows are removed.
			mail.transform.Find ("Button").GetComponent<ToInventryButton> ().SetButton (warehouseController.items [i].id);
			mail.transform.SetParent (mailArea.transform, false);
		}

		mailPanel.SetActive (true);
	}

	public void OnClickGet(int warehouseItemId)
	{
		// The clicked row is destroyed by its ToInventryButton after this returns, so only the
		// all-get button is handled here.
		warehouseController.BringToInventry (warehouseItemId, itemMaster.inventory , coinMaster);
		StartCoroutine (ShowMessage ());

		if (warehouseController.items.Count == 0) {
			allGet.SetActive (false);
		}
	}

	public void OnClickAllGet()
	{
		// No button removes rows on this path, so they are destroyed here.
		warehouseController.BringToInventryAll (itemMaster.inventory, coinMaster);
		foreach (Transform n in mailArea.transform) {
			GameObject.Destroy (n.gameObject);
		}
		StartCoroutine (ShowMessage ());
		allGet.SetActive (false);

	}

	IEnumerator ShowMessage()
	{
		message.SetActive (true);
		yield return new WaitForSeconds (1f);
		message.SetActive (false);
	}
}
