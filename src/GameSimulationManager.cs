/*
 * Runs one simulation level: it spawns the chosen player vehicle, times the run, tracks the
 * passengers, goods and lives reported by other scripts, and shows the continue, success or
 * failure panels. Start spawns the vehicle through Init, and the DelayAndDo coroutine then
 * connects the camera, dashboard and AI to it. The timer runs only after the intro message panel
 * is closed. Update checks the goal counts first, then the failure flags set by MonitorTime,
 * AddLife, DeductLife, KilledCivilian and VehicleBursted. A failure opens a continue panel with a
 * countdown. A watched rewarded video undoes the failure; otherwise ShowResult shows the final
 * panel and saves coins and level unlocks through PrefsStateSaver.
 */
using System.Collections;
using System.Net;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameSimulationManager : MonoBehaviour {
	/// <summary>
	/// Result codes passed to ShowContinuePanel and ShowResult. ShowResult treats 100 as success,
	/// and these negative values pick the failure message and image.
	/// </summary>
	const int CODE_WASTED = -1000;
	const int CODE_TIME_OVER = -99;
	const int CODE_LIFE_OVER = -100;
	const int CODE_KILLED_CIVILIAN = -101;
	public MyVehicleProp.VehicleType vehicleType;
	public GameObject initPosRef;

	public GameObject miniMap;

	public bool isCheckPointRestore = false;
	public GameObject[] CheckPoints;
	/// <summary>
	/// Index into CheckPoints used by HoldOnVeh. It starts at 0 and only grows, through
	/// UpdateCheckPoint.
	/// </summary>
	private int lastCheckPointIndex;



	public int TargetPassengers = 0; //for playing challenges in simulation mode 
	public int TargetBusPassengers = 1;
	public int TargetGoods = 0;
	public Text labelPassengersDropped; //in train challenge its <<goods loaded>>
	public Text unloadedGoods; //in train chalenge, its <<goods delivered>>
	public Text[] allResTotalCoins;
	private float parkingTime;
	private bool isDestinationFound;

	private GameObject playerVeh;

	public GameObject PanelGame;
	public GameObject PanelPause;
	public GameObject PanelResultSuccess;
	public GameObject PanelResultFailure;
	public GameObject PanelBlack;
	public GameObject PanelControl;
	public GameObject PanelContinue;
	public GameObject PanelMsg;
	public GameObject PanelCutScene;
	public GameObject PanelLoading;

	public Text labelMessage;
	public Text labelResCoinsEarned;
	public Text labelResTotCoinsEarned;
	public Text labelTotCoinsEarned;
	public Text labelPassengersInfo;
	public Text labelFailureMsg;
	public Text labelContinueMsg;
	public Image imgFailureImg;
	public Sprite spriteTimeOver;
	public Sprite spriteVehDamaged;
	public Sprite spriteKilledCivilian;
	public Image imgSaveTimer;
	public Image imgParking;
	public GameObject buttonRemAds;
	public GameObject buttonUnlockAllVeh;
	public GameObject buttonUnlockAllLevels;

	private GameObject bgmObj;
	private GameObject sfxObj;
	private GameObject plugObj;

	public RCC_Camera rccCamScript;
	public GameObject RCCCam;
	private float initCamHeight;
	private bool isJustChanged = false; //panel controls
	private float coolDownTime = 2.0f;


	
	public GameObject[] LifeBars;
	public bool ShowLifeBar = false;
	public Sprite[] LifeBarSprites;
	public GameObject[] Stars;




	private float gameTimer;
	private float remTime;
	public Text labelTimer;
	private float idleTimer;

	private bool isReady;
	private bool isLevelCompleted;
	private bool isTimeOver;
	private bool isLifeOver;
	private bool isKilledCivilian;
	private bool isResultShown;
	private bool isVehicleBursted;

	private RCC_CarControllerV3 carController;

	public RCC_DashboardInputs rccDashboardInputs;
	public UnityEngine.UI.Button[] controlButtons;
	public UnityEngine.UI.Button[] tutoControlButtons;

	public string[] msgs = new string[] {"Find the destination and\nunload the truck within 3 mins."};

	//in-game score
	public static int PTS_LIFE = 2000;
	public static int PTS_SEC = 125;
	private int score;
	private int coinsEarned;
	//--------

	private int curLevel = 1;
	private bool isLoadedInitially;

	private float myVolBGM = 1f; //user selected volume
	private float myVolSFX = 1f;

	/// <summary>
	/// A float so DeductLife can remove part of a life. AddLife and DeductLife map it onto the
	/// three LifeBars.
	/// </summary>
	private float playerLives = 3f;
	public float levelTimeInSecs = 90f;
	private int currentPassengersCnt;
	private int passengersDroppedCnt;
	private int busPassengersPickedCnt;
	private int busPassengersDroppedCnt;
	private int busOnboardPassengersCnt;
	private int goodsDeliveredCnt;
	private int goodsLoadedCnt;
	private int lastUnlockedLevel;
	private int nextLevel;
	/// <summary>
	/// The failure code behind the continue panel. SaveTimer reads it when the countdown ends, and
	/// OnVideoWatched reads it to decide what to undo.
	/// </summary>
	private int currentGameOverCode = 1;

	private MyVehicleProp myVehProp;
	private bool isInternetAvailable;

	private PrefsStateSaver prefsStateSaver;

	public TrafficVehicleController aiController;

	public GameObject buttonDblCoins;

	private void Awake() {
		PanelLoading.SetActive (true);




		// In the editor the vehicle steers by keyboard; every other platform uses the mobile
		// controls.
		if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
			RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Keyboard;
		}
		else {
			RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Mobile;
		}
	}

	// Use this for initialization
	private void Start() {
		Application.targetFrameRate = 60;
		prefsStateSaver = new PrefsStateSaver ();
		Time.timeScale = 1f;
		idleTimer = 0f;
		lastCheckPointIndex = 0;
		isVehicleBursted = false;
		curLevel = prefsStateSaver.GetPrefsCurLevel ();
		goodsDeliveredCnt = 0;
		coinsEarned= 0;


		if (labelPassengersDropped)
			labelPassengersDropped.text = goodsLoadedCnt + string.Empty;
		if (unloadedGoods)
			unloadedGoods.text = goodsDeliveredCnt + string.Empty;
		
		//----------
		if (!ShowLifeBar) {
			// When ShowLifeBar is false, all three bars start visible.
			LifeBars[0].SetActive (true);
			LifeBars[1].SetActive (true);
			LifeBars[2].SetActive (true);
		}


		Init ();

		bgmObj = GameObject.FindGameObjectWithTag ("bgm");
		sfxObj = GameObject.FindGameObjectWithTag ("sfx");
		plugObj = GameObject.FindGameObjectWithTag ("plug");

		myVolBGM = PlayerPrefs.GetFloat ("PREFS_BGM_VOL", 1f);
		myVolSFX = PlayerPrefs.GetFloat ("PREFS_SFX_VOL", 1f);






		// A 0 means the controls tutorial has never been closed, so the panel is shown and time is
		// frozen. DelayAndDo waits with scaled-time WaitForSeconds, so the vehicle setup and intro
		// message also wait until OnCloseControlPanel restores the time scale.
		int isTuto = PlayerPrefs.GetInt ("PREFS_SIMUL_TUTO", 0);
		if (isTuto == 0) {
			PanelLoading.SetActive (false);
			PanelControl.SetActive (true);
			Time.timeScale = 0f;
		
		}

		if (plugObj) {
			MyPluginManager.instance.LoadIronsourceInterstitialAd ();
			MyPluginManager.instance.BannerShow ();
		}
	



		HighLightCurrentControl(controlButtons);
		HighLightCurrentControl(tutoControlButtons);

		int totCoins = prefsStateSaver.GetPrefsTotalCoins ();
		labelTotCoinsEarned.text = totCoins + "";


		// Shows the dropped count over the target, e.g. "0/5". AddBusPassengersPickedCnt later
		// writes the picked count into the same label.
		labelPassengersInfo.text = busPassengersDroppedCnt + "/" + TargetBusPassengers;


		if (bgmObj) {
			BGMManager.instance.PlayChallengesLoop ();
			// Music plays at a quarter of the user volume, e.g. 0.8 gives 0.2. Pause and resume
			// keep that ratio.
			BGMManager.instance.SetVolume (myVolBGM / 4f);
		}


		// Saved purchase flags are compared with "true" without regard to case, and each match
		// hides its button again.
		if (prefsStateSaver.GetPrefsRemAdsValue ().ToLower ().Equals ("true")) {
			OnRemoveAdsSuccessful ();
		}
		if (prefsStateSaver.GetPrefsAllVehiclesValue ().ToLower ().Equals ("true")) {
			OnUnlockAllVehiclesSuccessful ();
		}
		if (prefsStateSaver.GetPrefsAllLevelsUnlockValue ().ToLower ().Equals ("true")) {
			OnUnlockAllLevelsSuccessful ();
		}
	}

	// Update is called once per frame
	void Update () {
		// Goals are checked in the order passengers, goods, bus passengers. The first target above
		// 0 that is met ends the level with code 100, and isResultShown stops repeats.
		if (TargetPassengers > 0 && passengersDroppedCnt >= TargetPassengers) {
			if (!isResultShown) {
				ShowResult (100);
				isResultShown = true;
			}
		} else if (TargetGoods > 0 && goodsDeliveredCnt >= TargetGoods) {
			if (!isResultShown) {
				Debug.Log (goodsDeliveredCnt + "," + TargetGoods);
				ShowResult (100);
				isResultShown = true;
			}
		} else if(TargetBusPassengers > 0 && busPassengersDroppedCnt >= TargetBusPassengers){
			if (!isResultShown) {
				ShowResult (100);
				isResultShown = true;
			}
		}


		// MonitorTime needs the vehicle found in DelayAndDo, so the timer cannot run during the
		// first half second.
		if(playerVeh)
			MonitorTime ();


		// The R key sends the vehicle back to the last checkpoint.
		if (Input.GetKeyDown (KeyCode.R)) {
			ResetToCheckPoint ();
		}

		// Only one failure is handled at a time, in the order time, damage, civilian. These checks
		// are skipped while the continue panel is open or a result is shown. A burst vehicle goes
		// straight to the failure result with no continue offer.
		if (isTimeOver && !isResultShown && !PanelContinue.activeSelf) {
			ShowContinuePanel (CODE_TIME_OVER);
		} else if (isLifeOver && !isResultShown && !PanelContinue.activeSelf) {
			ShowContinuePanel (CODE_LIFE_OVER);
		} else if (isKilledCivilian && !isResultShown && !PanelContinue.activeSelf) {
			ShowContinuePanel (CODE_KILLED_CIVILIAN);
		} else if (isVehicleBursted) {
			ShowResult (CODE_WASTED);
		}
		 

	}


	/// <summary>
	/// Loads a prefab whose path is the vehicle-type folder plus the saved vehicle id, e.g.
	/// "Bus/PlayerBus2" for id 2, and places it at initPosRef. The spawned object is found later by
	/// its tag rather than kept from Instantiate.
	/// </summary>
	void Init() {
		int curVehId = prefsStateSaver.GetPrefsCurVehId ();
		if (vehicleType == MyVehicleProp.VehicleType.Auto) {
			Instantiate (Resources.Load ("Auto/PlayerAuto"+curVehId), initPosRef.transform.position, initPosRef.transform.rotation);
		} else if (vehicleType == MyVehicleProp.VehicleType.Taxi) {
			Instantiate (Resources.Load ("Taxi/PlayerTaxi"+curVehId), initPosRef.transform.position, initPosRef.transform.rotation);
		} else if (vehicleType == MyVehicleProp.VehicleType.Truck) {
			Instantiate (Resources.Load ("Truck/PlayerTruck"+curVehId), initPosRef.transform.position, initPosRef.transform.rotation);
		} else if (vehicleType == MyVehicleProp.VehicleType.Bus) {
			Instantiate (Resources.Load ("Bus/PlayerBus"+curVehId), initPosRef.transform.position, initPosRef.transform.rotation);
		} 

		StartCoroutine(DelayAndDo ());
	}


	/// <summary>
	/// Waits half a second so the spawned vehicle is in the scene before the "Player" tag lookup,
	/// then another half second before pointing the camera at it. If no tagged object exists, the
	/// camera and panel still turn on but no vehicle is connected.
	/// </summary>
	IEnumerator DelayAndDo() {
		yield return new WaitForSeconds (0.5f);
		RCCCam.SetActive (true);
		PanelGame.SetActive (true);

		playerVeh = GameObject.FindGameObjectWithTag ("Player");




		if (playerVeh) {
			myVehProp = playerVeh.GetComponent<MyVehicleProp> ();

			yield return new WaitForSeconds (0.5f);
			rccCamScript.playerCar = playerVeh.transform;
			rccCamScript.height = myVehProp.camHeight;
			rccCamScript.distance = myVehProp.camDistance;
		
			// Only autos and taxis get passenger pickup enabled; the car controller is enabled for
			// every type.
			if (myVehProp.vehicleType == MyVehicleProp.VehicleType.Auto || myVehProp.vehicleType == MyVehicleProp.VehicleType.Taxi) {
				playerVeh.GetComponent<PickupVehicle> ().enabled = true;
			} 
			playerVeh.GetComponent<RCC_CarControllerV3> ().enabled = true;

			// Saved so OnTunnelExit can restore this vehicle's own camera height.
			initCamHeight = rccCamScript.height;

			carController = playerVeh.GetComponent<RCC_CarControllerV3> ();
			rccDashboardInputs.SetVehicle (carController);

			//get player for AI
			aiController.SetPlayer(playerVeh.transform);

			StartCoroutine (ShowInitMsg ());

		} 
	


	}

	void ShowContinuePanel(int code) {
		// Cleared first so the continue button does nothing on devices until the probe reports a
		// connection.
		isInternetAvailable = false;
		// The vehicle is frozen while the player decides. The five-second countdown below ends in
		// ShowResult unless OnVideoWatched stops it.
		playerVeh.GetComponent<Rigidbody> ().isKinematic = true;


		if (code == CODE_LIFE_OVER) {
			labelContinueMsg.text = "VEHICLE DAMAGED";
		} else if (code == CODE_TIME_OVER) {
			labelContinueMsg.text = "TIME OVER";
		} else if (code == CODE_KILLED_CIVILIAN) {
			labelContinueMsg.text = "KILLED CIVILIAN";
		} 

		// The probe runs off the main thread and sets isInternetAvailable when it answers, so a slow
		// network can't stall the frame.
		System.Threading.Tasks.Task.Run (() => IsInternetConnected ());
		currentGameOverCode = code;
		PanelContinue.SetActive (true);
		StartCoroutine (SaveTimer (5f));
	}

	/// <summary>
	/// Each step subtracts 0.02 from the remaining time, so a 5-second timer takes 250 steps, each
	/// waiting at least one frame. fillAmount falls from 1 to 0 as timer divided by sec.
	/// </summary>
	IEnumerator SaveTimer(float sec) {
		float timer = sec;
		while (timer > 0) {
			yield return new WaitForSeconds (0.005f);
			timer -= 0.02f;
			imgSaveTimer.fillAmount = (timer / sec);			
		}

		PanelContinue.SetActive (false);
		ShowResult (currentGameOverCode);
	}

	/// <summary>
	/// In the editor the reward is granted at once. On devices a rewarded video is requested, and
	/// only after the probe has found a connection.
	/// </summary>
	public void OnContinueClicked() {
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
			OnVideoWatched ();
		} else {
			if (isInternetAvailable) {
				if (plugObj) {
					MyPluginManager.instance.ShowIronsourceRewardedVideo ("RewardContinue");
				}
			}
		}
	}

	//called onwatch video
	public void OnVideoWatched() {
		// Stops the SaveTimer countdown so it cannot end in ShowResult. It also stops every other
		// coroutine on this object, so any coroutine started below must come after this call.
		StopAllCoroutines ();
		if (currentGameOverCode == CODE_LIFE_OVER) {
			//means user doesnt have enough lives, lets add
			AddLife (3);

			if (isCheckPointRestore) {
				ResetToCheckPoint ();
			}


		}
		else if (currentGameOverCode == CODE_TIME_OVER) {
			// Gives the full level time again, e.g. 90 seconds on a 90-second level.
			gameTimer = 0;
			isTimeOver = false;
			remTime = levelTimeInSecs;
		} else if (currentGameOverCode == CODE_KILLED_CIVILIAN) {
			isKilledCivilian = false;
		}


		PanelContinue.SetActive (false);
		// This undoes the freeze set in ShowContinuePanel, unless a checkpoint restore holds it for
		// its own second.
		playerVeh.GetComponent<Rigidbody> ().isKinematic = currentGameOverCode == CODE_LIFE_OVER && isCheckPointRestore;
	}

	public void ResetToCheckPoint() {
		StartCoroutine (HoldOnVeh ());
	}

	/// <summary>
	/// Places the vehicle on the current checkpoint while kinematic, then holds it still for one
	/// scaled second before physics takes over again.
	/// </summary>
	IEnumerator HoldOnVeh() {
		playerVeh.GetComponent<Rigidbody> ().isKinematic = true;
		playerVeh.transform.position = CheckPoints [lastCheckPointIndex].transform.position;
		playerVeh.transform.rotation = CheckPoints [lastCheckPointIndex].transform.rotation;
		yield return new WaitForSeconds (1f);
		playerVeh.GetComponent<Rigidbody> ().isKinematic = false;
	}

	/// <summary>
	/// The time scale is reset before every scene load because pausing sets it to 0.
	/// </summary>
	public void OnHomeButtonClicked() {
		Time.timeScale = 1;
		SceneManager.LoadScene ("SceneLoadingHome");
	}

	public void OnMenuButtonClicked() {
		Time.timeScale = 1;
		SceneManager.LoadScene ("SceneLoadingLevel");
	}

	public void OnRestartButtonClicked() {
		Time.timeScale = 1;
		PanelLoading.SetActive (true);
		SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
	}

	public void OnResetButtonClicked() {
		StartCoroutine (ResetVehiclePos ());
	}

	/// <summary>
	/// Freezes the vehicle for one second, then releases it and puts it back at the start point.
	/// </summary>
	IEnumerator ResetVehiclePos() {
		playerVeh.GetComponent<Rigidbody> ().isKinematic = true;
		yield return new WaitForSeconds (1f);
		playerVeh.GetComponent<Rigidbody> ().isKinematic = false;
		playerVeh.transform.position = initPosRef.transform.position;
		playerVeh.transform.rotation = initPosRef.transform.rotation;
	}

	/// <summary>
	/// Resets the level in place without reloading the scene. It clears the flags, score, coins and
	/// timer, returns the vehicle to the start, then fades the black panel out and shows the intro
	/// message again.
	/// </summary>
	IEnumerator DelayAndResetLevel() {
		Time.timeScale = 1;
		parkingTime = 0;
		PanelPause.SetActive (false);
		PanelResultFailure.SetActive (false);
		PanelResultSuccess.SetActive (false);
		PanelBlack.SetActive (true);
		PanelBlack.GetComponent<CanvasGroup> ().alpha = 1f;
		PanelGame.GetComponent<CanvasGroup> ().alpha = 0f;

		if (bgmObj) {
			BGMManager.instance.SetVolume (myVolBGM / 4f);
		}
	
		if (sfxObj) {
			SFXManager.instance.SetVolume (myVolSFX);
		}

		LifeBars[0].SetActive (true);
		LifeBars[1].SetActive (true);
		LifeBars[2].SetActive (true);

		isLevelCompleted = false;
		isTimeOver = false;
		isLifeOver = false;
		isKilledCivilian = false;
		isResultShown = false;
		isDestinationFound = false;
		score = 0;
		coinsEarned = 0;
		labelResCoinsEarned.text = 0 + "";
		labelResTotCoinsEarned.text = 0 + "";
		playerLives = 1f;

		gameTimer = 0;
		remTime = levelTimeInSecs - gameTimer;
		labelTimer.text = remTime.ToString("00.00");

		playerVeh.GetComponent<Rigidbody> ().isKinematic = true;
		yield return new WaitForSeconds (1f);
		playerVeh.GetComponent<Rigidbody> ().isKinematic = false;
		playerVeh.transform.position = initPosRef.transform.position;
		playerVeh.transform.rotation = initPosRef.transform.rotation;


		// Stars must have at least three entries.
		for(int i=0; i<3; i++)
			Stars [i].SetActive (false);

		// Alpha drops by half of deltaTime each frame, so the fade takes about two seconds at
		// normal speed.
		for (float i = 1; i >= 0; i -= Time.deltaTime * 0.5f) {
			PanelBlack.GetComponent<CanvasGroup> ().alpha = i;
			yield return null;
		}
		PanelBlack.GetComponent<CanvasGroup> ().alpha = 0f;
		PanelBlack.SetActive (false);

		yield return new WaitForSeconds (1f);
		StartCoroutine (ShowInitMsg ());

		// Sets the controller's direction to 1 and turns back on the "All Audio Sources" child
		// that StopAllVehSFX switches off.
		playerVeh.GetComponent<RCC_CarControllerV3> ().direction = 1;
		playerVeh.transform.Find("All Audio Sources").gameObject.SetActive(true);
	}

	/// <summary>
	/// Mutes music and effects and sets the time scale to 0. That stops MonitorTime's timer and
	/// every WaitForSeconds coroutine until resume.
	/// </summary>
	public void OnPauseButtonClicked() {
		PanelPause.SetActive (true);

		if (bgmObj) {
			BGMManager.instance.SetVolume (0f);
		}
	

		if (sfxObj) {
			SFXManager.instance.SetVolume (0f);
		}

		Time.timeScale = 0f;
	}

	public void OnResumeButtonClicked() {
		Time.timeScale = 1f;
		PanelGame.GetComponent<CanvasGroup> ().alpha = 1f;
		PanelPause.SetActive (false);
	

		if (bgmObj) {
			BGMManager.instance.SetVolume (myVolBGM / 4f);
		}
	

		if (sfxObj) {
			SFXManager.instance.SetVolume (myVolSFX);
		}
	}

	/// <summary>
	/// lastUnlockedLevel is set by ShowResult on success. If the current level was the highest
	/// unlocked, ShowResult has already stored the next level, so this branch only advances when
	/// replaying an earlier level. On the last level lastUnlockedLevel stays 0, nextLevel exceeds
	/// TOTAL_LEVELS, and nothing is stored.
	/// </summary>
	public void OnNextLevelButtonClicked() {

		if (curLevel != lastUnlockedLevel) {
			nextLevel = curLevel + 1;
			if (nextLevel <= LevelManager.TOTAL_LEVELS) {
				prefsStateSaver.SetCurLevel (nextLevel);
			}
		}
		SceneManager.LoadScene ("SceneLoadingGarage");
	}

	public void ShowResult(int resultCode) {
		// The first result wins: once either result panel is active, later calls return at once.
		if (PanelResultSuccess.activeSelf || PanelResultFailure.activeSelf)
			return;

		PanelContinue.SetActive (false);
		if (resultCode == 100) {
			PanelResultSuccess.SetActive (true);

			// The reward is 100 per level number plus 200 per target bus passenger, e.g. level 3
			// with 5 targets earns 300 + 1000 = 1300. It replaces the running coinsEarned before
			// being saved.
			coinsEarned = 100 * curLevel + (TargetBusPassengers * 200);
			prefsStateSaver.AddCoins (coinsEarned);
				
			labelResCoinsEarned.text = coinsEarned + "";
			labelResTotCoinsEarned.text = prefsStateSaver.GetPrefsTotalCoins () + "";

			// Finds the highest unlocked level by scanning 1 to TOTAL_LEVELS. Only when the
			// current level is that highest one is the next level unlocked and made current. With
			// levels 1 to 3 unlocked, winning level 3 unlocks 4, while winning level 2 unlocks
			// nothing.
			if (curLevel != LevelManager.TOTAL_LEVELS) {
				lastUnlockedLevel = 0;
				nextLevel = 0;
				for (int i = 1; i <= LevelManager.TOTAL_LEVELS; i++) {
					if (IsLevelUnlocked (i + "")) {
						lastUnlockedLevel = i;
					}
				}

				if (curLevel == lastUnlockedLevel) {
					nextLevel = curLevel + 1;
					prefsStateSaver.UpdateLevels (nextLevel);
					if (nextLevel <= LevelManager.TOTAL_LEVELS) {
						prefsStateSaver.SetCurLevel (nextLevel);
					}
				}
			}
			
			if (plugObj) {
				MyPluginManager.instance.BannerShow ();
				MyPluginManager.instance.ShowIronsourceInterstitialAd ();
			}
			UnlockAchievement (curLevel);



		} else if (resultCode == CODE_TIME_OVER) {
			imgFailureImg.sprite = spriteTimeOver;
			labelFailureMsg.text = "TIME OVER";
			PanelResultFailure.SetActive (true);


			if (plugObj) {
				MyPluginManager.instance.BannerShow ();
				MyPluginManager.instance.ShowIronsourceInterstitialAd ();
			}
		} else if (resultCode == CODE_LIFE_OVER) {
			imgFailureImg.sprite = spriteVehDamaged;
			labelFailureMsg.text = "DAMAGED";
			PanelResultFailure.SetActive (true);
			if (plugObj) {
				MyPluginManager.instance.BannerShow ();
				MyPluginManager.instance.ShowIronsourceInterstitialAd ();
			}
		} else if (resultCode == CODE_KILLED_CIVILIAN) {
			imgFailureImg.sprite = spriteKilledCivilian;
			labelFailureMsg.text = "KILLED CIVILIAN";
			PanelResultFailure.SetActive (true);
			if (plugObj) {
				MyPluginManager.instance.BannerShow ();
				MyPluginManager.instance.ShowIronsourceInterstitialAd ();
			}
		} else if (resultCode == CODE_WASTED) {
			imgFailureImg.sprite = spriteVehDamaged;
			labelFailureMsg.text = "WASTED!";
			PanelResultFailure.SetActive (true);
			if (plugObj) {
				MyPluginManager.instance.BannerShow ();
				MyPluginManager.instance.ShowIronsourceInterstitialAd ();
			}
		}
		// Every total-coins label is refreshed whichever branch ran, so all of them show the saved
		// total.
		for (int i = 0; i < allResTotalCoins.Length; i++) {
			allResTotalCoins [i].text = prefsStateSaver.GetPrefsTotalCoins () + "";
		}
		isResultShown = true;
	}

	/// <summary>
	/// Levels 1, 3, 6 and 10 each submit an achievement id; other levels submit none.
	/// </summary>
	void UnlockAchievement(int curlevel) {
		if (plugObj) {
			if (curLevel == 1) {
				MyPluginManager.instance.SubmitAchievement ("ach1");
			} else if (curLevel == 3) {
				MyPluginManager.instance.SubmitAchievement ("ach2");
			} else if (curLevel == 6) {
				MyPluginManager.instance.SubmitAchievement ("ach3");
			} else if (curLevel == 10) {
				MyPluginManager.instance.SubmitAchievement ("ach4");
			}
		}
	}


	/// <summary>
	/// Codes 0 and -1 open the failure panel after one second; any other code does nothing.
	/// </summary>
	IEnumerator DelayAndShowFailureResult(int resultCode) {
		yield return new WaitForSeconds (1f);

		if (resultCode == 0) {
			PanelResultFailure.SetActive (true);
		} else if (resultCode == -1) {
			PanelResultFailure.SetActive (true);
		}
	}

	/// <summary>
	/// Counts up scaled time once the level is ready, and stops while the passenger camera is
	/// active or a result is shown. The label shows time left with two decimals, e.g. 42.5 as
	/// "42.50". At 0 or below it shows "00:00" and sets isTimeOver, which Update turns into the
	/// continue panel. The PickupVehicle lookup must find a component on every vehicle type,
	/// because it is read even where the component is disabled.
	/// </summary>
	void MonitorTime() {
		if (isReady) {
			if (isLifeOver && isTimeOver && isKilledCivilian) {
				return;
			}
			if (playerVeh.GetComponent<PickupVehicle> ().IsPassengerCamActive ()) {
				return;
			}

			if (isResultShown)
				return;

			gameTimer += Time.deltaTime;
			remTime = levelTimeInSecs - gameTimer;
			labelTimer.text = remTime.ToString("00.00");
			if (remTime <= 0) {
				labelTimer.text = "00:00";
				isTimeOver = true;
			}


			if (ShowLifeBar) {
				return;
			}




		}
	}


	public void AddLife(int lives) {
		// Unlike DeductLife, this also clears isLifeOver when the total ends above 0, which is
		// what lets a continue resume the level.
		playerLives = playerLives + lives;
		// Ranges, as in DeductLife, so fractional totals keep their bars; totals above 3 fall to the
		// last branch and hide all bars. LifeBars[0] is the first bar hidden and LifeBars[2] the last.
		if (playerLives == 0) {
			LifeBars [0].SetActive (false);
			LifeBars [1].SetActive (false);
			LifeBars [2].SetActive (false);
		} else if (playerLives > 0 && playerLives <= 1) {
			LifeBars [0].SetActive (false);
			LifeBars [1].SetActive (false);
		} else if (playerLives > 1 && playerLives <= 2) {
			LifeBars [0].SetActive (false);
		} else if (playerLives > 2 && playerLives <= 3) {
			LifeBars [0].SetActive (true);
			LifeBars [1].SetActive (true);
			LifeBars [2].SetActive (true);
		} else {
			LifeBars [0].SetActive (false);
			LifeBars [1].SetActive (false);
			LifeBars [2].SetActive (false);
		}

		//only decision to proceed next
		if (playerLives <= 0) {

			isLifeOver = true;
		} else {
			isLifeOver = false;
		}


	}

	public void DeductLife(float lives) {
	
		// Damage can be fractional. For example, 3 - 0.5 = 2.5 keeps all bars shown, while 1.5
		// hides only LifeBars[0]. isLifeOver is only set here, never cleared, so recovery goes
		// through AddLife.
		playerLives = playerLives - lives;
	
		if (playerLives == 0) {
			LifeBars [0].SetActive (false);
			LifeBars [1].SetActive (false);
			LifeBars [2].SetActive (false);
		} else if (playerLives > 0 && playerLives <= 1) {
			LifeBars [0].SetActive (false);
			LifeBars [1].SetActive (false);
		} else if (playerLives > 1 && playerLives <= 2) {
			LifeBars [0].SetActive (false);
		} else if (playerLives > 2 && playerLives <= 3) {
			LifeBars [0].SetActive (true);
			LifeBars [1].SetActive (true);
			LifeBars [2].SetActive (true);
		} else {
			LifeBars [0].SetActive (false);
			LifeBars [1].SetActive (false);
			LifeBars [2].SetActive (false);
		}

		//only decision to proceed next
		if (playerLives <= 0) {
			
			isLifeOver = true;
		}  
	}

	public void KilledCivilian() {
		// Update turns this flag into the civilian continue panel, and OnVideoWatched clears it.
		isKilledCivilian = true;
	}



	/// <summary>
	/// Silences the vehicle two seconds later by turning off its "All Audio Sources" child.
	/// </summary>
	IEnumerator StopAllVehSFX() {
		yield return new WaitForSeconds (2f);
		playerVeh.transform.Find ("All Audio Sources").gameObject.SetActive(false);
	}


	//touch, tilt, steerwheel
	public void SetPlayerControl(int ctrlID) {
		// Saves the chosen scheme, then applies it to the steering settings and both button rows.
		PlayerPrefs.SetInt (GameData.PREFS_PLAYER_CONTROL_SIMUL, ctrlID);
		HighLightCurrentControl (controlButtons);
		HighLightCurrentControl (tutoControlButtons);
	}

	/// <summary>
	/// Reads the saved scheme, with touch as the default, and maps it to the steering flags. Tilt
	/// turns on the accelerometer, the steering wheel turns on the wheel, and touch turns on
	/// neither; an unknown id leaves the flags unchanged. Button i turns green when i equals the id
	/// minus 1, so id 2 lights the second button, and the rest turn white.
	/// </summary>
	void HighLightCurrentControl(Button[] controlButtons) {
		int curControl = PlayerPrefs.GetInt (GameData.PREFS_PLAYER_CONTROL_SIMUL, GameData.CONTROL_TOUCH_ID);
		if (curControl == GameData.CONTROL_TILT_ID) {
			RCC_Settings.Instance.useAccelerometerForSteering = true;
			RCC_Settings.Instance.useSteeringWheelForSteering = false;
		} else if (curControl == GameData.CONTROL_TOUCH_ID) {
			RCC_Settings.Instance.useAccelerometerForSteering = false;
			RCC_Settings.Instance.useSteeringWheelForSteering = false;
		} else if (curControl == GameData.CONTROL_STEERWHEEL_ID) {
			RCC_Settings.Instance.useAccelerometerForSteering = false;
			RCC_Settings.Instance.useSteeringWheelForSteering = true;
		}

		for (int i = 0; i < controlButtons.Length; i++) {
			if (i == (curControl - 1)) {
				controlButtons [i].image.color = Color.green;
			} else {
				controlButtons [i].image.color = Color.white;
			}
		}
	}

	public void OnTunnelEnter() {
		// Lowers the camera to 4 inside tunnels; OnTunnelExit restores the height saved in
		// DelayAndDo.
		rccCamScript.height = 4f;
	}

	public void OnTunnelExit() {
		rccCamScript.height = initCamHeight;
	}

	/// <summary>
	/// After 1.5 seconds, fades the black panel over about one second, then deactivates it.
	/// </summary>
	IEnumerator FadeOut() {
		yield return new WaitForSeconds (1.5f);

		for (float i = 1; i >= 0; i -= Time.deltaTime * 1f) {
			PanelBlack.GetComponent<CanvasGroup> ().alpha = i;
			yield return null;
		}
		PanelBlack.GetComponent<CanvasGroup> ().alpha = 0f;
		PanelBlack.SetActive (false);
	}

	/// <summary>
	/// Counts the earned-coins label up by one each frame over at most the last 90 coins. 1300
	/// counts from 1210 to 1300, while 100 or less counts from 0.
	/// </summary>
	IEnumerator ResultCoinsEarned() {
		int baseCoins = 0;
		if (coinsEarned > 100)
			baseCoins = coinsEarned - 90;

		labelResCoinsEarned.text = baseCoins + "";
		for (int i = baseCoins; i <= coinsEarned; i++) {
			labelResCoinsEarned.text = i + "";
			yield return null;
		}
	}

	/// <summary>
	/// Ends the controls tutorial: time resumes, and the saved flag makes Start skip the panel next
	/// time.
	/// </summary>
	public void OnCloseControlPanel() {
		PanelControl.SetActive (false);
		Time.timeScale = 1f;
		PlayerPrefs.SetInt ("PREFS_SIMUL_TUTO", 1);
	}

	public void OpenMessagePanel(string msg) {
		labelMessage.text = msg;
		PanelMsg.SetActive (true);
	}

	public void OnCloseMessagePanel() {
		// Closing the intro message sets isReady, which starts MonitorTime's timer.
		isReady = true;
		Time.timeScale = 1f;
		PanelMsg.SetActive (false);
	}

	IEnumerator ShowInitMsg() {
		yield return new WaitForSeconds (0.1f);
		// For example, "Pick up 5 Passengers and drop at the destination in 90 SECS".
		string msg = "Pick up " + TargetBusPassengers + " Passengers and drop at the destination in " + levelTimeInSecs + " SECS";
		OpenMessagePanel (msg);
		PanelLoading.SetActive (false);
	}

	public void IncrementPassengersDroppedCnt() {
		passengersDroppedCnt = passengersDroppedCnt + 1;
		coinsEarned = coinsEarned + 100;
	}

	public void AddBusPassengersPickedCnt(int count) {
		// A pickup adds to both the total picked and those on board; a drop subtracts only from
		// those on board.
		busPassengersPickedCnt = busPassengersPickedCnt + count;
		busOnboardPassengersCnt = busOnboardPassengersCnt + count;
		labelPassengersInfo.text = busPassengersPickedCnt + "/" + TargetBusPassengers;
	}

	public void AddBusPassengersDroppedCnt(int count) {
		busPassengersDroppedCnt = busPassengersDroppedCnt + count;
		busOnboardPassengersCnt = busOnboardPassengersCnt - count;

		// The running reward is replaced by 100 per dropped passenger, e.g. 4 dropped gives 400.
		// ShowResult recomputes it on success.
		coinsEarned = busPassengersDroppedCnt * 100;
	}

	public int GetTotalPassengersCount() {
		return busPassengersPickedCnt;
	}

	public int GetOnboardPassengersCount() {
		return busOnboardPassengersCnt;
	}

	/// <summary>
	/// Must be called every frame, because it sums deltaTime. More than 5 seconds below speed 2
	/// sends the vehicle back to the start through ResetVehiclePos, and any faster moment resets
	/// the count.
	/// </summary>
	public void MonitorIdleReset() {
		if (playerVeh.GetComponent<RCC_CarControllerV3> ().speed <= 2f) {
			idleTimer += Time.deltaTime;
		} else {
			idleTimer = 0;
		}

		if (idleTimer > 5f) {
			idleTimer = 0;
			StartCoroutine (ResetVehiclePos ());
		}
	}

	public MyVehicleProp GetCurrentVehicleProp() {
		return myVehProp;
	}

	public int GetGoodsDeliveredCount() {
		return goodsDeliveredCnt;
	}

	public void IncrementGoodsLoadedCount() {
		goodsLoadedCnt++;
		if (labelPassengersDropped)
			labelPassengersDropped.text = goodsLoadedCnt + string.Empty;
	}

	public void IncrementGoodsDeliveredCount() {
		Debug.Log ("IncrementGoodsDeliveredCount");
		goodsDeliveredCnt = goodsDeliveredCnt + 1;
		if (unloadedGoods)
			unloadedGoods.text = goodsDeliveredCnt + string.Empty;
		if (labelPassengersDropped)
			labelPassengersDropped.text = "0";
	}

	/// <summary>
	/// True once the picked count, not the dropped count, reaches the target, e.g. 5 picked with a
	/// target of 5. Always false when the target is 0.
	/// </summary>
	public bool IsFinalStop() {
		if (TargetBusPassengers > 0 && busPassengersPickedCnt >= TargetBusPassengers) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only the alpha changes; PanelGame stays active.
	/// </summary>
	public void EnableGameUI(bool enable) {
		if (enable) {
			PanelGame.GetComponent<CanvasGroup> ().alpha = 1f;
		} else {
			PanelGame.GetComponent<CanvasGroup> ().alpha = 0;
		}
	}

	/// <summary>
	/// The cut-scene panel and the game HUD are always shown as opposites.
	/// </summary>
	public void ShowCutSceneUI(bool enable) {
		PanelCutScene.SetActive (enable);
		EnableGameUI (!enable); 
	}

	public void ShowParkingProgress(float time) {
		// The bar fills over the parking stay of 3 seconds. A time of 1.5 gives 0.5.
		imgParking.fillAmount = time / ParkingArea.PARKING_STAY_TIME;
	}

	/// <summary>
	/// Level "1" is always unlocked. Any other level must exactly match an entry of the saved list
	/// split on ';', so "2;3" unlocks "3" but not "30".
	/// </summary>
	public bool IsLevelUnlocked(string levelId) {
		if (levelId.Equals ("1"))
			return true;

		string[] unlockedLevels = prefsStateSaver.GetPrefsUnlockedLevels().Split (';');
		if (unlockedLevels.Length > 0) {
			for (int i = 0; i < unlockedLevels.Length; i++) {
				if (unlockedLevels [i].Equals (levelId + string.Empty)) {
					return true;
				}
			}
		}
	
		return false;
	}

	public bool IsContinuePanelActive() {
		return PanelContinue.activeSelf;
	}

	/// <summary>
	/// Runs on a worker thread started by ShowContinuePanel and writes isInternetAvailable. An
	/// empty response counts as offline.
	/// </summary>
	public bool IsInternetConnected() {
		try{
			string htmlCode = GetHtmlFromUri("http://www.google.com");
			if(string.Empty.Equals(htmlCode)){
				isInternetAvailable = false;
				return false;
			}
			isInternetAvailable = true;
			return true;
		}
		catch (IOException) {
			this.isInternetAvailable = false;
			return false;
		}
	}

	/// <summary>
	/// Returns an empty string on any exception or on a status outside 200 to 298. On success it
	/// returns the first 80 characters, and since all 80 slots of cs are appended, with unread ones
	/// as '\0', a successful read is never empty.
	/// </summary>
	public string GetHtmlFromUri(string resource)
	{
		string html = string.Empty;
		HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
		try
		{
			using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
			{
				bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
				if (isSuccess)
				{
					using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
					{
						//We are limiting the array to 80 so we don't have
						//to parse the entire html document
						char[] cs = new char[80];
						sr.Read(cs, 0, cs.Length);
						foreach (char ch in cs)
						{
							html += ch;
						}
					}
				}
			}
		}
		catch
		{
			return string.Empty;
		}
		return html;
	}

	public void PlayHorn() {
		if (sfxObj) {
			SFXManager.instance.PlayHorn (1);
		}
	}

	public void OnDoubleCoinsClicked() {
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
			// In the editor the reward is granted at once; on devices a rewarded video is
			// requested instead.
			OnDoubleCoinsVideoWatched ();
		} else {
			if (plugObj) {
				MyPluginManager.instance.ShowIronsourceRewardedVideo ("RewardDoubleCcins");
			}
		}
	}
	public void OnDoubleCoinsVideoWatched() {
		// ShowResult has already saved coinsEarned once, so saving it again and doubling the shown
		// amount doubles the reward: 1300 saved twice shows 2600. Hiding the button limits the
		// bonus to once per result.
		prefsStateSaver.AddCoins (coinsEarned);
		coinsEarned = coinsEarned * 2;
		labelResCoinsEarned.text = coinsEarned + "";
		UpdateTotalCoinsUI ();
		buttonDblCoins.SetActive (false);
	}

	private void UpdateTotalCoinsUI()
	{
		for (int i = 0; i < allResTotalCoins.Length; i++) {
			allResTotalCoins [i].text = prefsStateSaver.GetPrefsTotalCoins () + "";
		}
	}

	public void OnUnlockAllVehiclesClicked() {
		if (plugObj) {
			MyPluginManager.instance.PurchaseInAppItem ("iap_unlock_all_vehicles");
		}
	}

	public void OnUnlockAllLevelsClicked() {
		if (plugObj) {
			MyPluginManager.instance.PurchaseInAppItem ("iap_unlock_all_levels");
		}
	}

	public void OnRemoveAdsClicked() {
		if (plugObj) {
			MyPluginManager.instance.PurchaseInAppItem ("iap_rem_ads");
		}
	}

	public void OnRemoveAdsSuccessful() {
		// Hides the button and the banner. Start also calls this when the saved flag is set.
		this.buttonRemAds.SetActive (false);
		if (plugObj) {
			MyPluginManager.instance.BannerHide ();
		}
	}

	public void OnUnlockAllVehiclesSuccessful() {
		this.buttonUnlockAllVeh.SetActive (false);
	}

	public void OnUnlockAllLevelsSuccessful() {
		this.buttonUnlockAllLevels.SetActive (false);
	}

	public bool IsVehKinematic() {
		// Lets other scripts tell whether the vehicle is being held by a continue, reset or
		// checkpoint hold.
		return playerVeh.GetComponent<Rigidbody> ().isKinematic;
	}

	public void UpdateCheckPoint() {
		// Moves to the next entry of CheckPoints. HoldOnVeh indexes with this value directly, so
		// it must stay below CheckPoints.Length.
		lastCheckPointIndex++;
		Debug.Log ("lastCheckPointIndex=" + lastCheckPointIndex);
	}

	public void VehicleBursted() {
		// Update reacts by showing the "WASTED!" failure directly, with no continue panel.
		isVehicleBursted = true;
	}

	public void OnExtraTimeVideoClicked() {
		if (Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.OSXEditor) {

			OnExtraTimeVideoWatched ();
		} else {
			if (plugObj) {
				MyPluginManager.instance.ShowIronsourceRewardedVideo ("ExtraTime");
			}
		}
			
	}

	public void OnExtraTimeVideoWatched() {
		// Restarts the timer and adds 20 seconds to the level time, so a 90-second level becomes a
		// fresh 110-second run. Closing the message panel then sets isReady and resumes time.
		gameTimer = 0f;
		levelTimeInSecs = levelTimeInSecs + 20f;
		this.OnCloseMessagePanel ();
	}
}
