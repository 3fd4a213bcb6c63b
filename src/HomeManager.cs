/*
 * Drives the home menu. On Start it reads saved volumes, coins, control choice and the first-run
 * flag from PlayerPrefs, starts music and banner ads, requests ad campaign data through the client
 * object, and spawns the last chosen vehicle at a marker. Each call into the music, sound or
 * plugin manager singletons is guarded by the matching tagged object, so the menu still runs in a
 * scene without them. Button handlers toggle panels, write settings back to PlayerPrefs and keep
 * the coin label in step with PrefsStateSaver. The first-run state decides whether the welcome
 * bonus panel or the delayed ad panel appears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Every public panel, text, slider and RefPos must be assigned in the inspector, since Start and
/// the handlers use them without null checks.
/// </summary>
public class HomeManager : MonoBehaviour {

    /* UI panels */
    public GameObject PanelExit;
    public GameObject PanelSettings;
    public GameObject PanelCredits;
    public GameObject PanelPurchase;
    public GameObject PanelWelcomeBonus;
    public GameObject PanelAd;

    /* scene references */
    public GameObject RefPos;
    public Text txtVersion;
    public Text txtRewardMsg;
    public Text txtCoins;
    public Slider sfxVolumeSlider;
    public Slider bgmVolumeSlider;
    /// <summary>
    /// Button index i stands for control ID i + 1, and HighLightCurrentControl relies on that
    /// order.
    /// </summary>
    public Button[] controlButtons;

    /* private GameObjects */
    private GameObject bgmObj;
    private GameObject sfxObj;
    private GameObject plugObj;
    private GameObject prefsObj;

    /* constant */
    private const int WELCOME_BONUS = 1000;

    /* local variables */
    private bool isBonusCollected;
    private PrefsStateSaver prefsStateSaver;
    private GameObject clientObj;
    private ClientManager clientManager;

    /* vehicle */
    public MyVehicleProp.VehicleType vehicleType;
    /// <summary>
    /// Set by LoadLastSelectedVeh, and stays null if vehicleType matches none of the four handled
    /// types.
    /// </summary>
    private GameObject playerVeh;

    /* ad urls */
    private string adURL = "https://play.google.com/store/apps/details?id=com.example.sportsgame";
    private string fbURL = "https://www.facebook.com/ExampleGamePage";

    // Use this for initialization
    void Start () {

        txtVersion.text = "Version " + Application.version;

        // Created before anything reads coins or the vehicle ID, because the coin label and
        // LoadLastSelectedVeh both depend on it.
        prefsStateSaver = new PrefsStateSaver();

        // A tag lookup returns null when no such object is in the scene, and the later checks on
        // these fields skip music, sound, plugin and network work in that case.
        bgmObj = GameObject.FindGameObjectWithTag("bgm");
        sfxObj = GameObject.FindGameObjectWithTag("sfx");
        plugObj = GameObject.FindGameObjectWithTag("plug");

        clientObj = GameObject.FindGameObjectWithTag("client_manager");

        /* Play BGM */
        if (bgmObj && !BGMManager.instance.isPlaying())
        {
            // Skipped when music is already playing, so returning to the menu does not restart the
            // loop.
            BGMManager.instance.PlayGameIntroLoop();
        }

        /* Show banner ad */
        if (plugObj)
        {
            MyPluginManager.instance.BannerShow();
            MyPluginManager.instance.LoadIronsourceInterstitialAd();
        }

        if (clientObj) {
            // clientManager is only assigned here, so FetchAdCampaigns and the connectivity check
            // below see null when no client object exists.
            clientManager = clientObj.GetComponent<ClientManager>();
            FetchAdCampaigns();
        }

        // Both sliders default to full volume (1) when nothing has been saved yet.
        sfxVolumeSlider.value = PlayerPrefs.GetFloat("PREFS_SFX_VOL", 1f);

        bgmVolumeSlider.value = PlayerPrefs.GetFloat("PREFS_BGM_VOL", 1f);

        /* Show welcome bonus */
        int isFirstTime = PlayerPrefs.GetInt("PREFS_IS_FIRSTTIME", 0);
        // 0 is the default for a key never written, so every launch before the bonus is collected
        // counts as a first run; OnWelcomeBonusCollectClicked writes 1.
        if (isFirstTime == 0)
        {
            isBonusCollected = false;
            ShowWelcomeBonusPanel();
        }
        else {
            isBonusCollected = true;
            // The ad panel appears only for returning players whose client manager reports a
            // connection at this moment.
            if (clientManager != null && clientManager.IsInternetConnected())
            {
                /* Show ad for client */
                StartCoroutine(DelayAndShowAd());
            }
        }

        /* Update coins */
        txtCoins.text = prefsStateSaver.GetPrefsTotalCoins().ToString();

        /* Display player control selection */
        HighLightCurrentControl(controlButtons);

        /* load last selected vehicle */
        LoadLastSelectedVeh();

    }

    // Update is called once per frame
    void Update () {

        /* To exit the game with ANDROID BACK button. */
        if (Input.GetKey(KeyCode.Escape))
        {
            // GetKey is true on every frame the key is held, so this runs repeatedly; activating
            // an already active panel changes nothing.
            OnExitButtonClicked();
        }
    }

    IEnumerator DelayAndShowAd()
    {
        // WaitForSeconds uses scaled time, so the 1.5 second delay stretches if Time.timeScale is
        // below 1.
        yield return new WaitForSeconds(1.5f);

        /* Show Home Screen ad */
        ShowAdPanel();
    }


    void LoadLastSelectedVeh()
    {
        // The saved ID becomes a numeric suffix on a Resources path; for example, ID 3 with Taxi
        // loads Taxi/PlayerTaxi3, and a missing prefab makes Instantiate throw.
        int curVehId = prefsStateSaver.GetPrefsCurVehId();

        if (vehicleType == MyVehicleProp.VehicleType.Auto)
        {
            playerVeh = Instantiate(Resources.Load("Auto/PlayerAuto" + curVehId)) as GameObject;
        }
        else if (vehicleType == MyVehicleProp.VehicleType.Taxi)
        {
            playerVeh = Instantiate(Resources.Load("Taxi/PlayerTaxi" + curVehId)) as GameObject;
        }
        else if (vehicleType == MyVehicleProp.VehicleType.Truck)
        {
            playerVeh = Instantiate(Resources.Load("Truck/PlayerTruck" + curVehId)) as GameObject;
        }
        else if (vehicleType == MyVehicleProp.VehicleType.Bus)
        {
            playerVeh = Instantiate(Resources.Load("Bus/PlayerBus" + curVehId)) as GameObject;
        }

        // The vehicle is created without a parent, so assigning the RefPos world rotation to
        // localRotation gives the same world rotation.
        playerVeh.transform.position = RefPos.transform.position;
        playerVeh.transform.localRotation = RefPos.transform.rotation;

        // Turning off PickupVehicle stops that script from receiving updates on this display copy;
        // every vehicle prefab needs that component or this line throws.
        playerVeh.GetComponent<PickupVehicle>().enabled = false;
    }


    public void OnRateButtonClicked()
    {
        // Builds a store deep link from the app's own identifier.
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    public void OnExitButtonClicked() {

        PanelExit.SetActive(true);
    }

    public void OnExitYesButtonClicked() {
        Application.Quit();
    }

    public void OnExitNoButtonClicked() {
        PanelExit.SetActive(false);
    }

    public void OnSettingsButtonClicked() {
        PanelSettings.SetActive(true);
    }

    public void OnSettingsCloseButtonClicked () {
        PanelSettings.SetActive(false);
    }

    public void OnCreditsButtonClicked() {
        PanelCredits.SetActive(true);
    }

    public void OnCreditsCloseButtonClicked () {
        PanelCredits.SetActive(false);
    }

    public void OnNoUnlockButtonClicked()
    {
        PanelPurchase.SetActive(false);
    }

    public void OnYesUnlockButtonClicked()
    {
        // The panel closes whether or not a purchase was started.
        if (plugObj) {
            MyPluginManager.instance.PurchaseInAppItem("iap_unlock_all");
        }
        PanelPurchase.SetActive(false);
    }


    public void OnMoreGamesButtonClicked() {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
    }

    public void OnAdGameButtonClicked(string url) {
        Application.OpenURL(url);

        if (plugObj)
        {
            MyPluginManager.instance.GoogleAnalyticsTrackThisEvent("APP INSTALL", url, "success");
        }
    }

    /* load the garage screen */
    public void LoadGarage(int mode) {

        // Mode 1 is always allowed, while mode 2 needs PREFS_ALL_LEVELS_COMPLETED set to 1,
        // otherwise the unlock offer opens instead; other values do nothing.
        if (mode == 1) {
            // The mode is saved before the scene change so the loading scene and those after it
            // can read it.
            PlayerPrefs.SetInt("PREFS_SELECTED_GAMEMODE", mode);
            SceneManager.LoadScene("SceneLoadingGarage");

        } else if (mode == 2) {

            int isCompleted = PlayerPrefs.GetInt("PREFS_ALL_LEVELS_COMPLETED", 0);
            if (isCompleted == 1) {

                PlayerPrefs.SetInt("PREFS_SELECTED_GAMEMODE", mode);
                SceneManager.LoadScene("SceneLoadingGarage");
            } else {
                PanelPurchase.SetActive(true);
            }
        }
    }

    /* controls */
    public void SetPlayerControl(int ctrlID) {

        if (sfxObj) {
            SFXManager.instance.PlayButton();
        }

        // The ID is stored as given, then the highlight is redrawn from the stored value.
        PlayerPrefs.SetInt(GameData.PREFS_PLAYER_CONTROL_SIMUL, ctrlID);

        /* Display player control highlight */
        HighLightCurrentControl(controlButtons);
    }

    private void HighLightCurrentControl(Button[] controlButtons)
    {
        /* Get player control prefrence */
        int curCtrl = PlayerPrefs.GetInt(GameData.PREFS_PLAYER_CONTROL_SIMUL, GameData.CONTROL_TOUCH_ID);

        // Control IDs are 1-based: with curCtrl 2, index 1 turns green and all others white, and
        // an ID outside 1 to Length leaves every button white.
        for (int i = 0; i < controlButtons.Length; i++)
        {
            /* Highlight current control */
            if (i == (curCtrl - 1))
            {
                controlButtons[i].image.color = Color.green;
            }
            else {
                controlButtons[i].image.color = Color.white;
            }
        }
    }



    /* updates sfx volume */
    public void SFXVolumeChange() {

        // Live volume changes only when the sound object exists, but the value is always saved so
        // the slider shows it on the next Start.
        if (sfxObj) {
            SFXManager.instance.SetVolume(sfxVolumeSlider.value);
        }

        /* Set sfx volume */
        PlayerPrefs.SetFloat("PREFS_SFX_VOL", sfxVolumeSlider.value);
    }

    /* updates bgm volume */
    public void BGMVolumeChange() {

        if (bgmObj) {
            BGMManager.instance.SetVolume(bgmVolumeSlider.value);
        }

        /* set bgm volume */
        PlayerPrefs.SetFloat("PREFS_BGM_VOL", bgmVolumeSlider.value);
    }

    public void OnRewardWatchVideoClicked()
    {
        // In the editor the video step is skipped and the reward is granted at once.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
            OnRewardWatchVideoCompleted();
            return;
        }

        if (plugObj)
        {
            // No coins are added here; they are added only when OnRewardWatchVideoCompleted runs.
            MyPluginManager.instance.ShowIronsourceRewardedVideo("RewardCoins");
        }
    }

    public void OnRewardWatchVideoCompleted()
    {
        /* Ad completed. Now award coins */
        AddCoins(200);

        // Reuses the welcome panel for the reward message; isBonusCollected is unchanged, so on a
        // first run its collect button still grants the welcome bonus.
        ShowWelcomeBonusPanel("Congratulations! You have earned 200 Coins for FREE...");
    }

    public void AddCoins(int coins)
    {
        // PrefsStateSaver holds the total, and the label is re-read from it instead of being added
        // to locally.
        prefsStateSaver.AddCoins(coins);

        /* update coins */
        txtCoins.text = prefsStateSaver.GetPrefsTotalCoins().ToString();
    }

    public void ShowWelcomeBonusPanel()
    {
        PanelWelcomeBonus.SetActive(true);
    }

    public void ShowWelcomeBonusPanel(string msg)
    {
        // The message is shown in upper case, while the parameterless overload keeps whatever text
        // the label already has.
        txtRewardMsg.text = msg.ToUpper();
        PanelWelcomeBonus.SetActive(true);
    }

    public void CloseWelcomeBonusPanel()
    {
        PanelWelcomeBonus.SetActive(false);
    }

    public void OnAdClicked()
    {
        Application.OpenURL(adURL);
    }

    public void ShowAdPanel()
    {
        PanelAd.SetActive(true);
    }

    public void OnCloseAdPanelClicked()
    {
        PanelAd.SetActive(false);
    }

    public void OnWelcomeBonusCollectClicked()
    {

        if (sfxObj)
        {
            SFXManager.instance.PlayButton();
        }

        // This guard stops a second grant within a session, and the saved flag stops it across
        // launches.
        if (!isBonusCollected)
        {
            /* Update coins */
            prefsStateSaver.AddCoins(WELCOME_BONUS);

            /* 1 => remove first time user */
            PlayerPrefs.SetInt("PREFS_IS_FIRSTTIME", 1);

            /* Update coins textfield */
            txtCoins.text = prefsStateSaver.GetPrefsTotalCoins().ToString();

            /* set bonus collected */
            isBonusCollected = true;

            CloseWelcomeBonusPanel();
        }
        else {
            CloseWelcomeBonusPanel();
        }
    }

    private void FetchAdCampaigns()
    {
        /* create FetchAdCampaigns object */
        ClientManager.FetchAdCampaigns tmpDataObj = new ClientManager.FetchAdCampaigns();
        tmpDataObj.user_id = "1";

        // Any platform other than iOS, including the editor, requests Android campaigns.
        if (Application.platform == RuntimePlatform.Android)
        {
            tmpDataObj.platform = ServerSpriteAdInitializer.AD_CAMPAIGN_PLATFORM_ANDROID;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            tmpDataObj.platform = ServerSpriteAdInitializer.AD_CAMPAIGN_PLATFORM_IOS;
        }
        else
        {
            tmpDataObj.platform = ServerSpriteAdInitializer.AD_CAMPAIGN_PLATFORM_ANDROID;
        }

        if (clientManager != null)
        {
            string _JsonStr = JsonUtility.ToJson(tmpDataObj);
            clientManager.PostFetchAdCampaignsData(_JsonStr, "http://logic.game-server.example/campaign",
                delegate (ClientManager.ResponseFetchAdCampaigns responseObj, bool isError) {
                    // A null response or an error reports the client as offline through
                    // SetInternetStatus and stores nothing.
                    if (responseObj == null || isError)
                    {
                        Debug.Log("Something went wrong! Please check your internet connection...");
                        clientManager.SetInternetStatus(false);   //  ##### IMPORTANT
                        return;
                    }

                    // Only the fetch-success code stores data. Any other code leaves the previously
                    // saved PREFS_AD_DATA untouched.
                    if (responseObj.response_code.Equals(ClientManager.RESPONSE_CODE_FETCH_AD_CAMPAIGNS_SUCCESSFUL))
                    {

                        Debug.Log("RESPONSE_CODE_FETCH_AD_CAMPAIGNS_SUCCESSFUL  => " + responseObj.message + ", " + responseObj.result);

                        /* save ad data locally in prefs */
                        string resultJsonStr = JsonUtility.ToJson(responseObj);
                        // The whole response object is serialized again and stored, replacing any
                        // earlier saved value.
                        PlayerPrefs.SetString("PREFS_AD_DATA", resultJsonStr);

                    }
                });
        }
    }

    /* Open ACHIEVEMENTS panel */
    public void OnAchievementsButtonClicked() {
        if (plugObj)
        {
            MyPluginManager.instance.ShowAchievements();
        }
    }
}
