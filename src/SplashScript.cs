/*
 * Fades the first splash image in and out, optionally plays the intro track, fades an optional
 * second image in and out, then loads LevelName; the screen is kept from sleeping throughout.
 */
using UnityEngine;
using System.Collections;

public class SplashScript : MonoBehaviour {

	public CanvasGroup imgSplash1;
	public CanvasGroup imgSplash2;
	public float Delay = 1.5f;
	public string LevelName;
	public bool playIntroMusic;
	private GameObject bgmObj;
	
	void Awake(){
		imgSplash1.alpha = 0f;

		if(imgSplash2) imgSplash2.alpha = 0f;
		
		// Always on
		Screen.sleepTimeout = SleepTimeout.NeverSleep;


		// Play intro music
		bgmObj=GameObject.FindGameObjectWithTag("bgm");
	}
	
	void Start (){
		StartCoroutine(SplashAndLoadGame());		
	}
	
	IEnumerator SplashAndLoadGame(){
		
		yield return new WaitForSeconds(0.5f);

		// Alpha follows elapsed time, so this fade-in lasts Delay seconds while each fade-out and
		// the second fade-in last one second.
		for (float f = 0f; f < Delay; f += Time.deltaTime){
			imgSplash1.alpha = f;	
			yield return null;
		}	 
		yield return new WaitForSeconds(Delay);

		for (float f = 1f; f > 0f; f -= Time.deltaTime){
			imgSplash1.alpha = f;	
			yield return null;
		}	

		// small gap
		yield return new WaitForSeconds(0.5f);

		// BGM - Intro
		if(bgmObj && playIntroMusic){
			BGMManager.instance.PlayGameIntroOnce();
		}

		if(imgSplash2){
			for (float f = 0f; f < 1f; f += Time.deltaTime){
				imgSplash2.alpha = f;	
				yield return null;
			}	 
			yield return new WaitForSeconds(Delay);

			for (float f = 1f; f > 0f; f -= Time.deltaTime){
				imgSplash2.alpha = f;	
				yield return null;
			}	
			yield return new WaitForSeconds(1f);
		}


		Application.LoadLevel(LevelName);
	}
}
