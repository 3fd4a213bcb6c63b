/*
 * Fills a slider from 0 to 1 over loadingTime seconds at normal time scale, then loads levelName.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadThisScene : MonoBehaviour {
	public string levelName;
	public Slider pbLoadingBar;
	public float loadingTime=2f;

	void Start () {
		Time.timeScale = 1f;
		
		pbLoadingBar.value =0f;
	}
	
	void Update () {
		if(pbLoadingBar.value<=1f){
			// With loadingTime 2, each second adds 0.5.
			pbLoadingBar.value += (1f/loadingTime) * Time.deltaTime;
		}

		if(pbLoadingBar.value==1f){
			Application.LoadLevel(levelName);
		}
	}
}
