/*
 * Tracks item use during a game: how many times each item id was used, whether an item was used
 * this turn, and whether the level-up bonus is active. UseItem records each use and schedules its
 * effect. TurnEnd clears the per-turn flag and removes any level-up bonus from player numbers. The
 * use counts can be read out and replaced in full.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Serializable so Unity's serializer can include these counts in serialized data.
/// </summary>
[Serializable]
public class ItemsUseCount
{
    public int itemId;
    public int count;

    public ItemsUseCount(int id, int cnt)
    {
        itemId = id;
        count = cnt;
    }
}

public class GameItemMaster : MonoBehaviour {

	GameMaster gm;
    private bool useItem;
    private bool useLevelUp;
	private float destroyTime = 3f;
	List<ItemsUseCount> itemsUseCounts = new List<ItemsUseCount>();

    // Use this for initialization
    void Start () {
		gm = GetComponent<GameMaster>();
    }

    // Update is called once per frame
    void Update () {
	}

    public void UseItem(Item i){
		// The effect of this item runs 0.5 seconds later, after the count has already been updated.
		StartCoroutine(ItemEffectExecute(i));
        useItem = true;
		// One entry per item id: the first use adds a count of 1 and later uses increment it.
		ItemsUseCount result = itemsUseCounts.Find(c => c.itemId == i.id);
		if (result != null) {
			result.count++;
		}
		else {
			itemsUseCounts.Add(new ItemsUseCount(i.id, 1));
		}

    }

    public void TurnEnd() {
        useItem = false;
        if (useLevelUp)
        {
            ClearLevelUp();
            useLevelUp = false;
        }
    }

    private void ClearLevelUp()
    {
        List<NumberController> players = gm.GetNumbers(NumberController.PLAYER_SIDE.PLAYER);
        foreach (NumberController num in players)
        {
            num.SetPlusNumber(0);
        }
    }

    public bool GetUseItem() { return useItem; }
    public void SetUseItem(bool b) { useItem = b; }
	public List<ItemsUseCount> GetItemsUseCount(){ return itemsUseCounts; }
	public void SetItemsUseCount(List<ItemsUseCount> iuc){ itemsUseCounts = iuc; }

	/// <summary>
	/// TURN_BACK is blocked on turn 0 and after any item use this turn. For every item, a positive
	/// usableCount caps its uses: with usableCount 2 and two recorded uses, a third is refused.
	/// Zero or less means no cap.
	/// </summary>
	public bool CheckUsable(Item i){
		bool result = true;
		switch (i.itemEffect) {
		case Item.ITEM_EFFECT.TURN_BACK:
			// 最初のターンか、もうアイテムを使用したか確認
			if (gm.GetTurnCount () == 0 || useItem) {
				result = false;
			}
			break;
		}
		if (i.usableCount > 0 && GetItemUseCount(i.id) >= i.usableCount) {
			result = false;
		}
		return result;
	}

	private int GetItemUseCount(int itemId){
		ItemsUseCount result = itemsUseCounts.Find (c => c.itemId == itemId);
		if (result != null) {
			return result.count;
		}
		return 0;
	}

    public void SetLevelUpItemUse(bool use)
    {
        useLevelUp = use;
    }

    public bool GetLevelUpItemUse()
    {
        return useLevelUp;
    }

    /// <summary>
    /// Only the four listed effects act; any other effect just waits and saves.
    /// </summary>
    private IEnumerator ItemEffectExecute(Item item){
		yield return new WaitForSeconds (0.5f);
		switch(item.itemEffect){
		case Item.ITEM_EFFECT.TURN_BACK:
			TurnBack ();
			break;
        case Item.ITEM_EFFECT.LEVEL_UP:
            LevelUp(2);
            break;
        case Item.ITEM_EFFECT.DAY_TURN_EXTEND:
            DayTurnExtend(1);
            break;
        case Item.ITEM_EFFECT.RESURRECTION:
            Resurrection();
            break;
		}
        // TURN_BACK skips this save; its rewind runs in a further coroutine one second later.
        if (item.itemEffect != Item.ITEM_EFFECT.TURN_BACK)
        {
            gm.SaveData(false);
        }
	}

    private void Resurrection()
    {
        gm.CreateDeathMaxPlayerOnNextArea();
    }

    private void TurnBack(){
		StartCoroutine(TurnBackExecute());
	}

	private IEnumerator TurnBackExecute(){
		yield return new WaitForSeconds (1f);
        gm.TurnsBack(1);
        // Setting useItem after the rewind keeps another TURN_BACK blocked until TurnEnd clears
        // the flag.
        useItem = true;
    }


    private void LevelUp(int value)
    {
        List<NumberController> players = gm.GetNumbers(NumberController.PLAYER_SIDE.PLAYER);
        for (int i = 0; i < players.Count; i++)
        {
            // ItemEffectExecute passes 2, so each player number gets +2 until ClearLevelUp sets
            // them back to 0 at TurnEnd.
            players[i].SetPlusNumber(value);
        }
        useLevelUp = true;
    }

    private void DayTurnExtend(int value)
    {
        // The day is extended by lowering the night count by value.
        gm.MinusNightCount(value);
    }

}
