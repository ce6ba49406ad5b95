using UnityEngine;

public class CoinPlusController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}

    public void PlusCoin()
    {
        // Adds a fixed 1000 coins for each call.
        FindObjectOfType<CoinMaster>().AddCoin(1000);
    }
}
