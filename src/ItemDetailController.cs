/*
 * Fills an item detail panel with an item's name, description, sprite and held count, read from
 * the ItemMaster inventory. Start sets the localized label shown beside the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemDetailController : MonoBehaviour
{
    public Text nameText;
    public Text contents;
    public Text inventoryCount;
    public Text inventoryCountTitle;
    public Image image;

    protected Item item;
    protected InventoryController inventory;

    // Use this for initialization
    void Start()
    {
        inventory = FindObjectOfType<ItemMaster>().inventory;

        // 日英
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            inventoryCountTitle.text = "所持数:";
        }
        else
        {
            inventoryCountTitle.text = "Possesion:";
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public virtual void SetItemDetail(Item i)
    {
        // SetItemDetail can run before Start, so the inventory is looked up here as well while it
        // is still unset.
        if (inventory == null)
        {
            inventory = FindObjectOfType<ItemMaster>().inventory;
        }

        item = i;

        nameText.text = item.itemName;
        contents.text = item.effectContents;
        inventoryCount.text = inventory.GetItemCount(item).ToString();
        image.sprite = item.sprite;
    }

    public void Close()
    {
        // Hides the parent object that contains this panel.
        transform.parent.gameObject.SetActive(false);

    }
}
