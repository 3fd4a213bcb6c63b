/*
 * Level-select screen that starts the intro music at the saved volume, shows total coins, and
 * stores the chosen level before loading the level-loading scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfLevelManager : MonoBehaviour {

	public Text labelTotCash;

	private GameObject bgmObj;

	private float myVolBGM = 1;

	void Start () {

		bgmObj 		= GameObject.FindGameObjectWithTag("bgm");

		myVolBGM 	= PlayerPrefs.GetFloat("PREFS_BGM_VOL", 1);

		if(bgmObj){
			
			// The saved volume is applied only when music is not already playing, but the intro
			// loop is requested either way.
			if(! BGMManager.instance.isPlaying()){
				BGMManager.instance.SetVolume( myVolBGM );
			}
			BGMManager.instance.PlayGameIntroLoop();
		}

		int totCash = new PrefsStateSaver().GetPrefsTotalCoins();
		labelTotCash.text = totCash.ToString();
	}

	public void OnBackButtonClicked(){
		Application.LoadLevel("SceneLoadingGarage");
	}

	public void OnLevelSelected(int levelNum){

		new PrefsStateSaver().SetCurLevel(levelNum);
		Application.LoadLevel("SceneLoadingLevel");
	}
}
