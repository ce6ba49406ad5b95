using UnityEngine;

/// <summary>
/// The back key's action in a game: shows the pause panel and stops play, or hides it and play goes
/// on as it was before the pause.
/// </summary>
public class PauseController : MonoBehaviour {

	public GameObject pausePanel;

	private bool wasPlaying;

	void Start () {
		FindObjectOfType<MainController> ().escapeEvent = Pause;
	}

	public void Pause()
	{
		GameMaster gm = FindObjectOfType<GameMaster> ();
		if (!pausePanel.activeSelf) {
			wasPlaying = gm.isPlaying;
			gm.isPlaying = false;
			pausePanel.SetActive (true);
		} else {
			gm.isPlaying = wasPlaying;
			pausePanel.SetActive (false);
		}
	}
}
