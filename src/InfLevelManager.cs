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
			
			// Volume is set only when music is not already playing, so an already playing track
			// keeps its level.
			if(! BGMManager.instance.isPlaying()){
				BGMManager.instance.SetVolume( myVolBGM );
			}
			BGMManager.instance.PlayGameIntroLoop();
		}

		int totCash = PlayerPrefs.GetInt("PREFS_TOT_CASH", 0);
		labelTotCash.text = totCash.ToString();
	}

	public void OnBackButtonClicked(){
		Application.LoadLevel("SceneGarageLoading");
	}

	/// <summary>
	/// levelNum is stored as-is, with no lock check on this screen.
	/// </summary>
	public void OnLevelSelected(int levelNum){

		PlayerPrefs.SetInt("PREFS_SEL_STAGE", levelNum);
		Application.LoadLevel("SceneLevelLoading");
	}
}
