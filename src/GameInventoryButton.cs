/*
 * Opens the in-game item panel, pauses play and makes the escape action call Close. Close points
 * escape back to the pause menu and resumes play. The item list is rebuilt before the panel
 * becomes visible.
 */
using UnityEngine;

public class GameInventoryButton : MonoBehaviour {

    public GameObject useItemPanel;

    public void Start()
    {
        useItemPanel.SetActive(false);
    }

    public void OpenUseItem()
    {
        FindObjectOfType<MainController>().escapeEvent = Close;
        useItemPanel.GetComponentInChildren<UseItemContorller>().MakeList();
        useItemPanel.SetActive(true);
        FindObjectOfType<GameMaster>().isPlaying = false;
    }

    public void Close()
    {
        FindObjectOfType<MainController>().escapeEvent = FindObjectOfType<PauseController>().Pause;
        useItemPanel.SetActive(false);
        FindObjectOfType<GameMaster>().isPlaying = true;
    }
}
