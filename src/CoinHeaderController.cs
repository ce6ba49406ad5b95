using UnityEngine;
using UnityEngine.UI;

public class CoinHeaderController : MonoBehaviour {

	public Text coinCountText;
	private int nowCoinCount;
	private CoinMaster cm;

	// Use this for initialization
	void Start () {
		cm = FindObjectOfType<CoinMaster>();
		coinCountText.text = nowCoinCount.ToString ();
	}
	
	// Update is called once per frame
	void Update () {
		// Writes the text only when the count changes. nowCoinCount starts at 0, so the label
		// shows 0 until the first Update.
		if (nowCoinCount != cm.GetCoinCount()) {
			nowCoinCount = cm.GetCoinCount ();
			coinCountText.text = nowCoinCount.ToString ();
		}
	}
}
