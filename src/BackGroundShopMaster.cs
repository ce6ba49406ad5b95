/*
 * Runs the background shop screen. It builds one button per background item, using inventory
 * counts, and mirrors the coin balance. A tap either switches the saved background or opens a
 * purchase dialog. A purchase spends coins, adds the item, makes it the current background and,
 * after a one-second message, rebuilds the list so ownership and highlights are up to date. The
 * PlayerPrefs key "BackGround" is shared with the background and button scripts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackGroundShopMaster : MonoBehaviour {

	public GameObject useItemContents;

	public GameObject itemButton;

	private ItemMaster im;
	private CoinMaster cm;

	private int coinCount;

	public Text coinCountText;

	Dictionary<Item,int> selectedItems = new Dictionary<Item,int>();

	List<BackGroundItemButton> itemList = new List<BackGroundItemButton>();


	protected InventoryController inventory;



	public GameObject purchasePanel;
	public Text purchaseMessage;
	public Text purchasePrice;

	private Item purchaseItem;

	public GameObject completeMessagePanel;
	public Text completeMessage;
	// Use this for initialization
	void Start () {
		im = FindObjectOfType < ItemMaster>();
		cm = FindObjectOfType<CoinMaster>();

		coinCount = cm.GetCoinCount();
		coinCountText.text = coinCount.ToString();

		inventory = im.inventory;

		completeMessagePanel.SetActive (false);
		purchasePanel.SetActive (false);
		if (Application.systemLanguage == SystemLanguage.Japanese) {
			purchaseMessage.text = "購入しますか？";
		} else {
			purchaseMessage.text = "Purchase this?";
		}




		Initialize ();
	}


	/// <summary>
	/// Old buttons are destroyed before new ones are created, so repeated calls do not leave
	/// duplicate entries.
	/// </summary>
	void MakeList(){

		//アイテムボタン削除
		foreach(BackGroundItemButton i in itemList){
			Destroy(i.gameObject);
		}

		itemList.Clear();

		//アイテムボタンの作成
		foreach (Item i in im.GetItemList(Item.ITEM_TYPE.BACKGROUND)) {
			GameObject button = Instantiate (itemButton);
			button.transform.SetParent (useItemContents.transform,false);

			//アイテムボタンにアイテムをセットする
			button.GetComponent<BackGroundItemButton>().SetItem(i,inventory.GetItemCount(i));


			itemList.Add(button.GetComponent<BackGroundItemButton>());
		}

	}

	// Update is called once per frame
	void Update () {
		// The balance is read from CoinMaster every frame, and the text is rewritten only when the
		// value differs from the cached count.
		if (coinCount != cm.GetCoinCount ()) {
			coinCount = cm.GetCoinCount ();
			coinCountText.text = coinCount.ToString ();
		}

	}

	public void SelectedItem(BackGroundItemButton ib,bool having){

		if (having) {
			foreach(BackGroundItemButton b in itemList){
				b.NotSelected ();
			}
			PlayerPrefs.SetInt("BackGround",ib.GetItem().id);
			FindObjectOfType<BackGround>().UpdateBackGround();
		} else {
			purchasePanel.SetActive (true);
			purchasePrice.text = ib.GetItem().price.ToString();
			purchaseItem = ib.GetItem ();
		}


	}

	public void ClosePurchasePanel(){
		purchasePanel.SetActive (false);
	}

	/// <summary>
	/// Ownership is checked again, so a second tap cannot buy the same item twice. When UseCoin
	/// fails, only the message is shown and nothing is added.
	/// </summary>
	public void PurchaseItem(){

		if (inventory.GetItemCount (purchaseItem) > 0) {
			//既に所持しているので処理を中断
			return;
		}

		int price = purchaseItem.price;
		if (cm.UseCoin (price)) {
			inventory.IncreaseItem (purchaseItem, 1);
			if (Application.systemLanguage == SystemLanguage.Japanese) {
				completeMessage.text = "購入が完了しました。";
			} else {
				completeMessage.text = "Purchase is completed.";
			}
			completeMessagePanel.SetActive(true);
			PlayerPrefs.SetInt("BackGround",purchaseItem.id);
			StartCoroutine (MessageHide());
			FindObjectOfType<BackGround>().UpdateBackGround();
		} else {
			if (Application.systemLanguage == SystemLanguage.Japanese) {
				completeMessage.text = "小判が足りません。";
			} else {
				completeMessage.text = "Coin is not enough.";
			}
			completeMessagePanel.SetActive(true);
			StartCoroutine (MessageHide());
		}
	}

	/// <summary>
	/// Initialize runs here to rebuild the list with the new owned and selected states and to clear
	/// purchaseItem before the panels close.
	/// </summary>
	IEnumerator MessageHide () {
		yield return new WaitForSeconds(1);
		Initialize ();
		completeMessagePanel.SetActive (false);
		ClosePurchasePanel ();
	}

	void Initialize(){
		purchaseItem = null;
		purchasePrice.text = "0";
		MakeList ();
	}
}
