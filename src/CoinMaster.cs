/*
 * Holds the coin balance in PlayerPrefs as a single object that persists across scenes. The value
 * read is cached and read again only after AddCoin marks it changed. UseCoin checks the balance
 * through CheckUse before it subtracts.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinMaster : MonoBehaviour
{
    public InventoryController inventory;

	private static bool isInstance = false;
    private int coinCount;
    private List<Item> itemList = new List<Item>();

    /// <summary>
    /// Starts true so the first GetCoinCount loads the stored balance.
    /// </summary>
    private bool changeCoinCount = true;

	void Awake(){
		if (!isInstance) {
			DontDestroyOnLoad (gameObject);
			isInstance = true;
		} else {
			Destroy (gameObject);
			return;
		}
    }

    public int GetCoinCount()
    {
        if (changeCoinCount)
        {
            coinCount = PlayerPrefs.GetInt(Const.prefCoinCount, 0);
            changeCoinCount = false;
        }

        return coinCount;
    }

	public void AddCoin(int count){
        // Reads prefs directly instead of the cache, so it works before any GetCoinCount; a
        // negative count subtracts, which is how UseCoin spends.
        PlayerPrefs.SetInt(Const.prefCoinCount, PlayerPrefs.GetInt (Const.prefCoinCount, 0) + count);

        changeCoinCount = true;
	}

	public bool UseCoin(int count){
        if(CheckUse(count))
        {
            AddCoin(-count);
            return true;
        }

        return false;
    }

    public bool CheckUse(int count)
    {
        // With 50 coins, spending 50 leaves 0 and is allowed, while spending 51 gives -1 and is
        // refused.
        int betweenValue = GetCoinCount() - count;
        if (betweenValue < 0)
            return false;
        else
            return true;
    }

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

}
