/*
 * Holds the item catalog and the player's inventory across scenes. The first instance to wake
 * marks itself as the only copy and survives scene loads. It then builds the fixed list of use
 * items and backgrounds and creates an InventoryController over that list. Any later copy destroys
 * itself before building anything. Execution order -1 runs this Awake before default-order
 * scripts, so their Start can read the inventory.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

[DefaultExecutionOrder(-1)]
public class ItemMaster : MonoBehaviour
{
    /// <summary>
    /// Static, so the flag lives across scene loads and stops later copies; the shown code only
    /// ever sets it to true.
    /// </summary>
    static bool isInstance = false;
    public InventoryController inventory;

    List<Item> itemList = new List<Item>();

    private void Awake()
    {
        // シーン間を渡って存在する情報であり、２個生成されてはならない
        if (!isInstance)
        {
            DontDestroyOnLoad(this.gameObject);
            isInstance = true;
        }
        else
        {
            Destroy(this.gameObject);
            // Returning here keeps the copy being destroyed from building its own list and
            // inventory.
            return;
        }

        MakeItems();

        inventory = new InventoryController(itemList);
    }

    void MakeItems()
    {
        // アイテム            
        itemList.Add(new Item(1, Item.ITEM_TYPE.USE_ITEM, Item.ITEM_EFFECT.TURN_BACK, "時の札", "Time marker", "１ターン戻る。\n※連続使用不可(他のアイテム含む)", "Go back one turn.\n* Not available continuously (including other items).", 1, 50, false, 0));
        // Entries need not be in id order, because every lookup searches by id.
        itemList.Add(new Item(0, Item.ITEM_TYPE.USE_ITEM, Item.ITEM_EFFECT.DAY_TURN_EXTEND, "太陽の札", "Sun marker", "昼の時間を１ターン長くする\n※１ゲーム５回利用可能", "Lengthen daytime by one turn.\n* 5 times per game.", 1, 100, true, 5));
        itemList.Add(new Item(2, Item.ITEM_TYPE.USE_ITEM, Item.ITEM_EFFECT.LEVEL_UP, "剣の札", "Sword marker", "１ターンの間、味方全員を２レベルアップする\n※１ゲーム１回利用可能", "Up all 2 ally level for 1 turn.\n* 1 time per game.", 2, 250, true, 1));
        itemList.Add(new Item(3, Item.ITEM_TYPE.USE_ITEM, Item.ITEM_EFFECT.RESURRECTION, "復活の札", "Crystal marker", "倒された味方のうち、最大レベルの味方を一人復活させます\n※１ゲーム１回利用可能", "Among the defeated ally, Will revive one ally of the maximum level.\n* 1 time per game.", 2, 1500, true, 1));

        // 背景 0をデフォルト背景とする
        itemList.Add(new Item(1000, Item.ITEM_TYPE.BACKGROUND, Item.ITEM_EFFECT.NONE, "花曇", "HANAGUMORI", string.Empty, string.Empty, 0, 0));
        // Background ids start at 1000, and their effect value selects the thumbnail number: 1 to
        // 3 here after the default at 0.
        itemList.Add(new Item(1001, Item.ITEM_TYPE.BACKGROUND, Item.ITEM_EFFECT.NONE, "朝霧", "ASAGIRI", string.Empty, string.Empty, 1, 2000));
        itemList.Add(new Item(1002, Item.ITEM_TYPE.BACKGROUND, Item.ITEM_EFFECT.NONE, "秋晴れ", "AKIBARE", string.Empty, string.Empty, 2, 2000));
        itemList.Add(new Item(1003, Item.ITEM_TYPE.BACKGROUND, Item.ITEM_EFFECT.NONE, "木枯らし", "KOGARASHI", string.Empty, string.Empty, 3, 2000));
    }

    public List<Item> GetItemList(Item.ITEM_TYPE type)
    {
        return itemList.FindAll(c => c.itemType == type);
    }

    public Item GetItem(int itemId)
    {
        // Returns null when no entry has the id; GetItemSprite and GetItemName also return null in
        // that case.
        return itemList.Find(c => c.id == itemId);
    }


    public Sprite GetItemSprite(int itemId)
    {
        for(int i = 0; i < itemList.Count; i++)
        {
            if(itemList[i].id == itemId)
            {
                return itemList[i].sprite;
            }
        }
        return null;
    }

    public string GetItemName(int itemId)
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].id == itemId)
            {
                return itemList[i].itemName;
            }
        }
        return null;
    }
}
