using UnityEngine;

public class ToInventryButton : MonoBehaviour {

	int warehouseItemId;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetButton(int warehouseItemId)
	{
		this.warehouseItemId = warehouseItemId;
	}

	public void OnClick()
	{
		// Hands the claim to the title screen before destroying this button's row.
		FindObjectOfType<TitleController> ().OnClickGet (warehouseItemId);
		// Destroys the whole row, which is the button's parent.
		Destroy (transform.parent.gameObject);
	}
}
