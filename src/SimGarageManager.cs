/*
 * Shows the player's vehicles of one type in a garage, one at a time, and handles unlocking them
 * and the settings panel. The shown vehicle is a prefab loaded from Resources by type folder and
 * id, and playerVeh and currentVehId together hold the current choice. Unlock state is read from
 * and written to PrefsStateSaver: coins buy one vehicle, and a shortfall or a locked Next opens
 * the in-app "unlock all" purchase. Start reads preferences, shows the saved vehicle and then sets
 * the buttons from the unlock state. The settings panel saves the volume and control-scheme
 * choices to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SimGarageManager : MonoBehaviour {

	private int curItemCode = -1;
	public MyVehicleProp.VehicleType vehicleType;
	float myVolBGM = 1.0f;

	[SerializeField]
	public GameObject playerVehRef;
	private GameObject playerVeh;
	private MyVehicleProp curVehProp;
	[SerializeField] 
	private int currentVehId;
	/// <summary>
	/// Vehicle ids run from 1 to this count, and the browsing wrap and the unlock loops all depend
	/// on it.
	/// </summary>
	public static int TOTAL_VEHICLES = 5;

	public GameObject PanelUnlockPopup;
	public GameObject PanelNotEnoughPopup;
	public GameObject PanelUnlockAllPopup;

	public GameObject NextButton;
	public Text vehPrice;
	public Text labelUnlockAmt;
	public GameObject VehUnlockButton;

	public GameObject VehUnnlockAllButton;
	public GameObject UnlockAllButton;

	public Text labelTotCash;

	// Level indication Details
	public Text LevelNo;
	GameObject bgmObj;
	GameObject sfxObj;
	GameObject plugObj;

	private PrefsStateSaver prefsStateSaver;

	public bl_CameraOrbit OrbitCam;

	public GameObject settingsPanel;
	public Slider sfxVolumeSlider;
	public Slider bgmVolumeSlider;
	public Button[] controlButtons;

	void Start() {
		// The tagged objects are only checked for presence, and each one guards calls to its
		// manager's static instance, so the garage still works in a scene that lacks them.
		bgmObj = GameObject.FindGameObjectWithTag ("bgm");
		sfxObj = GameObject.FindGameObjectWithTag ("sfx");
		plugObj = GameObject.FindGameObjectWithTag ("plug");
		myVolBGM =PlayerPrefs.GetFloat ("PREFS_BGM_VOL", 1.0f);
		prefsStateSaver = new PrefsStateSaver ();

		if (plugObj) {
			MyPluginManager.instance.BannerHide ();
		}

		if (sfxVolumeSlider) {
			sfxVolumeSlider.value = PlayerPrefs.GetFloat ("PREFS_SFX_VOL", 1.0f);
		}
		if (bgmVolumeSlider) {
			bgmVolumeSlider.value = PlayerPrefs.GetFloat ("PREFS_BGM_VOL", 1.0f);
		}

		// Music that is already playing from an earlier scene is left running rather than
		// restarted.
		if (bgmObj && !BGMManager.instance.isPlaying ()) {
			BGMManager.instance.SetVolume (myVolBGM);
			BGMManager.instance.PlayGameIntroLoop ();
		}

		labelTotCash.text = prefsStateSaver.GetPrefsTotalCoins ().ToString();

		// This must run before InitVehiclesUnlockStatus, which may then show Next or the
		// unlock-all popup over the state that the spec load set.
		LoadLastSelectedVeh ();
		InitVehiclesUnlockStatus ();
	}

	public void OnBackButtonClicked()
	{
		SceneManager.LoadScene ("SceneLoadingHome");
	}

	public void OnNextButtonClicked()
	{
		if (sfxObj) {
			SFXManager.instance.PlayButton ();
		}

		// A locked vehicle cannot be taken to the level scene, so the purchase flow opens instead.
		if (this.IsVehicleUnlocked (currentVehId.ToString())) {
			prefsStateSaver.SetCurVehId (currentVehId);
			SceneManager.LoadScene ("SceneLevels");
		} else {
			OnUnlockAllVehiclesButtonClicked ();
		}
	}

	void LoadLastSelectedVeh() {
		int curVehId = prefsStateSaver.GetPrefsCurVehId ();
		if (vehicleType == MyVehicleProp.VehicleType.Auto) {
			// The path is made from the folder, the prefix and the id, so id 3 of type Truck loads
			// "Truck/PlayerTruck3".
			playerVeh = Object.Instantiate (Resources.Load ("Auto/PlayerAuto" + curVehId)) as GameObject;
		}
		else if (vehicleType == MyVehicleProp.VehicleType.Taxi) {
			playerVeh = Object.Instantiate (Resources.Load ("Taxi/PlayerTaxi" + curVehId)) as GameObject;
		}
		else if (vehicleType == MyVehicleProp.VehicleType.Truck) {
			playerVeh = Object.Instantiate (Resources.Load ("Truck/PlayerTruck" + curVehId)) as GameObject;
		}
		else if (vehicleType == MyVehicleProp.VehicleType.Bus) {
			playerVeh = Object.Instantiate (Resources.Load ("Bus/PlayerBus" + curVehId)) as GameObject;
		}
		playerVeh.transform.position = playerVehRef.transform.position;
		playerVeh.transform.localRotation = playerVehRef.transform.rotation;

		PickupVehicle p = playerVeh.GetComponent<PickupVehicle> ();
		// Turned off so the displayed vehicle does not run its pickup behaviour in the garage.
		p.enabled = false;

		currentVehId = curVehId;
		LoadCurrentVehSpecs (currentVehId);
	}

	void SetVehiclePos(MyVehicleProp curVehProp) {
		if (curVehProp.vehicleType == MyVehicleProp.VehicleType.Auto) {
			OrbitCam.Distance = 5;
			OrbitCam.DistanceClamp = new Vector2 (OrbitCam.Distance, OrbitCam.Distance);

			playerVeh.transform.position = new Vector3 (170f, -1.6f, 97f);
			playerVeh.transform.rotation = playerVehRef.transform.rotation;
		}
		else if (curVehProp.vehicleType == MyVehicleProp.VehicleType.Taxi) {
			OrbitCam.Distance = 5;
			OrbitCam.DistanceClamp = new Vector2 (OrbitCam.Distance, OrbitCam.Distance);
			playerVeh.transform.position = new Vector3 (170f, -0.82f, 97f);
			playerVeh.transform.rotation = playerVehRef.transform.rotation;
		}
		else if (curVehProp.vehicleType == MyVehicleProp.VehicleType.Truck) {
			OrbitCam.Distance = 7;
			OrbitCam.DistanceClamp = new Vector2 (OrbitCam.Distance, OrbitCam.Distance);
			playerVeh.transform.position = new Vector3 (170f, -0.52f, 97f);
			playerVeh.transform.rotation = playerVehRef.transform.rotation;
		}
		else if (curVehProp.vehicleType == MyVehicleProp.VehicleType.Bus) {
			OrbitCam.Distance = 18;
			OrbitCam.DistanceClamp = new Vector2 (OrbitCam.Distance, OrbitCam.Distance);
			playerVeh.transform.position = new Vector3 (170f, -0.52f, 97f);
			playerVeh.transform.rotation = playerVehRef.transform.rotation;
		}
	}

	public void LoadNextVeh() {
		if (sfxObj) {
			SFXManager.instance.PlayButton ();
		}

		// Ids wrap around: from 5 this goes to 1.
		if (currentVehId < TOTAL_VEHICLES) {
			currentVehId++;
		} else {
			currentVehId = 1;
		}

		// The old vehicle is destroyed first so that only one model is on show.
		if(playerVeh != null)
		{
			GameObject.Destroy(playerVeh);
		}

		if (vehicleType == MyVehicleProp.VehicleType.Auto) {
			playerVeh = Object.Instantiate (Resources.Load ("Auto/PlayerAuto" + currentVehId)) as GameObject;
		}
		else if (vehicleType == MyVehicleProp.VehicleType.Taxi) {
			playerVeh = Object.Instantiate (Resources.Load ("Taxi/PlayerTaxi" + currentVehId)) as GameObject;
		}
		else if (vehicleType == MyVehicleProp.VehicleType.Truck) {
			playerVeh = Object.Instantiate (Resources.Load ("Truck/PlayerTruck" + currentVehId)) as GameObject;
		}
		else if (vehicleType == MyVehicleProp.VehicleType.Bus) {
			playerVeh = Object.Instantiate (Resources.Load ("Bus/PlayerBus" + currentVehId)) as GameObject;
		}
		playerVeh.transform.position = playerVehRef.transform.position;
		playerVeh.transform.rotation = playerVehRef.transform.rotation;

		LoadCurrentVehSpecs (currentVehId);
	}

	public void LoadPrevVeh() {
		if (sfxObj) {
			SFXManager.instance.PlayButton ();
		}

		// Ids wrap backward: from 1 this goes to TOTAL_VEHICLES.
		if (currentVehId > 1) {
			currentVehId--;
		} else {
			currentVehId = TOTAL_VEHICLES;
		}

		if(playerVeh != null)
		{
			GameObject.Destroy(playerVeh);
		}

		if (vehicleType == MyVehicleProp.VehicleType.Auto) {
			playerVeh = Object.Instantiate (Resources.Load ("Auto/PlayerAuto" + currentVehId)) as GameObject;
		}
		else if (vehicleType == MyVehicleProp.VehicleType.Taxi) {
			playerVeh = Object.Instantiate (Resources.Load ("Taxi/PlayerTaxi" + currentVehId)) as GameObject;
		}
		else if (vehicleType == MyVehicleProp.VehicleType.Truck) {
			playerVeh = Object.Instantiate (Resources.Load ("Truck/PlayerTruck" + currentVehId)) as GameObject;
		}
		else if (vehicleType == MyVehicleProp.VehicleType.Bus) {
			playerVeh = Object.Instantiate (Resources.Load ("Bus/PlayerBus" + currentVehId)) as GameObject;
		}
		playerVeh.transform.position = playerVehRef.transform.position;
		playerVeh.transform.rotation = playerVehRef.transform.rotation;

		LoadCurrentVehSpecs (currentVehId);
	}

	/// <summary>
	/// Freezes the shown vehicle by disabling its driving and pickup components and making its
	/// rigidbody kinematic, then sets the price text and buttons by unlock state. When unlocked,
	/// Next shows and the unlock button hides. When locked, the unlock button shows.
	/// </summary>
	void LoadCurrentVehSpecs(int vehId) {
		curVehProp = playerVeh.GetComponent<MyVehicleProp> ();

		RCC_CarControllerV3 raceVeh = playerVeh.GetComponent<RCC_CarControllerV3> ();
		raceVeh.enabled = false;

		PickupVehicle p = playerVeh.GetComponent<PickupVehicle> ();
		p.enabled = false;

		Rigidbody rigObj = playerVeh.GetComponent<Rigidbody> ();
		rigObj.isKinematic = true;

		if (this.IsVehicleUnlocked (vehId.ToString())) {
			vehPrice.text = "" + curVehProp.price;
			NextButton.SetActive (true);
			VehUnlockButton.SetActive (false);
		} else {
			vehPrice.text = "" + curVehProp.price;
			VehUnlockButton.SetActive (true);
		}
	}

	public void OnUnlockVehicleClicked()
	{
		if (sfxObj) {
			SFXManager.instance.PlayButton ();
		}

		int totCash = prefsStateSaver.GetPrefsTotalCoins ();
		// The price comes from the object tagged Player and not from the playerVeh field.
		GameObject playerVeh = GameObject.FindGameObjectWithTag ("Player");
		int price = playerVeh.GetComponent<MyVehicleProp> ().price;

		// Enough coins goes to UnlockVehicle, and too few goes to the in-app purchase.
		if (price <= totCash) {
			UnlockVehicle ();
		} else {
			OnUnlockAllVehiclesButtonClicked ();
		}
	}

	/// <summary>
	/// Checks the price against the coins again on its own, so a direct call cannot spend more than
	/// the balance. When it succeeds, it deducts the coins, refreshes the label, swaps the buttons
	/// and adds the vehicle id to the unlocked list.
	/// </summary>
	public void UnlockVehicle()
	{
		if (sfxObj) {
			SFXManager.instance.PlayButton ();
		}

		int totCash = prefsStateSaver.GetPrefsTotalCoins ();
		GameObject playerVeh = GameObject.FindGameObjectWithTag ("Player");
		int price = playerVeh.GetComponent<MyVehicleProp> ().price;

		if (price <= totCash) {
			prefsStateSaver.DeductCoins (price);

			labelTotCash.text = prefsStateSaver.GetPrefsTotalCoins().ToString();
			VehUnlockButton.SetActive (false);
			NextButton.SetActive (true);

			prefsStateSaver.UpdateVehicles(playerVeh.GetComponent<MyVehicleProp>().vehId);
		}
	}

	void InitVehiclesUnlockStatus() {
		// The unlock-all flag is a stored string matched case-insensitively against "true".
		if (prefsStateSaver.GetPrefsAllVehiclesValue ().ToLower ().Equals ("true")) {
			UnlockAllVehicles ();
		} else {
			int unlockCnt = 0;
			for (int idx = 0; idx < TOTAL_VEHICLES; idx++) {
				if (IsVehicleUnlocked ((idx + 1).ToString())) {
					unlockCnt++;
				}
			}
			// Only when every id from 1 to TOTAL_VEHICLES is unlocked is the unlock-all button
			// hidden.
			if (unlockCnt == TOTAL_VEHICLES) {
				NextButton.SetActive (true);
				VehUnnlockAllButton.SetActive (false);
			}
			// Random.Range(0, 10) gives 0 to 9, so values 0 to 4 (half the cases) show the popup
			// while the unlock-all button is still visible.
			if (VehUnnlockAllButton.activeSelf && Random.Range (0, 10) < 5) {
				ShowUnlockAllSuddenPopup ();
			}
		}
	}
		
	/// <summary>
	/// Vehicle "1" is always unlocked. The others are checked by exact match against the saved
	/// ';'-separated list, so with "2;4" the id "4" is unlocked, "3" is not, and "2" would not
	/// match "12".
	/// </summary>
	public bool IsVehicleUnlocked(string vehId) {
		if (vehId.Equals ("1")) {
			return true;
		}

		string unlockedVehicles = prefsStateSaver.GetPrefsUnlockedVehicles();
		string[] vehList = unlockedVehicles.Split (';');
		if (vehList.Length > 0) {
			for (int idx = 0; idx < vehList.Length; idx++) {
				if (vehList [idx].Equals (vehId + string.Empty)) {
					return true;
				}
			}
		}
		return false;
	}
		
	public void UnlockAllVehicles() {
		// Starts at idx 1 so ids 2 to TOTAL_VEHICLES are recorded, and id 1 needs no entry.
		for (int idx = 1; idx < TOTAL_VEHICLES; idx++) {
			prefsStateSaver.UpdateVehicles(idx+1);
		}

		VehUnlockButton.SetActive (false);
		VehUnnlockAllButton.SetActive (false);
		NextButton.SetActive (true);

		CloseUnlockAllSuddenPopup ();
	}

	public void CloseUnlockPopPanel()
	{
		PanelUnlockPopup.SetActive(false);
	}

	public void CloseNotEnoughPopPanel()
	{
		PanelNotEnoughPopup.SetActive (false);
	}

	public void OnUnlockAllVehiclesButtonClicked()
	{
		if (plugObj) {
			// The purchase is only requested when the plugin object exists in the scene.
			MyPluginManager.instance.PurchaseInAppItem ("iap_unlock_all_vehicles");
		}
	}

	public void SFXVolumeChange() {
		if (sfxObj) {
			SFXManager.instance.SetVolume (sfxVolumeSlider.value);
		}
		// The value is saved even when no SFX manager is present, so later scenes still read it.
		PlayerPrefs.SetFloat ("PREFS_SFX_VOL", sfxVolumeSlider.value);
	}

	public void BGMVolumeChange() {
		if (bgmObj) {
			BGMManager.instance.SetVolume (bgmVolumeSlider.value);
		}
		// Writes the same key that BGMManager and Start read at load.
		PlayerPrefs.SetFloat ("PREFS_BGM_VOL", bgmVolumeSlider.value);
	}

	public void OnSettingsButtonClicked() {
		settingsPanel.SetActive (true);
	}

	public void OnSettingsClosedClickedClicked() {
		settingsPanel.SetActive (false);
	}

	public void SetPlayerControl(int ctrlID) {
		if (sfxObj) {
			SFXManager.instance.PlayButton ();
		}

		PlayerPrefs.SetInt (GameData.PREFS_PLAYER_CONTROL_SIMUL, ctrlID);
		HighLightCurrentControl (controlButtons);
	}

	/// <summary>
	/// Control ids are 1-based while buttons are 0-based: with id 2 stored, controlButtons[1] turns
	/// green and the rest white. When nothing is stored, the touch control id is used.
	/// </summary>
	void HighLightCurrentControl(Button[] controlButtons) {
		int curCtrlId = PlayerPrefs.GetInt (GameData.PREFS_PLAYER_CONTROL_SIMUL, GameData.CONTROL_TOUCH_ID);
		for (int idx = 0; idx < controlButtons.Length; idx++) {
			if (idx == curCtrlId - 1) {
				controlButtons [idx].image.color = Color.green;
			} else {
				controlButtons [idx].image.color = Color.white;
			}
		}
	}

	public void ShowUnlockAllSuddenPopup() {
		PanelUnlockAllPopup.SetActive (true);
	}

	public void CloseUnlockAllSuddenPopup() {
		PanelUnlockAllPopup.SetActive (false);
	}
}
