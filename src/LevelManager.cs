/*
 * Drives the level-select screen by reading saved coins and unlock state, marking each level
 * button locked or unlocked, and sending taps on locked levels to the unlock-all purchase. Start
 * hides the banner and starts music only when those manager objects exist in the scene. It then
 * either unlocks every level or just refreshes the buttons, depending on the saved flag.
 * Refreshing the buttons can randomly pop up the unlock-all offer.
 */
using UnityEngine.UI;
using UnityEngine;

using UnityEngine.SceneManagement;
public class LevelManager : MonoBehaviour
{
	public GameObject[] levelButtons;
	public Text labelTotCash;

	/// <summary>
	/// Must not exceed levelButtons.Length, since InitLevelsUnlockStatus indexes one button per
	/// level.
	/// </summary>
	public static int TOTAL_LEVELS = 10;

	private GameObject bgmObj;

	private GameObject plugObj;

	private float myVolBGM = 1;

	public GameObject PanelUnlockAll;
	
	public GameObject UnlockAllButton;

	private PrefsStateSaver prefsStateSaver;

	void Start ()
	{

		bgmObj = GameObject.FindGameObjectWithTag ("bgm");

		plugObj = GameObject.FindGameObjectWithTag ("plug");

		myVolBGM = PlayerPrefs.GetFloat ("PREFS_BGM_VOL", 1);

		prefsStateSaver = new PrefsStateSaver();

		int totCash = prefsStateSaver.GetPrefsTotalCoins ();

		labelTotCash.text = totCash.ToString ();

		if (plugObj) {
			MyPluginManager.instance.BannerHide();
		}

		if (bgmObj) {
			if (!BGMManager.instance.isPlaying ()) {
				BGMManager.instance.SetVolume (myVolBGM);
				BGMManager.instance.PlayGameIntroLoop ();
			}
		}
		
		string lockAllStatus = prefsStateSaver.GetPrefsAllLevelsUnlockValue ();

		// The saved flag is compared case-insensitively, so "True" or "TRUE" also unlock
		// everything.
		if (lockAllStatus.ToLower().Equals ("true")) {
			UnlockAllLevels ();
		} else {
			InitLevelsUnlockStatus ();		
		}
	}

	public void OnBackButtonClicked ()
	{
			SceneManager.LoadScene("SceneLoadingGarage");
	}

	public void OnLevelSelected (int levelNum)
	{
		bool unlockStat = IsLevelUnlocked(levelNum.ToString());
		if (unlockStat) {
			prefsStateSaver.SetCurLevel (levelNum);
			SceneManager.LoadScene ("SceneLoadingLevel");
		}
		else {
			// Tapping a locked level starts the unlock-all purchase instead of loading the level.
			OnUnlockAllButtonClicked ();
		}
	}
	
	public void OnUnlockAllButtonClicked ()
	{
		if (plugObj) {			
			MyPluginManager.instance.PurchaseInAppItem ("iap_unlock_all_levels");
		}
	}

	public bool IsLevelUnlocked (string levelId)
	{
		// Level 1 is always playable, even with no saved entry.
		if (levelId.Equals ("1")) {
			return true;
		}
		

		string unLockLevels = prefsStateSaver.GetPrefsUnlockedLevels ();

		// Unlocked levels are stored as a semicolon-separated list of ids, for example "1;2;5". An
		// id matches only on exact text, so "2" does not match "12".
		string[] levels = unLockLevels.Split (';');

		if (levels.Length > 0) {
			for (int i = 0; i < levels.Length; i++) {
				if (levels [i].Equals (levelId + string.Empty)) {
					return true;
				}
			}
		}
		return false;
	}

	public void UnlockAllLevels ()
	{
		for (int i = 1; i <= TOTAL_LEVELS; i = i + 1) {
			prefsStateSaver.UpdateLevels (i);
		}

		InitLevelsUnlockStatus ();
	
		UnlockAllButton.SetActive(false);
		
		CloseUnlockAllSuddenPopup ();
	}
	
	
	public void OnMoreLevelsButtonClicked (string url)
	{
			Application.OpenURL(url);
			
	}
		
	void InitLevelsUnlockStatus ()
	{
		int unlockedStatusCount = 0;
		
		for (int i = 0; i < TOTAL_LEVELS; i = i + 1) {
			
			Transform levelTextTransform = levelButtons [i].transform.Find("Text_LevelName");
			levelTextTransform.GetComponent<Text>().text =  "LEVEL " + (i+1);
			
			if (IsLevelUnlocked ((i + 1).ToString ())) {
				Transform imageLockTransform = levelButtons [i].transform.Find("Image_Lock");
				imageLockTransform.gameObject.SetActive(false);
				unlockedStatusCount = unlockedStatusCount + 1;
			}
			else {
				Transform imageLockTransform = levelButtons [i].transform.Find("Image_Lock");
				imageLockTransform.gameObject.SetActive(true);
			}
		}
		
		if(unlockedStatusCount == TOTAL_LEVELS)
		{
			UnlockAllButton.SetActive(false);
		}
		
		//Sudden Unlock All Levels Offer
		if(UnlockAllButton.activeSelf){
			// The integer Random.Range excludes its upper bound, so tenNum is 0 to 9 and values 0
			// to 4 show the offer. That gives a 50% chance each time the buttons refresh while the
			// button is visible.
			int tenNum = Random.Range(0,10);
			
			if(tenNum < 5)
			{
				ShowUnlockAllSuddenPopup();
			}
		}
		
	}
	
	public void ShowUnlockAllSuddenPopup ()
	{
		PanelUnlockAll.SetActive(true);
	}
	
	public void CloseUnlockAllSuddenPopup ()
	{
		PanelUnlockAll.SetActive(false);
	}
}
