/*
 * Plays the levels end to end through Game and checks the screens, saved progress and recorders
 * after each step. A level reached with Level() starts from a fresh data folder with the welcome
 * bonus of 1000 coins collected and the intro panels closed. "drive X" puts the player at the
 * object named X, and waits are in game seconds. Several tests make a second Game on the first
 * one's DataDir to check what a later launch reads back from the save.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using VehicleType = MyVehicleProp.VehicleType;

public class LevelTests
{
    /// <summary>
    /// Invariant culture lets a value such as "119.2" parse the same way whatever the machine's
    /// decimal separator is.
    /// </summary>
    static float Timer(Game game) => float.Parse(game.Text("TextTimer"), System.Globalization.CultureInfo.InvariantCulture);

    [Fact]
    public void LevelStartsFrozenBehindTheControlsPanelAndTimesOnlyAfterTheIntro()
    {
        using Game game = new Game().Garage();
        // The level is opened by hand instead of through Level() so the state before the panels
        // close can be checked.
        game.Run("click OnNextButtonClicked", "wait 1", "click OnLevelSelected 1", "wait 3");
        Assert.Equal("Level1", game.Scene);
        Assert.True(game.Active("PanelControl"));
        // A time scale of 0 means the level stays frozen while the controls panel is open.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(game.Active("RCCCamera"));
        Assert.Equal(game.Obj("StartPoint").transform.position, game.Player.transform.position);
        Assert.Equal("ChallengesLoop", BGMManager.instance.GetComponent<AudioSource>().clip.name);
        Assert.True(game.Printed("[ads] banner shown"));
        // Picking control 2 turns on accelerometer steering and marks the second tutorial button
        // green.
        game.Run("click SetPlayerControl 2");
        Assert.True(RCC_Settings.Instance.useAccelerometerForSteering);
        Assert.Equal(Color.green, game.Get<GameSimulationManager>().tutoControlButtons[1].image.color);

        game.Run("click OnCloseControlPanel", "wait 2");
        Assert.Equal(game.Player.transform, game.Get<RCC_Camera>().playerCar);
        Assert.Equal("Pick up 3 Passengers and drop at the destination in 120 SECS", game.Text("TextMessage"));
        // The timer shows nothing until the intro message is closed.
        Assert.Equal("", game.Text("TextTimer"));
        game.Run("click OnCloseMessagePanel", "wait 1");
        // The limit is 120 s, so one second after the message closes the timer reads about 119;
        // the half-second margin covers frame timing.
        Assert.InRange(Timer(game), 118.5f, 119.5f);

        using Game again = new Game(dataDir: game.DataDir);
        // This run uses the same data folder, so the control choice saved above is read back. The
        // level then opens without the controls panel and is not frozen.
        again.Run("scene SceneLoadingLevel", "wait 1");
        Assert.False(again.Active("PanelControl"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void BusBoardsAtThePickupStopAndWinsAtTheDropStop()
    {
        using Game game = new Game().Level();
        // Boarding takes longer than 2 s of standing at the stop, so no one has boarded yet.
        game.Run("drive BusStop", "wait 2");
        Assert.Equal("0/3", game.Text("TextPassengers"));
        game.Run("wait 6");
        Assert.Equal("3/3", game.Text("TextPassengers"));
        // Riders that have boarded are hidden.
        Assert.False(game.Active("Rider1"));
        game.Run("drive DropStop", "wait 10");
        Assert.True(game.Active("PanelResultSuccess"));
        Assert.Equal("700", game.Text("TextCoinsEarned"));
        // The 1000-coin welcome bonus plus the 700 earned gives 1700.
        Assert.Equal(1700, game.Coins);
        // Only level 2 is written to the unlocked list, and the current level moves to 2.
        Assert.Equal("2;", new PrefsStateSaver().GetPrefsUnlockedLevels());
        Assert.Equal(2, new PrefsStateSaver().GetPrefsCurLevel());
        Assert.Equal(new[] { "ach1" }, PhoneServices.Achievements.Submitted);
        Assert.True(game.Printed("[ads] interstitial shown"));
        game.Run("click OnHomeButtonClicked", "wait 3", "click OnAchievementsButtonClicked");
        Assert.True(game.Printed("[achievements] shown: ach1"));
    }

    [Fact]
    public void BusBoardsOnlyFacingTheRightWayAfterAnUnbrokenWait()
    {
        using Game game = new Game().Level();
        // The two 2-second stays are split by a trip away, and their total is still not enough to
        // board, so the wait has to be unbroken.
        game.Run("drive BusStop", "wait 2", "drive StartPoint", "drive BusStop", "wait 2");
        Assert.True(game.Active("BusStop"));
        game.Run("drive StartPoint");
        // With the stop turned half a circle, even the 8-second stay that normally boards all
        // three riders boards no one.
        game.Obj("BusStop").transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        game.Run("drive BusStop", "wait 8");
        Assert.Equal("0/3", game.Text("TextPassengers"));
        Assert.True(game.Active("BusStop"));
    }

    [Fact]
    public void PassengerRidesToItsOwnDestination()
    {
        using Game game = new Game(VehicleType.Auto).Level();
        game.Run("drive Passenger1", "wait 3");
        Assert.Equal(1, game.Get<PassengerManager>().GetPassengerCount());
        Assert.Equal("SP1", game.Obj("Passenger1").transform.parent.name);
        // Hospital is not this passenger's destination, so it stays seated; Hotel is, and it
        // leaves.
        game.Run("drive Hospital", "wait 3");
        Assert.Equal(1, game.Get<PassengerManager>().GetPassengerCount());
        game.Run("drive Hotel", "wait 3");
        Assert.Equal(0, game.Get<PassengerManager>().GetPassengerCount());
        Assert.True(game.Active("PanelResultSuccess"));
        Assert.Equal("300", game.Text("TextCoinsEarned"));
    }

    [Fact]
    public void PassengersBoardingTogetherTakeTheirOwnSeats()
    {
        using Game game = new Game(VehicleType.Auto).Level();
        // The copy starts at the same spot as Passenger1, so both board in the same moment and
        // must take seats SP1 and SP2.
        GameObject second = (GameObject)Object.Instantiate(game.Obj("Passenger1"));
        game.Run("wait 1.5", "drive Passenger1", "wait 3");
        Assert.Equal(2, game.Get<PassengerManager>().GetPassengerCount());
        Assert.Equal("SP1", game.Obj("Passenger1").transform.parent.name);
        Assert.Equal("SP2", second.transform.parent.name);
    }

    [Fact]
    public void PassengerCountStopsAtThreeSeats()
    {
        using Game game = new Game();
        PassengerManager seats = new GameObject("seats").AddComponent<PassengerManager>();
        EnginePlayer.RunFrame();
        // The fourth passenger finds no free seat and is not counted.
        for (int i = 0; i < 4; i++) seats.IncrementPassengerCount(new GameObject("p" + i));
        Assert.Equal(3, seats.GetPassengerCount());
        // Dropping the passenger in seat 1 empties that slot to null instead of shifting the
        // others, and the count falls to 2.
        seats.DecrementPassengerCount(seats.passengers[1]);
        Assert.Null(seats.passengers[1]);
        Assert.Equal(2, seats.GetPassengerCount());
    }

    [Fact]
    public void TruckLoadsGoodsAndUnloadsAtTheMatchingDestination()
    {
        using Game game = new Game(VehicleType.Truck).Level();
        // Visiting the destination before loading delivers nothing, which the later delivered
        // count of 1 confirms.
        game.Run("drive GoodsDestination", "wait 1", "drive GoodsStop", "wait 6");
        Assert.Equal("1", game.Text("TextGoodsLoaded"));
        Assert.Equal("GoodsHolder", game.Obj("GoodsPile").transform.parent.name);
        // After loading, the arrow hangs 5 units above the goods destination.
        Assert.Equal(game.Obj("GoodsDestination").transform.position + Vector3.up * 5, game.Obj("GoodsArrowHolder").transform.position);
        game.Run("drive GoodsDestination", "wait 1");
        Assert.True(game.Active("PanelResultSuccess"));
        Assert.Equal("1", game.Text("TextGoodsDelivered"));
        // On unloading, the goods pile moves to UnloadPoint.
        Assert.Equal(game.Obj("UnloadPoint").transform.position, game.Obj("GoodsPile").transform.position);
    }

    [Fact]
    public void GoodsHittingAWallCostThreeLives()
    {
        using Game game = new Game(VehicleType.Truck).Level();
        // A wall hit with goods on board brings up the continue panel at once.
        game.Run("drive GoodsStop", "wait 6", "drive Wall", "wait 1");
        Assert.True(game.Active("PanelContinue"));
        Assert.Equal("VEHICLE DAMAGED", game.Text("TextContinue"));
        // If continue is not taken, the panel gives way to the failure result after about 5 s.
        game.Run("wait 5");
        Assert.Equal("DAMAGED", game.Text("TextFailure"));
    }

    [Fact]
    public void WaterWastesTheVehicleAtOnce()
    {
        using Game game = new Game().Level();
        // Water skips the continue offer and fails the level on the next frames.
        game.Run("drive Water", "wait 0.1");
        Assert.False(game.Active("PanelContinue"));
        Assert.True(game.Active("PanelResultFailure"));
        Assert.Equal("WASTED!", game.Text("TextFailure"));
        Assert.Equal("Crash", SFXManager.instance.GetComponent<AudioSource>().lastOneShot.name);
    }

    [Fact]
    public void HittingACivilianOffersAContinueThenFails()
    {
        using Game game = new Game().Level();
        game.Run("drive Civilian", "wait 1");
        Assert.Equal("KILLED CIVILIAN", game.Text("TextContinue"));
        // The player's body is made kinematic while the continue panel is up, so the vehicle
        // cannot move.
        Assert.True(game.Player.GetComponent<Rigidbody>().isKinematic);
        game.Run("click OnContinueClicked", "wait 4");
        Assert.True(game.Active("PanelResultFailure"));
        Assert.Equal("KILLED CIVILIAN", game.Text("TextFailure"));
    }

    [Fact]
    public void HitsCostHalfALifeWithAGracePeriod()
    {
        using Game game = new Game().Level();
        // The second hit falls within the grace period of the first, so the pair costs half a life
        // and the first life bar stays.
        game.Run("drive Wall", "drive StartPoint", "drive Wall", "drive StartPoint");
        Assert.True(game.Obj("LifeBar1").activeSelf);
        // After the grace period, one more hit takes the second half and hides LifeBar1.
        game.Run("wait 3", "drive Wall", "drive StartPoint");
        Assert.False(game.Obj("LifeBar1").activeSelf);
        Assert.True(game.Obj("LifeBar2").activeSelf);
    }

    [Fact]
    public void TimeOverOffersAContinueThenFails()
    {
        using Game game = new Game().Level();
        // Half a second past the 120-second limit.
        game.Run("wait 120.5");
        Assert.Equal("TIME OVER", game.Text("TextContinue"));
        Assert.True(game.Active("PanelContinue"));
        game.Run("wait 5");
        Assert.False(game.Active("PanelContinue"));
        Assert.Equal("TIME OVER", game.Text("TextFailure"));
    }

    [Fact]
    public void DoubleCoinsVideoPaysTheRewardOnce()
    {
        using Game game = new Game().Level().WinBus();
        game.Run("click OnDoubleCoinsClicked");
        // Doubling pays the 700 a second time: 1700 + 700 = 2400, and the earned text shows 1400.
        Assert.Equal(2400, game.Coins);
        Assert.Equal("1400", game.Text("TextCoinsEarned"));
        // The button is hidden so the reward can be claimed only once.
        Assert.False(game.Active("ButtonDoubleCoins"));
    }

    [Fact]
    public void ExtraTimeVideoGivesTwentySecondsMore()
    {
        using Game game = new Game().Level();
        game.Run("wait 10", "click OnExtraTimeVideoClicked", "wait 1");
        Assert.InRange(Timer(game), 138.5f, 139.5f);
    }

    [Fact]
    public void ReplayingAnOlderLevelUnlocksNothingNew()
    {
        using Game game = new Game().Level().WinBus();
        // Winning level 1 unlocked level 2's button in the level list.
        game.Run("click OnNextLevelButtonClicked", "wait 3", "click OnNextButtonClicked", "wait 1");
        Assert.False(game.Get<LevelManager>().levelButtons[1].transform.Find("Image_Lock").gameObject.activeSelf);
        // Only the message panel needs closing here; the controls panel is not shown again once a
        // control choice is saved.
        game.Run("click OnLevelSelected 1", "wait 2", "click OnCloseMessagePanel").WinBus();
        // Winning level 1 again leaves the unlocked list and the current level at 2.
        Assert.Equal("2;", new PrefsStateSaver().GetPrefsUnlockedLevels());
        game.Run("click OnNextLevelButtonClicked");
        Assert.Equal(2, new PrefsStateSaver().GetPrefsCurLevel());
        Assert.Equal("SceneLoadingGarage", game.Scene);
    }

    [Fact]
    public void WinningTheLastLevelUnlocksNothingMoreAndSubmitsItsAchievement()
    {
        using Game game = new Game();
        PrefsStateSaver saver = new PrefsStateSaver();
        // Levels 2 to 10 are unlocked before the run, so Level(10) can pick the last level.
        for (int level = 2; level <= 10; level++) saver.UpdateLevels(level);
        game.Level(10).WinBus();
        Assert.Equal("1600", game.Text("TextCoinsEarned"));
        // Winning the last level adds nothing to the list.
        Assert.Equal("2;3;4;5;6;7;8;9;10;", saver.GetPrefsUnlockedLevels());
        Assert.Equal(new[] { "ach4" }, PhoneServices.Achievements.Submitted);
    }

    [Fact]
    public void ResultButtonsRestartOrGoHome()
    {
        using Game game = new Game().Level().WinBus();
        game.Run("click OnRestartButtonClicked", "wait 0.1");
        Assert.Equal("Level1", game.Scene);
        Assert.False(game.Active("PanelResultSuccess"));
        game.Run("click OnHomeButtonClicked", "wait 3");
        Assert.Equal("SceneHome", game.Scene);
    }

    [Fact]
    public void PauseMutesAndResumeRestoresTheVolumes()
    {
        using Game game = new Game().Level();
        game.Run("click OnPauseButtonClicked");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0f, BGMManager.instance.GetComponent<AudioSource>().volume);
        Assert.Equal(0f, SFXManager.instance.GetComponent<AudioSource>().volume);
        game.Run("click OnResumeButtonClicked");
        Assert.Equal(1f, Time.timeScale);
        // Resume sets music back to 0.25 and sounds back to 1.
        Assert.Equal(0.25f, BGMManager.instance.GetComponent<AudioSource>().volume);
        Assert.Equal(1f, SFXManager.instance.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void CheckpointsCountOnceAndRGoesBackToTheLastOne()
    {
        using Game game = new Game().Level();
        // The second pass through Checkpoint1 counts nothing, because the checkpoint was
        // deactivated the first time. Key R returns the player to it.
        game.Run("drive Checkpoint1", "drive StartPoint", "drive Checkpoint1", "drive StartPoint", "key R", "wait 0.1");
        Assert.Equal(game.Obj("Checkpoint1").transform.position, game.Player.transform.position);
        Assert.False(game.Obj("Checkpoint1").activeSelf);
    }

    [Fact]
    public void ResetTunnelAndHornControls()
    {
        using Game game = new Game().Level();
        // The reset button returns the player to StartPoint once about a second has passed.
        game.Run("drive FarAway", "click OnResetButtonClicked", "wait 1.1");
        Assert.Equal(game.Obj("StartPoint").transform.position, game.Player.transform.position);
        // MonitorIdleReset is called once per frame by hand. The player sits still for 390 frames
        // and is then moved, and is expected to stay at FarAway for the 30 frames that follow.
        for (int frame = 0; frame < 420; frame++)
        {
            if (frame == 390) game.Run("drive FarAway");
            game.Get<GameSimulationManager>().MonitorIdleReset();
            EnginePlayer.RunFrame();
        }
        Assert.Equal(game.Obj("FarAway").transform.position, game.Player.transform.position);
        game.Run("click OnTunnelEnter");
        // Entering the tunnel raises the camera height from 2 to 4, and leaving sets it back to 2.
        Assert.Equal(4f, game.Get<RCC_Camera>().height);
        game.Run("click OnTunnelExit", "click PlayHorn");
        Assert.Equal(2f, game.Get<RCC_Camera>().height);
        Assert.Equal("Horn1", SFXManager.instance.GetComponent<AudioSource>().clip.name);
    }
}
