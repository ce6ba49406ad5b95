/*
 * Describes one catalog entry: its type, effect, localized name and description, effect value,
 * price, sprite and per-game use rules. The constructor takes the Japanese text when the system
 * language is Japanese and the English text otherwise. It then loads the sprite from Resources:
 * use items by id, and backgrounds by a two-digit thumbnail number taken from the effect value.
 */
using UnityEngine;

public class Item
{
    public enum ITEM_TYPE
    {
        // アイテム（ゲーム内で使用できるアイテム）
        USE_ITEM,
        // 背景
        BACKGROUND,
    }

    public enum ITEM_EFFECT
    {
        TURN_BACK,
        RESURRECTION,
        DAY_TURN_EXTEND,
        DEFFENCE,
        LEVEL_UP,
        SKILL_TURN_UP,
        NONE = 9999,
    }

    public int id;
    public ITEM_TYPE itemType;
    public ITEM_EFFECT itemEffect;
    public string itemName;
    public string effectContents;   // 効果詳細
    public int effectValue;         // 効果値
    public int price;               // 値段
    public Sprite sprite;           // スプライト

    /// <summary>
    /// アイテムを連続して使えるか（使用回数制限とは別）
    /// </summary>
    public bool continuousUse;
    /// <summary>
    /// アイテム使用回数（1ゲームあたりの制限回数）
    /// （連続使用の有無は別の変数で制御）
    /// </summary>
    public int usableCount;

    public Item(
        int i,
        ITEM_TYPE type,
        ITEM_EFFECT effect,
        string name_jp,
        string name_en,
        string contents_jp,
        string contents_en,
        int value,
        int p,
        bool continuousUse = true,
        int uCnt = 0
        )
    {
        id = i;
        itemType = type;
        itemEffect = effect;

        // 日英
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            itemName = name_jp;
            effectContents = contents_jp;
        }
        else
        {
            itemName = name_en;
            effectContents = contents_en;
        }
        effectValue = value;
        price = p;
        if (type == ITEM_TYPE.USE_ITEM)
        {
            sprite = Resources.Load<Sprite>("Item/Item" + id);
        }
        else
        {
            // Example: value 3 formats as "03" and loads BackGround/Thumbnail/thumbnail_03.
            sprite = Resources.Load<Sprite>("BackGround/Thumbnail/thumbnail_" + value.ToString("00"));
        }

        this.continuousUse = continuousUse;
        this.usableCount = uCnt;
    }
}
