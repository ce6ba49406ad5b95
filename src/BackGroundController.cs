/*
 * Loads the day and night background sprites for the saved background item and switches between
 * them with animator triggers. On first launch Awake grants the first BACKGROUND item once and
 * saves its id; each Awake after that loads sprites from that item's effect value.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackGroundController : MonoBehaviour {
	public Animator anim;
	private GameMaster gm;
    public Image dayImage;
    public Image nightImage;

    void Awake() {
        ItemMaster im = FindObjectOfType<ItemMaster>();
        if (!PlayerPrefs.HasKey("BackGround"))//初回起動時
        {
            // Index 0 of the background item list becomes the default that is granted and
            // selected.
            Item defolutBackGround = im.GetItemList(Item.ITEM_TYPE.BACKGROUND)[0];
            im.inventory.IncreaseItem(defolutBackGround, 1);
            PlayerPrefs.SetInt("BackGround", defolutBackGround.id);
        }
        Item i = im.GetItem(PlayerPrefs.GetInt("BackGround"));
        // effectValue is padded to two digits, so a value of 3 loads
        // "BackGround/Day/background_03" here and the matching Night sprite on the next line.
        dayImage.sprite = Resources.Load<Sprite>("BackGround/Day/background_" + i.effectValue.ToString("00"));
        nightImage.sprite = Resources.Load<Sprite>("BackGround/Night/background_" + i.effectValue.ToString("00"));
    }

    // Use this for initialization
    void Start () {
        gm = FindObjectOfType<GameMaster>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Disp(){
	}

	public void Night(){
		// Each trigger name must match a trigger parameter in the assigned Animator controller.
		anim.SetTrigger ("Night");
	}

	public void Day(){
		anim.SetTrigger ("Day");
	}

	public void Shake(){
	}


}
