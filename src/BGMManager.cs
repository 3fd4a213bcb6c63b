/*
 * Plays one background track at a time through this object's AudioSource and keeps that audio
 * object alive across scene loads. The first instance becomes the static instance, which the other
 * scenes use to switch tracks. Every play call first reads the music on/off preference, which
 * defaults to 1 (on), and then applies the stored volume. Starting 0.1 s after Awake, the intro
 * loop plays.
 */
using UnityEngine;
using System.Collections;

public class BGMManager : MonoBehaviour {

	public static BGMManager instance;
	public AudioClip GameintroClip;
	public AudioClip GameintroLoopClip;
	public AudioClip ChallengesLoopClip;
	public AudioClip InfRaceLoopClip;
	public AudioClip ResultClip;

	/// <summary>
	/// Holds the volume that every Play method applies, so a volume set while music is stopped
	/// still takes effect on the next track.
	/// </summary>
	float myVol = 1.0f;

	void Awake () {
		// Only the first instance is stored and kept on load; a later copy is destroyed before it
		// can start any music.
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
			return;
		}
		DontDestroyOnLoad (this);

		// Uses the same preference key as the garage slider, so the volume saved in settings is
		// restored at startup.
		myVol =PlayerPrefs.GetFloat ("PREFS_BGM_VOL", 1.0f);
		SetVolume (myVol);
		StartCoroutine (MusicSeq ());
	}

	IEnumerator MusicSeq() {
		yield return new WaitForSeconds (0.10f);
		// Goes through the static instance, which is this object because a duplicate returns from
		// Awake before starting the coroutine.
		instance.PlayGameIntroLoop ();
	}

	public void PlayGameIntroOnce() {
		if (PlayerPrefs.GetInt (GameData.PREFS_MUSIC_STATE, 1) == 1) {
			GetComponent<AudioSource> ().clip = GameintroClip;
			GetComponent<AudioSource> ().loop = false;
			GetComponent<AudioSource> ().volume = myVol;
			GetComponent<AudioSource> ().Play ();
		}
	}

	public void PlayGameIntroLoop() {
		if (PlayerPrefs.GetInt (GameData.PREFS_MUSIC_STATE, 1) == 1) {
			GetComponent<AudioSource> ().clip = GameintroLoopClip;
			GetComponent<AudioSource> ().loop = true;
			GetComponent<AudioSource> ().volume = myVol;
			GetComponent<AudioSource> ().Play ();
		}
	}

	public void PlayInfRaceLoop() {
		if (PlayerPrefs.GetInt (GameData.PREFS_MUSIC_STATE, 1) == 1) {
			GetComponent<AudioSource> ().clip = InfRaceLoopClip;
			GetComponent<AudioSource> ().loop = true;
			GetComponent<AudioSource> ().volume = myVol;
			GetComponent<AudioSource> ().Play ();
		}
	}

	public void PlayChallengesLoop() {
		if (PlayerPrefs.GetInt (GameData.PREFS_MUSIC_STATE, 1) == 1) {
			GetComponent<AudioSource> ().clip = ChallengesLoopClip;
			GetComponent<AudioSource> ().loop = true;
			GetComponent<AudioSource> ().volume = myVol;
			GetComponent<AudioSource> ().Play ();
		}
	}

	public void PlayResultClip() {
		if (PlayerPrefs.GetInt (GameData.PREFS_MUSIC_STATE, 1) == 1) {
			GetComponent<AudioSource> ().clip = ResultClip;
			GetComponent<AudioSource> ().loop = false;
			GetComponent<AudioSource> ().volume = myVol;
			GetComponent<AudioSource> ().Play ();
		}
	}

	/// <summary>
	/// Updates the live source and the cached value together, so the change holds for the current
	/// track and for later ones.
	/// </summary>
	public void SetVolume(float vol) {
		GetComponent<AudioSource> ().volume = vol;
		myVol = vol;
	}

	public void StopMusic () {
		GetComponent<AudioSource> ().Stop ();
	}

	public void ContinueMusic () {
		// Calls AudioSource.Play on the current clip, so after StopMusic the track restarts from
		// its beginning.
		GetComponent<AudioSource> ().Play ();
	}

	public bool isPlaying() {
		return GetComponent<AudioSource> ().isPlaying;
	}
}
