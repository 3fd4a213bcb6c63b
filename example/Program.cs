// The host: plays the Unity player's part for the game's scripts. It registers the scenes and
// prefabs, loads the first scene and runs the frame loop on the commands typed on standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class GameHost
{
    /// <summary>
    /// EnginePlayer is reached only through static members, so order matters: Reset first, then the
    /// scene-loaded hook, then the scene and prefab registrations that Start and the scene command
    /// load from.
    /// </summary>
    public GameHost(MyVehicleProp.VehicleType vehicleType)
    {
        EnginePlayer.Reset();
        // Every loaded scene is echoed as a line such as "Scene: SceneHome".
        EnginePlayer.SceneLoaded = name => EnginePlayer.Output("Scene: " + name);
        // The chosen vehicle type is captured by the Home, Garage and Level builders.
        Scenes.Register(vehicleType);
    }

    /// <summary>
    /// Needs the constructor's registrations, since SceneSplash is one of the scenes
    /// Scenes.Register adds.
    /// </summary>
    public void Start() => EnginePlayer.LoadScene("SceneSplash");

    /// <summary>Runs one command; false once the game should end.</summary>
    public bool Execute(string line)
    {
        // At most three words: the command, its first argument, and the rest of the line kept
        // whole, so "click SetName Big Bus" yields click, SetName and "Big Bus"; runs of spaces
        // give no empty entries.
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // A blank line runs no frame and only reports whether the game has asked to quit.
        if (words.Length == 0) return !EnginePlayer.QuitRequested;
        // Null when the command stands alone; wait, key, slide and drive then throw an
        // ArgumentException, which Main reports before reading on.
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "quit":
                return false;
            case "wait":
                // Parsed with the invariant culture, so "0.5" means half a second whatever the
                // machine's locale.
                EnginePlayer.RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "click":
                // The optional third word becomes the single argument of the called method.
                Click(arg, words.Length > 2 ? words[2] : null);
                EnginePlayer.RunFrame();
                break;
            case "slide":
                // An object without a Slider gives a NullReferenceException that Main reports;
                // "slide SliderBGM 0.25" sets the first live SliderBGM.
                Find(arg).GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
                EnginePlayer.RunFrame();
                break;
            case "key":
                // Enum.Parse<KeyCode>(string) matches names case-sensitively, so "Escape" works
                // where "escape" throws an ArgumentException.
                EnginePlayer.PressKey(Enum.Parse<KeyCode>(arg));
                EnginePlayer.RunFrame();
                break;
            case "drive":
                // Places the Player-tagged vehicle on the named object's position and rotation
                // instead of driving it there; with no Player object the null result throws
                // NullReferenceException.
                Transform target = Find(arg).transform, vehicle = GameObject.FindGameObjectWithTag("Player").transform;
                vehicle.position = target.position;
                vehicle.rotation = target.rotation;
                EnginePlayer.RunFrame();
                break;
            case "scene":
                UnityEngine.SceneManagement.SceneManager.LoadScene(arg);
                EnginePlayer.RunFrame();
                EnginePlayer.RunFrame();
                break;
            case "show":
                EnginePlayer.Output(Show());
                break;
            default:
                // An unknown word only produces a message; the loop goes on.
                EnginePlayer.Output("unknown command: " + words[0]);
                break;
        }
        // Game code can end the session itself; its quit request is read after every command.
        return !EnginePlayer.QuitRequested;
    }

    /// <summary>By name, active or not; scene objects first, then the kept ones.</summary>
    static GameObject Find(string name) =>
        EnginePlayer.LiveObjects.OrderBy(go => go.keepOnLoad).FirstOrDefault(go => go.name == name)
        ?? throw new ArgumentException("no object named " + name);

    /// <summary>Calls the public method on the first active behaviour that has it, as a UI button does.</summary>
    static void Click(string method, string arg)
    {
        // Active objects only; OrderBy is stable and false sorts before true, so scene objects
        // come before keepOnLoad ones and each group keeps its LiveObjects order.
        foreach (GameObject go in EnginePlayer.LiveObjects.Where(g => g.activeInHierarchy).OrderBy(g => g.keepOnLoad))
            foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>().Where(b => b.enabled))
            {
                // Chosen by name and parameter count alone: with an argument only one-parameter
                // methods match, without one only parameterless ones, and the first GetMethods
                // yields wins.
                MethodInfo m = behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(mi => mi.Name == method && mi.GetParameters().Length == (arg == null ? 0 : 1));
                if (m == null) continue;
                // The text is converted to the parameter's type, e.g. "2" becomes the int 2; text
                // that does not parse throws FormatException, which Main reports.
                object[] args = arg == null ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
                // An exception inside the game method is unwrapped and logged through
                // Debug.LogException instead of ending the command.
                try { m.Invoke(behaviour, args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                // Returns after the first match, so at most one behaviour is called even when
                // several define the method.
                return;
            }
        // Reached only when no active, enabled behaviour has a matching method.
        EnginePlayer.Output("nothing to click: " + method);
    }

    static string Show()
    {
        // Inactive objects are left out of every section below, with their texts and sounds.
        GameObject[] active = EnginePlayer.LiveObjects.Where(go => go.activeInHierarchy).ToArray();
        StringBuilder s = new StringBuilder("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "\n");
        // Panels are picked by the Panel name prefix, giving e.g. "panels: PanelGame, PanelPause".
        s.Append("panels: " + string.Join(", ", active.Where(go => go.name.StartsWith("Panel")).Select(go => go.name)) + "\n");
        // Each active Image_Lock stands for its parent, so in SceneLevels a line such as "locked:
        // ButtonLevel2, ButtonLevel3" lists the level buttons still showing a lock.
        s.Append("locked: " + string.Join(", ", active.Where(go => go.name == "Image_Lock").Select(go => go.transform.parent.name)) + "\n");
        foreach (GameObject go in active)
        {
            foreach (Text text in go.GetComponents<Text>().Where(t => t.enabled))
                s.Append("text " + go.name + ": " + text.text.Replace("\n", " ") + "\n");
            foreach (Slider slider in go.GetComponents<Slider>())
                s.Append("slider " + go.name + ": " + slider.value.ToString("0.00", CultureInfo.InvariantCulture) + "\n");
            foreach (AudioSource source in go.GetComponents<AudioSource>().Where(a => a.isPlaying))
                s.Append("audio " + go.name + ": " + source.clip.name + " volume " + source.volume.ToString("0.00", CultureInfo.InvariantCulture) + "\n");
            // Components whose lastState is still null are skipped.
            foreach (Animator animator in go.GetComponents<Animator>().Where(a => a.lastState != null))
                s.Append("animator " + go.name + ": " + animator.lastState + "\n");
            foreach (Animation animation in go.GetComponents<Animation>().Where(a => a.lastState != null))
                s.Append("animation " + go.name + ": " + animation.lastState + "\n");
        }
        // TrimEnd drops the newline after the final entry.
        return s.ToString().TrimEnd();
    }

    public static void Main(string[] args)
    {
        // Bus unless "--vehicle" is followed by a type name, matched case-insensitively as in
        // "--vehicle truck"; an unknown name throws before the host exists.
        MyVehicleProp.VehicleType vehicle = MyVehicleProp.VehicleType.Bus;
        int option = Array.IndexOf(args, "--vehicle");
        if (option >= 0 && option + 1 < args.Length) vehicle = Enum.Parse<MyVehicleProp.VehicleType>(args[option + 1], true);
        GameHost host = new GameHost(vehicle);
        host.Start();
        string line;
        // Runs until standard input ends or a command returns false.
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                if (!host.Execute(line)) break;
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is NullReferenceException)
            {
                // Only these exception kinds and their subclasses are reported per line; the loop
                // then reads the next command.
                EnginePlayer.Output("cannot run '" + line.Trim() + "': " + e.Message);
            }
        }
    }
}
