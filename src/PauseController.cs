using UnityEngine;

/// <summary>
/// The back key's action in a game: shows the pause panel and stops play, or hides it and play goes
/// on.
/// </summary>
public class PauseController : MonoBehaviour {

	public GameObject pausePanel;

	void Start () {
		FindObjectOfType<MainController> ().escapeEvent = Pause;
	}

	public void Pause()
	{
		bool pause = !pausePanel.activeSelf;
		pausePanel.SetActive (pause);
		FindObjectOfType<GameMaster> ().isPlaying = !pause;
	}
}
