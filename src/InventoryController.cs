/*
 * Keeps the player's item counts in a list loaded from the "Inventory" PlayerPrefs string as JSON,
 * and rewrites that string after every change. Adding to an id that already has a row increases
 * its count; a new id appends a row. Decreasing succeeds only when the count would stay at zero or
 * above. The list and count methods map ids back to Item objects through the list passed to the
 * second constructor, so they need that constructor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class InventoryController
{
    // アイテムリスト（リスト表示用）
    // itemsからItemを呼び出せる仕様
    List<InventoryItem> items;
    List<Item> itemList;

    public InventoryController()
    {
        items = LoadInventory().items;
    }

    public InventoryController(List<Item> il)
    {
        itemList = il;
        items = LoadInventory().items;
    }

    void SaveInventory()
    {
        Inventory tmp = new Inventory {
            items = this.items
        };

        string json = JsonUtility.ToJson(tmp);
        PlayerPrefs.SetString("Inventory", json);
    }

    Inventory LoadInventory()
    {
        Inventory inv;

        // With no stored string, an empty inventory is created.
        string datastr = PlayerPrefs.GetString("Inventory", string.Empty);

        if (datastr != string.Empty)
        {
            inv = JsonUtility.FromJson<Inventory>(datastr);
        }
        else
        {
            inv = new Inventory();
        }
        return inv;
    }

    // アイテム増加
    // 引数アイテム、数
    public void IncreaseItem(Item item, int count)
    {
        if (items.Exists(c => c.id == item.id))
        {
            // Find returns the stored object, so adding to its count changes the list entry in
            // place.
            items.Find(c => c.id == item.id).count += count;
        }
        else
        {
            items.Add(new InventoryItem(item.id, count));
        }
        SaveInventory();
    }

    // アイテム減少
    // 引数アイテム、数
    public bool DecreaseItem(Item item, int count)
    {
        // Example: holding 2 and decreasing by 3 gives -1, which fails without saving. Decreasing
        // by 2 leaves 0, and that row stays in the list.
        if (items.Exists(c => c.id == item.id) && items.Find(c => c.id == item.id).count - count >= 0)
        {
            items.Find(c => c.id == item.id).count -= count;
            SaveInventory();

            return true;
        }

        return false;
    }

    // DB上に存在していたアイテムをインベントリに追加する
    public void TakeFromWarehouse(int itemId, int count)
    {
        if (items.Exists(c => c.id == itemId))
        {
            items.Find(c => c.id == itemId).count += count;
        }
        else
        {
            items.Add(new InventoryItem(itemId, count));
        }

        SaveInventory();
    }

    public bool CheckUseItem(Item item, int count)
    {
        if (items.Exists(c => c.id == item.id) && items.Find(c => c.id == item.id).count - count >= 0)
        {
            return true;
        }
        return false;
    }

    // 全てのアイテムリスト取得
    public Dictionary<Item, int> GetList()
    {
        Dictionary<Item, int> dic = new Dictionary<Item, int>();

        foreach (InventoryItem ii in items)
        {
            // Keys are the Item objects from itemList. Item does not override equality, so later
            // lookups match by reference.
            dic.Add(itemList.Find(c => c.id == ii.id), ii.count);
        }

        return dic;
    }

    // 一部のアイテムリスト取得
    public Dictionary<Item, int> GetList(Item.ITEM_TYPE type)
    {
        Dictionary<Item, int> dic = new Dictionary<Item, int>();

        foreach (InventoryItem ii in items)
        {
            Item item = itemList.Find(c => c.id == ii.id);
            // Rows left at zero after decreases remain in the saved list, and this check hides
            // them here.
            if (item.itemType == type && ii.count > 0) // 各アイテムの数量が0だったら飛ばす
            {
                dic.Add(item, ii.count);
            }
        }
        return dic;
    }

    // アイテムの数
    // 引数のアイテムがインベントリ無ければ0を返す
    public int GetItemCount(Item i)
    {
        Dictionary<Item, int> dic = this.GetList();

        // ContainsKey matches by reference, so the caller must pass the same Item instance that
        // ItemMaster built; an equal copy returns 0.
        if (dic.ContainsKey(i))
        {
            return dic[i];
        }

        return 0;
    }
}
