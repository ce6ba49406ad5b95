/*
 * A serializable snapshot of a game in progress: the board pieces and the next piece, score and
 * play time, turn, level and night counters, appearance rates, item use and story state. SaveGroup
 * holds a list of these. Public fields on a Serializable class are included by Unity's serializer.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Save
{
    [SerializeField]
    public List<SaveNumber> numbers = new List<SaveNumber>();

    // 2回目以降のNEXT
    public SaveNumber nextNumber;

    public int colCount;
    public int playMode;
    public int score;
    public bool isHighScore;
    public bool isClear;
    public float playTime;

    public int turnCount;
    public int enemyLevel;
    public int levelUpTimer;
    public int levelUpTime;
    public bool levelUpFlag;

    public int maxPlayerLevel;
    public int maxEnemyLevel;
    public int nightTurnCount;
    public int nightCountTimer;
    public int nightModeCount;
    public int nightModeCountTimer;

    public int maxDeathNumber;

    public int fixedLevelCount;
    public int fixedLevel;
    public bool autoMoveNightMode;

    public int preTurn;
    public float playerAppearance;
    public float enemyAppearance;

    public int changeAppTurn;

    public int mode;

    public bool useItem;
    public bool useLevelUpItem;

    public int storyNo;

    public int[] killboard;

    [SerializeField]
    public List<ItemsUseCount> itemsUseCount = new List<ItemsUseCount>();
    public int reserveTurnCount;
}
