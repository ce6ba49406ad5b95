/*
 * Builds the in-game item list and handles using an item. MakeList finds ItemMaster and
 * GameItemMaster and clears old rows. It then creates a row for each held use item, disabling rows
 * that GameItemMaster rejects, or shows the empty text. Picking a row opens a confirm panel.
 * UseItem removes one from the inventory and applies the effect only if that succeeded, then
 * closes the panel, its parent and the inventory button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UseItemContorller : MonoBehaviour
{
    public GameObject useItemContents;
    public GameObject itemButton;
    public GameObject noItemText;

    public GameObject usePanel;
    public Text useMessage;

    Item selectedItem;

    protected ItemMaster im;
    protected InventoryController inventory;
    GameItemMaster gim;
    public GameObject useItemButton;
    protected List<GameObject> itemList = new List<GameObject>();

    // Use this for initialization
    void Start()
    {

    }

    public virtual void MakeList()
    {
        // OpenUseMessage and UseItem read gim and inventory, so MakeList has to run before either
        // of them.
        im = FindObjectOfType<ItemMaster>();
        gim = FindObjectOfType<GameItemMaster>();
        inventory = FindObjectOfType<ItemMaster>().inventory;

        usePanel.SetActive(false);

        foreach (GameObject i in itemList)
        {
            Destroy(i);
        }
        itemList.Clear();

        Dictionary<Item, int> d = inventory.GetList(Item.ITEM_TYPE.USE_ITEM);

        // アイテムがゼロだったら表示
        if (d.Count == 0)
        {
            noItemText.SetActive(true);
            return;
        }
        noItemText.SetActive(false);

        foreach (KeyValuePair<Item, int> pair in d)
        {
            if (pair.Value == 0) continue; // かぶせて表示させるときに数が0だと表示したくない

            GameObject g = Instantiate(itemButton);

            g.transform.SetParent(useItemContents.transform, false);
            g.GetComponent<UseItemButton>().SetItem(pair.Key, inventory.GetItemCount(pair.Key));
            g.GetComponent<UseItemButton>().SetUseItemController(this);

            // 使用できないアイテムはボタンを押せなくする
            if (!gim.CheckUsable(pair.Key))
            {
                g.transform.GetComponentInChildren<Button>().interactable = false;
            }

            itemList.Add(g);
        }
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void OpenUseMessage(Item i)
    {
        selectedItem = i;

        usePanel.SetActive(true);

        // The use button is hidden for items that GameItemMaster rejects, matching the disabled
        // row in the list.
        if (!gim.CheckUsable(i))
        {
            useItemButton.SetActive(false);
        }
        else
        {
            useItemButton.SetActive(true);
        }
    }

    public void CloseUseMessage()
    {
        usePanel.SetActive(false);
    }

    public void UseItem()
    {
        // アイテムを１つ減らして使用する
        if (inventory.DecreaseItem(selectedItem, 1))
        {
            gim.UseItem(selectedItem);
        }

        usePanel.SetActive(false);
        transform.parent.gameObject.SetActive(false);
        FindObjectOfType<GameInventoryButton>().Close();
    }
}
