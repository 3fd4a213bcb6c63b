/*
 * On Start, loads the scene named Level plus the saved current level number, for example Level4.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadGameLevel : MonoBehaviour {
	
	// Use this for initialization
	void Start () {

        PrefsStateSaver prefsStateSaver = new PrefsStateSaver();

        int curLevel = prefsStateSaver.GetPrefsCurLevel();

        SceneManager.LoadScene("Level" + curLevel);
	}
}
