/*
 * Keeps one music player alive across scene loads and starts playback at Start. On first run it
 * sets the saved BGM volume to 1. Other code can stop the music, resume it, or swap the clip by
 * index.
 */
using UnityEngine;
using Firebase.Analytics;

public class BgmController : MonoBehaviour {

	public AudioSource audioS;
	private static bool isInstance = false;
    public AudioClip[] clips;

	void Awake(){
		// The static flag keeps the first instance; any later copy, such as one from a reloaded
		// scene, destroys itself before touching prefs.
		if (!isInstance) {
			DontDestroyOnLoad (gameObject);
			isInstance = true;
		} else {
			Destroy (gameObject);
			return;
		}

		if (!PlayerPrefs.HasKey (Const.prefBgmVolume)) {
			PlayerPrefs.SetFloat (Const.prefBgmVolume, 1f);
		}

	}
	// Use this for initialization
	void Start () {
		playMusic ();
	}

	// Update is called once per frame
	void Update () {

	}

	public void stopMusic(){
		audioS.Stop ();
	}

	public void playMusic(){
		if (!audioS.isPlaying) {
			audioS.Play ();
		}
	}

    public void playBGM(int i)
    {
        // Stopping first matters because playMusic only plays when the source is idle. i must be a
        // valid index into clips.
        stopMusic();
        audioS.clip = clips[i];
        playMusic();
    }

    public string GetName()
    {
        return audioS.clip.name;
    }

}
