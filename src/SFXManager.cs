/*
 * Plays the game's sound effects through the one AudioSource on a single object that survives
 * scene loads and is reached through the static instance. Every play method first checks the sound
 * on/off PlayerPrefs setting, which counts as on when unset, and then applies the volume that
 * Awake read once from PlayerPrefs.
 */
using UnityEngine;

public class SFXManager : MonoBehaviour {
	public static SFXManager instance;

	public AudioClip buttonClip;
	public AudioClip coinsClip;
	public AudioClip elephantClip;
	public AudioClip crashClip;
	public AudioClip peopleShoutClip;
	public AudioClip[] hornClips;

	private float myVol = 1f;
	// Use this for initialization
	void Awake () {

		// A copy arriving with a later scene destroys itself, so instance always keeps the first
		// one.
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
			return;
		}
		DontDestroyOnLoad (this);
		myVol = PlayerPrefs.GetFloat("PREFS_SFX_VOL", 1f);
		SetVolume (myVol);
	}
	
	/// <summary>
	/// Stop and Play act on whichever clip was last assigned, and Play restarts it from the
	/// beginning.
	/// </summary>
	public void StopSound () {
		GetComponent<AudioSource>().Stop();
	}

	public void ContinueSound() {
		GetComponent<AudioSource>().Play();
	}

	/// <summary>
	/// Changes the volume only for this session, without writing it to PREFS_SFX_VOL.
	/// </summary>
	public void SetVolume(float vol) {
		GetComponent<AudioSource>().volume = vol;
		myVol = vol;
	}

	public void PlayButton() {
		if (PlayerPrefs.GetInt (GameData.PREFS_SOUND_STATE, 1) == 1) {
			// Assigning the clip and calling Play cuts off whatever this source was playing.
			GetComponent<AudioSource>().clip = buttonClip;
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().volume = myVol;
			GetComponent<AudioSource>().Play ();
		}
	}

	public void PlayHorn(int hornId) {
		if (PlayerPrefs.GetInt (GameData.PREFS_SOUND_STATE, 1) == 1) {
			// hornId is 1-based, so 1 plays hornClips[0]. A value of 0 or one above the array
			// length throws.
			GetComponent<AudioSource>().clip = hornClips[hornId - 1];
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().volume = myVol;
			GetComponent<AudioSource>().Play ();
		}
	}

	public void PlayCoinsSound(){
		if (PlayerPrefs.GetInt (GameData.PREFS_SOUND_STATE, 1) == 1) {
			GetComponent<AudioSource>().volume = myVol;
			// PlayOneShot layers the clip over current playback without replacing the source's
			// assigned clip.
			GetComponent<AudioSource>().PlayOneShot (coinsClip);
		}
	}

	public void PlayElephantSound(){
		if (PlayerPrefs.GetInt (GameData.PREFS_SOUND_STATE, 1) == 1) {
			GetComponent<AudioSource>().volume = myVol;
			GetComponent<AudioSource>().PlayOneShot (elephantClip);
		}
	}

	public void PlayPeopleShoutSound(){
		if (PlayerPrefs.GetInt (GameData.PREFS_SOUND_STATE, 1) == 1) {
			GetComponent<AudioSource>().volume = myVol;
			GetComponent<AudioSource>().PlayOneShot (peopleShoutClip);
		}
	}

	public void PlayCrashSound() {
		if (PlayerPrefs.GetInt (GameData.PREFS_SOUND_STATE, 1) == 1) {
			GetComponent<AudioSource>().volume = myVol;
			GetComponent<AudioSource>().PlayOneShot (crashClip);
		}
	}
}
