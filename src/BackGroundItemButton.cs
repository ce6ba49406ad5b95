/*
 * One shop entry for a background item. SetItem fills in its name, image and price, shows a use
 * label instead of the price when the item is owned, and highlights the entry when its id matches
 * the saved background. A tap is passed to the shop master, which either selects the background or
 * starts a purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BackGroundItemButton : MonoBehaviour {

	public Image img;
	public Text price;
	public Text nameText;
	public GameObject SelectedBg;

	public GameObject priceArea;
	public GameObject useText;

	public GameObject selectedPanel;

	private bool having = false;

	private Item item;


	private BackGroundShopMaster sm;


	int count;

	ItemDetailController idc;
	// Use this for initialization
	void Start () {
		sm = FindObjectOfType<BackGroundShopMaster>();
	}

	// Update is called once per frame
	void Update () {



	}

	public void SetItemDetailController(ItemDetailController i){
		idc = i;
	}
	public void SetItem(Item i, int possessedCount)
	{
		item = i;
		img.sprite = item.sprite;
		nameText.text = item.itemName;
		price.text = item.price.ToString ();
		if (possessedCount > 0) {
			having = true;
			useText.SetActive (true);
			priceArea.SetActive (false);
		} else {
			having = false;
			useText.SetActive (false);
			priceArea.SetActive (true);
		}

		if (PlayerPrefs.GetInt ("BackGround", 0) == i.id) {
			Selected ();
		} else {
			NotSelected ();
		}
	}


	public void NotSelected(){
		SelectedBg.SetActive (false);
		selectedPanel.SetActive (false);
	}

	public void Selected(){
		SelectedBg.SetActive (true);
		selectedPanel.SetActive (true);
	}


	/// <summary>
	/// SelectedItem clears every button's highlight before it returns, so an owned entry highlights
	/// itself again afterwards. An unowned entry stays unhighlighted while the purchase panel is
	/// open.
	/// </summary>
	public void SelectBackGround()
	{

		sm.SelectedItem (this,having);
		if (having) {
			Selected();
		}
	}


	public Item GetItem(){
		return item;
	}

}
