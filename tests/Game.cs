/*
 * Runs the game for tests. Each Game points the game at its own data folder through an environment
 * variable and sends the engine's printed lines into Output. It also clears the shared
 * phone-service recorders, fixes the random seed, then starts a GameHost that Run feeds text
 * commands. Every instance shares one loopback port, and the static constructor routes all HTTP
 * traffic there as a proxy, so the game is online only while Server or SilentServer holds that
 * port. Home, Garage, Level and WinBus chain fixed command scripts, so each test reaches a scene
 * in the same state.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A run of the game through the host, with its own save folder and its output kept.</summary>
sealed class Game : IDisposable
{
    /// <summary>
    /// Picked once per process, so the proxy, Server and SilentServer always agree on the same
    /// port.
    /// </summary>
    static readonly int serverPort = FreePort();

    /// <summary>The game's requests all go to the server stand-in's port; offline while it is stopped.</summary>
    static Game()
    {
        WebProxy proxy = new WebProxy("http://127.0.0.1:" + serverPort);
        HttpClient.DefaultProxy = proxy;
        WebRequest.DefaultWebProxy = proxy;
    }

    static int FreePort()
    {
        // Port 0 asks the OS for any free port. The listener is stopped right after reading it,
        // which leaves the port free for the server to bind later.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>Runs the game's server stand-in until disposed.</summary>
    public static IDisposable Server()
    {
        WebApplication app = GameServer.Build("http://127.0.0.1:" + serverPort);
        // The wait makes the server listen before any command can send a request. Tracked is
        // cleared after the start, so each server's record begins empty.
        app.StartAsync().Wait();
        GameServer.Tracked.Clear();
        return new Stopper(app);
    }

    sealed class Stopper : IDisposable
    {
        readonly WebApplication app;
        public Stopper(WebApplication app) { this.app = app; }
        public void Dispose() => app.DisposeAsync().AsTask().Wait();
    }

    /// <summary>A slow network: it takes the game's requests and answers none until disposed.</summary>
    public static IDisposable SilentServer()
    {
        // It is started but never accepts, so connections reach the port and no request ever gets
        // an answer.
        TcpListener listener = new TcpListener(IPAddress.Loopback, serverPort);
        listener.Start();
        return listener;
    }

    public readonly StringBuilder Output = new StringBuilder();
    public readonly string DataDir;
    readonly GameHost host;
    readonly bool ownsDataDir;

    public Game(MyVehicleProp.VehicleType vehicle = MyVehicleProp.VehicleType.Bus, string dataDir = null)
    {
        // Dispose deletes only a folder this instance created. A folder passed in belongs to an
        // earlier Game, so a second run can read what the first one saved.
        ownsDataDir = dataDir == null;
        DataDir = dataDir ?? Directory.CreateTempSubdirectory("game").FullName;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        EnginePlayer.Output = line => Output.AppendLine(line);
        PhoneServices.Achievements.Submitted.Clear();
        PhoneServices.Analytics.Events.Clear();
        PhoneServices.Store.Empty = false;
        UnityEngine.Random.InitState(7);
        host = new GameHost(vehicle);
        host.Start();
    }

    public Game Run(params string[] commands)
    {
        foreach (string command in commands) host.Execute(command);
        return this;
    }

    public string Scene => SceneManager.GetActiveScene().name;
    public T Get<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    /// <summary>
    /// When several live objects share a name, the last one in EnginePlayer.LiveObjects is
    /// returned.
    /// </summary>
    public GameObject Obj(string name) => EnginePlayer.LiveObjects.Last(go => go.name == name);
    public bool Active(string name) => Obj(name).activeInHierarchy;
    public string Text(string name) => Obj(name).GetComponent<Text>().text;
    public GameObject Player => GameObject.FindGameObjectWithTag("Player");
    public int Coins => new PrefsStateSaver().GetPrefsTotalCoins();
    public bool Printed(string text) => Output.ToString().Contains(text);

    /// <summary>Splash and loading done, the home screen started.</summary>
    public Game Home() => Run("wait 12");

    public Game Garage() => Home().Run("click OnWelcomeBonusCollectClicked", "click LoadGarage 1", "wait 3");

    /// <summary>Level 1 (or the one given) with the controls panel and the intro message closed.</summary>
    public Game Level(int level = 1) => Garage().Run("click OnNextButtonClicked", "wait 1", "click OnLevelSelected " + level,
        "wait 2", "click OnCloseControlPanel", "wait 2", "click OnCloseMessagePanel");

    public Game WinBus() => Run("drive BusStop", "wait 8", "drive DropStop", "wait 10");

    public void Dispose()
    {
        // Output goes back to the console, so lines printed after this run no longer land in its
        // buffer.
        EnginePlayer.Output = Console.WriteLine;
        if (ownsDataDir) Directory.Delete(DataDir, true);
    }
}
