/*
 * Loads the saved background sprite into a UI image, with a night variant chosen by the device
 * clock. On first run, Start gives the player the first background item and saves its id.
 * UpdateBackGround repeats only the sprite lookup, for use after the saved id changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackGround : MonoBehaviour {

	public Image backGroundImage;
	// Use this for initialization
	void Start () {
		ItemMaster im = FindObjectOfType <ItemMaster>();

		// Setting the key before the lookup below means a first-time player starts with an owned,
		// selected background.
		if (!PlayerPrefs.HasKey ("BackGround")) {
			Item i = im.GetItemList (Item.ITEM_TYPE.BACKGROUND) [0];
			im.inventory.IncreaseItem (i, 1);
			PlayerPrefs.SetInt ("BackGround", i.id);
		}




		Item item = im.GetItem (PlayerPrefs.GetInt ("BackGround"));
		// Hours 18 through 5 count as night, so effectValue 3 at 20:00 loads
		// "BackGround/Normal/03_night".
		if (System.DateTime.Now.Hour >= 18 || System.DateTime.Now.Hour < 6) {
			//夜間
			backGroundImage.sprite = Resources.Load<Sprite> ("BackGround/Normal/" + item.effectValue.ToString ("00") + "_night");
		} else {
			backGroundImage.sprite = Resources.Load<Sprite> ("BackGround/Normal/" + item.effectValue.ToString ("00"));
		}
	}

	public void UpdateBackGround(){
		ItemMaster im = FindObjectOfType <ItemMaster>();
		Item item = im.GetItem (PlayerPrefs.GetInt ("BackGround"));
		if (System.DateTime.Now.Hour >= 18 || System.DateTime.Now.Hour < 6) {
			//夜間
			backGroundImage.sprite = Resources.Load<Sprite> ("BackGround/Normal/" + item.effectValue.ToString ("00") + "_night");
		} else {
			backGroundImage.sprite = Resources.Load<Sprite> ("BackGround/Normal/" + item.effectValue.ToString ("00"));
		}
	}

	// Update is called once per frame
	void Update () {
	}

}
