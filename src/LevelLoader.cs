using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Shows the banner, waits loadingTime seconds, then loads levelName.
/// </summary>
public class LevelLoader : MonoBehaviour {

    private GameObject plugObj;

    /// <summary>
    /// This must name a scene included in the build.
    /// </summary>
    public string levelName;

    /// <summary>
    /// Duration to wait before loading the level
    /// </summary>
    public float loadingTime = 2f;

    void Awake() {
        plugObj = GameObject.FindGameObjectWithTag("plug");
    }

    // Use this for initialization
    void Start () {
        /* Resume time scale - for loop scenario */
        Time.timeScale = 1f;

        /* Show banner ad */
        if (plugObj) {
            MyPluginManager.instance.BannerShow();
        }

        /* Delay and load level screen */
        StartCoroutine(DelayAndLoad());
    }

    IEnumerator DelayAndLoad()
    {
        // WaitForSeconds counts scaled time, so it relies on Start resetting Time.timeScale to 1.
        // At 0 this wait would never end.
        yield return new WaitForSeconds(loadingTime);
        SceneManager.LoadScene(levelName);
    }
}
