/*
 * Checks the game's online features against a local server built by GameServer.Build, which Game
 * routes all HTTP traffic to, and against a port that never answers. Without a server the game is
 * offline. The home ad campaigns are fetched, cached in PREFS_AD_DATA and filtered by status and
 * store currency. Each shown or clicked ad is logged in GameServer.Tracked. ClientManager posts
 * and reports its errors, and the continue videos need an internet check that answers off the main
 * thread.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServerTests
{
    /// <summary>Taps continue until the internet probe, which answers off the main thread, lets it through.</summary>
    static void Continue(Game game)
    {
        Stopwatch clock = Stopwatch.StartNew();
        // Clicking is repeated because the first taps can come before the internet probe has
        // answered. The 5-second cap stops a test from looping if the panel never closes.
        while (game.Active("PanelContinue") && clock.Elapsed.TotalSeconds < 5)
        {
            Thread.Sleep(50);
            game.Run("click OnContinueClicked");
        }
    }

    [Fact]
    public void HomeFetchesAndCachesTheCampaignsAndTheAdsTrackTheirUse()
    {
        using IDisposable server = Game.Server();
        using Game game = new Game().Home();
        game.Run("click OnWelcomeBonusCollectClicked", "wait 2");
        // The fetched campaigns are cached in PREFS_AD_DATA.
        Assert.Contains("\"home_banner\"", PlayerPrefs.GetString("PREFS_AD_DATA"));
        Sprite sprite = game.Obj("AdSlotCorner").GetComponent<Image>().sprite;
        // The downloaded corner image is applied as a 64 by 32 sprite.
        Assert.Equal(64, sprite.texture.width);
        Assert.Equal(32, sprite.texture.height);
        Assert.True(game.Active("AdSlotCorner"));
        Assert.False(game.Active("PanelAd"));

        using Game later = new Game(dataDir: game.DataDir).Home();
        later.Run("wait 2", "click TrackClick", "click OnEngagementWindowClick home_banner");
        Assert.True(later.Active("PanelAd"));
        Assert.NotNull(later.Obj("AdSlotHome").GetComponent<Image>().sprite);
        Assert.Equal(new[] { 1, 2, 3 }.Select(v => "[server] tracked campaign 101 variation " + v + " platform 1"), GameServer.Tracked);
        Assert.True(later.Printed("OpenURL: https://example.com/summer-ride"));
    }

    [Fact]
    public void AnAdTakesTheIdOfTheFirstActiveCampaignAndTheFirstActiveLinkEvenBeforeTheStoreHasLoaded()
    {
        using IDisposable server = Game.Server();
        using Game game = new Game();
        // With the store marked empty before home starts, the ad is set up before any store data
        // exists.
        PhoneServices.Store.Empty = true;
        game.Home();
        // Campaign 7 has status 0 and is skipped. Campaign 8 is the first active one, so its id is
        // tracked even though its link is empty. The link comes from 9, the first active campaign
        // with one.
        string[] campaigns = { "7\",\"status\":\"0\",\"ads_url\":\"https://example.com/old", "8\",\"status\":\"1\",\"ads_url\":\"",
            "9\",\"status\":\"1\",\"ads_url\":\"https://example.com/new" };
        PlayerPrefs.SetString("PREFS_AD_DATA", "{\"result\":[" + string.Join(",", campaigns.Select(c =>
            "{\"name\":\"home_banner\",\"description\":\"\",\"image\":\"http://logic.gameservice.example/a.png\",\"campaign_id\":\"" + c + "\"}")) + "]}");
        ServerSpriteAd ad = game.Obj("AdSlotHome").GetComponent<ServerSpriteAd>();
        game.Get<ServerSpriteAdInitializer>().Init(ad);
        ad.OnEngagementWindowClick("home_banner");
        Assert.True(game.Printed("OpenURL: https://example.com/new"));
        Assert.Contains("[server] tracked campaign 8 variation 3 platform 1", GameServer.Tracked);
    }

    [Fact]
    public void OfflineTheHomeOpensWithoutTheOnlineOnlyAdOrTheAdPanel()
    {
        using Game game = new Game().Home();
        game.Run("click OnWelcomeBonusCollectClicked", "wait 2");
        Assert.Equal("SceneHome", game.Scene);
        // Offline, the corner ad slot is never shown.
        Assert.False(game.Obj("AdSlotCorner").activeSelf);
        using Game later = new Game(dataDir: game.DataDir).Home();
        later.Run("wait 3", "click TrackClick");
        Assert.False(later.Active("PanelAd"));
        // The failed online check prints an error message instead of opening the ad panel.
        Assert.True(later.Printed("Something went wrong!"));
    }

    [Fact]
    public void IndianCampaignsShowOnlyToRupeeBuyers()
    {
        string ads = "{\"response_code\":\"10050\",\"result\":[{\"campaign_id\":\"7\",\"name\":\"home_banner\",\"description\":\"ind_festival\",\"status\":\"1\",\"image\":\"\",\"ads_url\":\"\"}]}";
        foreach (string currency in new[] { "USD", "INR" })
        {
            // The store currency comes from this environment variable. It is cleared after the
            // loop so no later test inherits it.
            Environment.SetEnvironmentVariable("STORE_CURRENCY", currency);
            using Game game = new Game();
            PlayerPrefs.SetString("PREFS_AD_DATA", ads);
            game.Home().Run("wait 2");
            // The campaign is shown only when the currency is INR.
            Assert.Equal(currency == "INR", game.Obj("AdSlotHome").activeSelf);
        }
        Environment.SetEnvironmentVariable("STORE_CURRENCY", null);
    }

    [Fact]
    public void ClientManagerPostsWithItsAuthorizationAndHandsBackTheAnswerOrTheError()
    {
        using Game game = new Game();
        ClientManager.Response answer = null;
        bool failed = true;
        using (Game.Server())
        {
            Assert.True(ClientManager.instance.IsInternetConnected());
            // The callback gets the parsed answer and an error flag, and the server logs the
            // fields it was sent, accented text included.
            ClientManager.instance.PostData("{\"campaign_id\":\"5\",\"variation\":\"1\",\"platform\":\"Móvil\"}", ClientManager.url_campaign_ad_tracking,
                (response, isError) => { answer = response; failed = isError; });
            game.Run("wait 0.1");
            Assert.False(failed);
            Assert.Equal("10051", answer.response_code);
            Assert.Equal("[server] tracked campaign 5 variation 1 platform Móvil", GameServer.Tracked.Single());
        }
        // After the server is disposed, the port is closed, so the check fails and PostData
        // reports an error with a null answer.
        Assert.False(ClientManager.instance.IsInternetConnected());
        ClientManager.instance.PostData("{}", ClientManager.url_campaign_ad_tracking, (response, isError) => { answer = response; failed = isError; });
        game.Run("wait 0.1");
        Assert.True(failed);
        Assert.Null(answer);
    }

    [Fact]
    public void ContinueVideoForgivesTheCivilianOrGivesTheTimeBack()
    {
        using IDisposable server = Game.Server();
        using Game game = new Game().Level();
        // The continue video forgives the civilian: no failure follows and the player's body can
        // move again.
        game.Run("drive Civilian", "wait 1");
        Continue(game);
        game.Run("wait 6");
        Assert.False(game.Active("PanelContinue"));
        Assert.False(game.Active("PanelResultFailure"));
        Assert.False(game.Player.GetComponent<Rigidbody>().isKinematic);

        // The 115-second wait runs the clock out. Continuing then gives the time back, so the
        // timer reads about 119 a second later.
        game.Run("drive StartPoint", "wait 115");
        Continue(game);
        game.Run("wait 1");
        Assert.False(game.Active("PanelContinue"));
        Assert.InRange(float.Parse(game.Text("TextTimer"), System.Globalization.CultureInfo.InvariantCulture), 118.5f, 119.5f);

        using Game truck = new Game(MyVehicleProp.VehicleType.Truck).Level();
        // For the truck's wall hit, continuing puts the truck back at StartPoint about a second
        // later, and no failure follows.
        truck.Run("drive GoodsStop", "wait 6", "drive Wall", "wait 1");
        Continue(truck);
        truck.Run("wait 1.1");
        Assert.False(truck.Active("PanelContinue"));
        Assert.Equal(truck.Obj("StartPoint").transform.position, truck.Player.transform.position);
        truck.Run("wait 6");
        Assert.False(truck.Active("PanelResultFailure"));
    }

    [Fact]
    public void ASlowNetworkFreezesNeitherTheContinuePanelNorTheInternetCheck()
    {
        using Game game = new Game().Level();
        using IDisposable network = Game.SilentServer();
        // A wall clock is used because a blocked call would stall the game's timed waits as well.
        // Both the internet check and the continue panel must finish within 5 real seconds even
        // though the port never answers.
        Stopwatch clock = Stopwatch.StartNew();
        ClientManager.instance.CheckInternet();
        game.Run("drive Civilian", "wait 1");
        Assert.True(game.Active("PanelContinue"));
        Assert.InRange(clock.Elapsed.TotalSeconds, 0, 5);
    }
}
