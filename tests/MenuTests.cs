/*
 * Checks the menus from splash to level list: music and sound, the welcome bonus, settings, the
 * exit panel, outgoing links, the garage and the purchase flows. Each test starts from a fresh
 * data folder, so the garage begins with 1000 coins after the welcome bonus, with vehicle 1 and
 * level 1 open. Store purchases answer "not paid" until PhoneServices.Store.AnswerNextPurchasePaid
 * is called, and then only the next purchase is paid. Output checks go through the lines the game
 * prints.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void SplashFadesLogosPlaysIntroThenLoadsHomeThroughTheLoadingBar()
    {
        using Game game = new Game();
        // The waits add up: 2 s into the splash a logo is fading, music is playing by 6 s, the
        // loading bar is part-filled at 10.5 s, and home is reached at 13 s.
        game.Run("wait 2");
        Assert.Equal("SceneSplash", game.Scene);
        // The upper bound of 1.1 also accepts a fully shown logo at alpha 1.
        Assert.InRange(game.Obj("Logo1").GetComponent<CanvasGroup>().alpha, 0.5f, 1.1f);
        game.Run("wait 4");
        Assert.Equal("GameIntro", BGMManager.instance.GetComponent<AudioSource>().clip.name);
        game.Run("wait 4.5");
        Assert.Equal("SceneLoadingHome", game.Scene);
        Assert.InRange(game.Obj("LoadingBar").GetComponent<Slider>().value, 0.1f, 0.9f);
        game.Run("wait 2.5");
        Assert.Equal("SceneHome", game.Scene);
        Assert.Equal("GameIntroLoop", BGMManager.instance.GetComponent<AudioSource>().clip.name);
        Assert.True(BGMManager.instance.isPlaying());

        BGMManager music = BGMManager.instance;
        // Going back to the splash must reuse the managers that persist across scenes. Exactly one
        // object of each manager name must remain, not a second copy.
        game.Run("scene SceneSplash", "wait 1");
        Assert.Same(music, BGMManager.instance);
        foreach (string manager in new[] { "bgm", "sfx", "plug", "client_manager" })
            Assert.Single(EnginePlayer.LiveObjects, go => go.name == manager);
    }

    [Fact]
    public void MusicAndSoundsPlayOnlyWhileTheirStatePrefsAreOn()
    {
        using Game game = new Game();
        // Both prefs are set before any frame runs, so the managers read them as off when they
        // start.
        PlayerPrefs.SetInt(GameData.PREFS_MUSIC_STATE, 0);
        PlayerPrefs.SetInt(GameData.PREFS_SOUND_STATE, 0);
        game.Home().Run("click OnWelcomeBonusCollectClicked");
        Assert.False(BGMManager.instance.isPlaying());
        Assert.False(SFXManager.instance.GetComponent<AudioSource>().isPlaying);
        Assert.Same(BGMManager.instance, GameObject.FindGameObjectWithTag("bgm").GetComponent<BGMManager>());
    }

    [Fact]
    public void WelcomeBonusIsPaidOnceAndRemembered()
    {
        string dir;
        using (Game game = new Game().Home())
        {
            Assert.True(game.Active("PanelWelcomeBonus"));
            // The second click pays nothing, so the balance stays at the 1000 from the first.
            game.Run("click OnWelcomeBonusCollectClicked", "click OnWelcomeBonusCollectClicked");
            Assert.False(game.Active("PanelWelcomeBonus"));
            Assert.Equal(1000, game.Coins);
            Assert.Equal("1000", game.Text("TextCoins"));
            dir = game.DataDir;
            // The second Game takes over the engine's output, and clearing the buffer here keeps
            // old lines from mixing in.
            game.Output.Clear();
            using Game again = new Game(dataDir: dir).Home();
            // Same data folder: the saved bonus state hides the panel and the balance is read
            // back.
            Assert.False(again.Active("PanelWelcomeBonus"));
            Assert.Equal("1000", again.Text("TextCoins"));
        }
    }

    [Fact]
    public void SettingsSetAndSaveVolumesAndTheControlChoice()
    {
        using Game game = new Game().Home();
        // The sliders change the live audio volumes at once, and tilt is control 2.
        game.Run("click OnSettingsButtonClicked", "slide SliderSFX 0.3", "slide SliderBGM 0.2", "click SetPlayerControl 2");
        Assert.True(game.Active("PanelSettings"));
        Assert.Equal(0.3f, SFXManager.instance.GetComponent<AudioSource>().volume, 3);
        Assert.Equal(0.2f, BGMManager.instance.GetComponent<AudioSource>().volume, 3);
        Assert.Equal(Color.green, game.Obj("ButtonTilt").GetComponent<Button>().image.color);
        Assert.Equal(Color.white, game.Obj("ButtonTouch").GetComponent<Button>().image.color);
        game.Run("click OnSettingsCloseButtonClicked", "click OnCreditsButtonClicked");
        Assert.False(game.Active("PanelSettings"));
        Assert.True(game.Active("PanelCredits"));

        // The garage's sliders show the saved volumes, which proves they were stored and not just
        // applied.
        game.Run("click LoadGarage 1", "wait 3");
        Assert.Equal(0.3f, game.Obj("SliderSFX").GetComponent<Slider>().value, 3);
        Assert.Equal(0.2f, game.Obj("SliderBGM").GetComponent<Slider>().value, 3);
        game.Run("click SetPlayerControl 3");
        // The control choice is saved under PREFS_PLAYER_CONTROL_SIMUL, and the matching button
        // turns green.
        Assert.Equal(3, PlayerPrefs.GetInt(GameData.PREFS_PLAYER_CONTROL_SIMUL));
        Assert.Equal(Color.green, game.Obj("ButtonSteeringWheel").GetComponent<Button>().image.color);
    }

    [Fact]
    public void EscapeOpensTheExitPanelAndYesQuits()
    {
        using Game game = new Game().Home();
        game.Run("key Escape");
        Assert.True(game.Active("PanelExit"));
        game.Run("click OnExitNoButtonClicked");
        Assert.False(game.Active("PanelExit"));
        // Yes only sets EnginePlayer.QuitRequested; the test run keeps going.
        game.Run("click OnExitYesButtonClicked");
        Assert.True(EnginePlayer.QuitRequested);
    }

    [Fact]
    public void HomeLinksOpenTheirPagesAndTrackTheAdGame()
    {
        using Game game = new Game().Home();
        game.Run("click OnRateButtonClicked", "click OnAdGameButtonClicked https://example.com/game");
        Assert.True(game.Printed("OpenURL: market://details?id=com.example.driving"));
        Assert.True(game.Printed("OpenURL: https://example.com/game"));
        // The address from the click is recorded once as an install event, with a success suffix
        // added.
        Assert.Equal(new[] { "APP INSTALL/https://example.com/game/success" }, PhoneServices.Analytics.Events);
    }

    [Fact]
    public void ModeTwoStaysLockedUntilAllLevelsAreCompleted()
    {
        using Game game = new Game().Home();
        game.Run("click LoadGarage 2");
        Assert.True(game.Active("PanelPurchase"));
        // The unlock answers "not paid", so mode 2 is still refused and the purchase panel opens
        // again.
        game.Run("click OnYesUnlockButtonClicked", "click LoadGarage 2");
        Assert.True(game.Printed("[store] purchase iap_unlock_all: not paid"));
        Assert.True(game.Active("PanelPurchase"));
        Assert.Equal("SceneHome", game.Scene);

        // Only the next purchase is paid, so the same two clicks now unlock mode 2 and load it.
        PhoneServices.Store.AnswerNextPurchasePaid();
        game.Run("click OnYesUnlockButtonClicked", "click LoadGarage 2");
        Assert.Equal("SceneLoadingGarage", game.Scene);
    }

    [Fact]
    public void RewardVideoAddsTwoHundredCoinsWithItsMessage()
    {
        using Game game = new Game().Home();
        game.Run("click OnWelcomeBonusCollectClicked", "click OnRewardWatchVideoClicked");
        // 1000 from the bonus plus 200 from the video.
        Assert.Equal(1200, game.Coins);
        // The reward message reuses the welcome bonus panel, and collecting again there pays
        // nothing.
        Assert.True(game.Active("PanelWelcomeBonus"));
        Assert.StartsWith("CONGRATULATIONS! YOU HAVE EARNED 200 COINS", game.Text("TextRewardMsg"));
        game.Run("click OnWelcomeBonusCollectClicked");
        Assert.Equal(1200, game.Coins);
    }

    [Fact]
    public void HomeAndGarageShowTheSavedVehicleForDisplayOnly()
    {
        using Game game = new Game().Home();
        Assert.Equal("PlayerBus1(Clone)", game.Player.name);
        // On the home screen the vehicle is only shown: its pickup logic is off.
        Assert.False(game.Player.GetComponent<PickupVehicle>().enabled);
        new PrefsStateSaver().SetCurVehId(4);
        game.Run("click LoadGarage 1", "wait 3");
        Assert.Equal("PlayerBus4(Clone)", game.Player.name);
        // In the garage, physics and the vehicle controller are off, so the vehicle cannot be
        // driven.
        Assert.True(game.Player.GetComponent<Rigidbody>().isKinematic);
        Assert.False(game.Player.GetComponent<RCC_CarControllerV3>().enabled);
    }

    [Fact]
    public void GarageWrapsAroundAndShowsPriceAndLock()
    {
        using Game game = new Game().Garage();
        Assert.Equal("SceneGarage", game.Scene);
        // Going back from vehicle 1 wraps to vehicle 5, which is locked and priced at 10000.
        game.Run("click LoadPrevVeh");
        Assert.Equal("PlayerBus5(Clone)", game.Player.name);
        Assert.Equal("10000", game.Text("TextPrice"));
        Assert.True(game.Active("ButtonUnlockVehicle"));
        game.Run("click LoadNextVeh");
        Assert.Equal("PlayerBus1(Clone)", game.Player.name);
        Assert.False(game.Active("ButtonUnlockVehicle"));
        game.Run("click OnBackButtonClicked");
        Assert.Equal("SceneLoadingHome", game.Scene);
    }

    [Fact]
    public void GarageUnlocksWithCoinsAndTakesTheVehicleToTheLevels()
    {
        using Game game = new Game().Garage();
        // Vehicle 2 costs 800 of the 1000 coins, which leaves 200.
        game.Run("click LoadNextVeh", "click OnUnlockVehicleClicked");
        Assert.Equal(200, game.Coins);
        Assert.Equal("200", game.Text("TextCoins"));
        Assert.False(game.Active("ButtonUnlockVehicle"));
        game.Run("click OnNextButtonClicked");
        Assert.Equal("SceneLevels", game.Scene);
        // Moving on to the level list saves the shown vehicle as the current one.
        Assert.Equal(2, new PrefsStateSaver().GetPrefsCurVehId());
    }

    [Fact]
    public void GarageAsksForUnlockAllWhenCoinsAreShortOrTheVehicleIsLocked()
    {
        using Game game = new Game().Garage();
        // Vehicle 3 costs more than the 1000 coins held. The shortfall opens the unlock-all
        // purchase, which is not paid, so no coins are spent.
        game.Run("click LoadNextVeh", "click LoadNextVeh", "click OnUnlockVehicleClicked");
        Assert.Equal(1000, game.Coins);
        Assert.True(game.Printed("[store] purchase iap_unlock_all_vehicles: not paid"));
        game.Output.Clear();
        // A locked vehicle blocks moving on: the scene stays in the garage and the current vehicle
        // stays 1.
        game.Run("click OnNextButtonClicked");
        Assert.Equal("SceneGarage", game.Scene);
        Assert.True(game.Printed("[store] purchase iap_unlock_all_vehicles: not paid"));
        Assert.Equal(1, new PrefsStateSaver().GetPrefsCurVehId());
    }

    [Fact]
    public void LevelListLoadsUnlockedLevelsAndOffersTheLockedOnes()
    {
        using Game game = new Game().Garage();
        game.Run("click OnNextButtonClicked", "wait 1");
        LevelManager levels = game.Get<LevelManager>();
        Assert.Equal("LEVEL 10", levels.levelButtons[9].transform.Find("Text_LevelName").GetComponent<Text>().text);
        Assert.False(levels.levelButtons[0].transform.Find("Image_Lock").gameObject.activeSelf);
        Assert.True(levels.levelButtons[1].transform.Find("Image_Lock").gameObject.activeSelf);
        // Level 3 is locked, so choosing it offers the unlock-all purchase instead of loading.
        game.Run("click OnLevelSelected 3", "click OnMoreLevelsButtonClicked https://example.com/more");
        Assert.Equal("SceneLevels", game.Scene);
        Assert.True(game.Printed("[store] purchase iap_unlock_all_levels: not paid"));
        Assert.True(game.Printed("OpenURL: https://example.com/more"));
        game.Run("click OnLevelSelected 1", "wait 1");
        Assert.Equal("Level1", game.Scene);
    }

    [Fact]
    public void LocksMatchWholeIdsWithTheFirstLevelAndVehicleAlwaysOpen()
    {
        using Game game = new Game();
        PrefsStateSaver saver = new PrefsStateSaver();
        // Level 1 and vehicle 3 are written to the saved lists, while vehicle 1 is open without
        // being listed.
        saver.UpdateLevels(1);
        saver.UpdateVehicles(3);
        SimGarageManager garage = game.Garage().Get<SimGarageManager>();
        Assert.True(garage.IsVehicleUnlocked("1"));
        Assert.False(garage.IsVehicleUnlocked("2"));
        Assert.True(garage.IsVehicleUnlocked("3"));
        game.Run("click OnNextButtonClicked", "wait 1");
        LevelManager levels = game.Get<LevelManager>();
        // Lock checks compare whole ids, so a saved "1" does not open "10".
        Assert.False(levels.IsLevelUnlocked("10"));
        // The saver changes the prefs after LevelManager was found, and the check still sees the
        // change, so each lock check reads the saved lists at that moment.
        saver.UpdateLevels(10);
        Assert.True(levels.IsLevelUnlocked("10"));
        Assert.False(levels.IsLevelUnlocked("2"));
    }

    [Fact]
    public void SecondLevelListShowsCoinsAndPlaysThePickedLevel()
    {
        using Game game = new Game().Home();
        // The second level list is loaded directly and shows the current balance.
        game.Run("click OnWelcomeBonusCollectClicked", "scene SceneInfLevels");
        Assert.Equal("1000", game.Text("TextCoins"));
        game.Run("click OnLevelSelected 4", "wait 1");
        Assert.Equal("Level4", game.Scene);
        game.Run("scene SceneInfLevels", "click OnBackButtonClicked");
        Assert.Equal("SceneLoadingGarage", game.Scene);
    }

    [Fact]
    public void PaidPurchasesAreSavedAndUnlockTheirScreens()
    {
        using Game game = new Game().Garage();
        // Each paid answer covers one purchase, so one is queued before each of the three buys.
        PhoneServices.Store.AnswerNextPurchasePaid();
        game.Run("click OnUnlockAllVehiclesButtonClicked");
        Assert.Equal("true", new PrefsStateSaver().GetPrefsAllVehiclesValue());
        Assert.True(game.Get<SimGarageManager>().IsVehicleUnlocked("5"));
        Assert.False(game.Active("ButtonUnlockAllVehicles"));

        game.Run("click OnNextButtonClicked", "wait 1");
        PhoneServices.Store.AnswerNextPurchasePaid();
        game.Run("click OnUnlockAllButtonClicked");
        Assert.Equal("true", new PrefsStateSaver().GetPrefsAllLevelsUnlockValue());
        Assert.DoesNotContain(game.Get<LevelManager>().levelButtons, b => b.transform.Find("Image_Lock").gameObject.activeSelf);

        game.Run("click OnLevelSelected 5", "wait 2", "click OnCloseControlPanel");
        Assert.False(game.Obj("ButtonUnlockAllVehicles").activeSelf);
        Assert.False(game.Obj("ButtonUnlockAllLevels").activeSelf);
        // Remove-ads is still offered in the level after the other two are bought.
        Assert.True(game.Obj("ButtonRemoveAds").activeSelf);
        PhoneServices.Store.AnswerNextPurchasePaid();
        game.Run("click OnRemoveAdsClicked");
        Assert.Equal("true", new PrefsStateSaver().GetPrefsRemAdsValue());
        Assert.False(game.Obj("ButtonRemoveAds").activeSelf);
        game.Output.Clear();
        MyPluginManager.instance.BannerShow();
        MyPluginManager.instance.ShowIronsourceInterstitialAd();
        // After ads are removed, banner and interstitial calls print nothing at all.
        Assert.Equal("", game.Output.ToString());
    }
}
