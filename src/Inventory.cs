/*
 * Serializable containers for the stored inventory: each InventoryItem pairs an item id with a
 * held count. Inventory wraps the list because JsonUtility cannot serialize a bare list.
 */
using System.Collections.Generic;
using UnityEngine;

// アイテム１行分
// itemはmasterに保存されるアイテムマスタの値
[System.Serializable]
public class InventoryItem
{
    [SerializeField]
    public int id;
    [SerializeField]
    public int count;

    public InventoryItem(int i, int c)
    {
        id = i;
        count = c;
    }
}

// インベントリに入っている（持っている）アイテムリスト（リスト表示用）
[System.Serializable]
public class Inventory
{
    [SerializeField]
    public List<InventoryItem> items = new List<InventoryItem>();
}
