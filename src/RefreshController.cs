/*
 * Shows a reset confirmation with either a localized default text or a one-time message from
 * SetTempMessage. On confirm it runs refreshEvent after 0.3 seconds. Confirming and closing both
 * restore the default message, so the next showing uses it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class RefreshController : MonoBehaviour {

	public delegate void RefreshEvent();
    public RefreshEvent refreshEvent;
	public Text txt;
	private string defaultMessage;
	private string message = string.Empty;

	void Start () {
		if (Application.systemLanguage == SystemLanguage.Japanese) {
			defaultMessage = "現在のゲームがリセットされます。\nよろしいですか？";
		} else {
			defaultMessage = "This game will be reset. Is it OK ？";
		}
		// A message set before Start is kept rather than replaced.
		if (message == string.Empty) {
			message = defaultMessage;
		}
		txt.text = message;
	}

	public void SetTempMessage(string s){
		message = s;
	}

	void Update () {
		
	}

    public void RefreshExecute()
    {
		message = defaultMessage;
        StartCoroutine(EventExecute());
    }

    private IEnumerator EventExecute()
    {
        yield return new WaitForSeconds(0.3f);
        // refreshEvent must be assigned before confirming.
        refreshEvent();
    }

    public void Close()
    {
		message = defaultMessage;
		StartCoroutine(DisableExecute());
    }
	private IEnumerator DisableExecute()
	{
		yield return new WaitForSeconds(0.3f);
		// Hides the panel after the same 0.3 second delay used on confirm.
		gameObject.SetActive(false);
	}

	void OnEnable(){
		// Refreshes the text each time the panel is shown, picking up any temporary message.
		txt.text = message;
	}

}
