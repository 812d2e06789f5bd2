// Example host: plays the engine's part for the game's scripts. It builds the build's three scenes
// as their scene files would hold them, runs frames of 1/30 s and turns typed commands into clicks,
// keys and contacts (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Length of one simulated frame in seconds. "wait" turns seconds into a whole number of frames
    /// of this length, and Run advances one such frame to build the first scene.
    /// </summary>
    const float frame = 1f / 30;
    static readonly CultureInfo invariant = CultureInfo.InvariantCulture;

    /// <summary>
    /// One entry per level, read at index i - 1 for Level i in GamePlay. This array, goalStates and
    /// cutscenes must each keep eight entries in level order.
    /// </summary>
    static readonly GameState[] checkpointStates = { GameState.load, GameState.noAnimation, GameState.load,
        GameState.noAnimation, GameState.load, GameState.unload, GameState.load, GameState.noAnimation };
    /// <summary>
    /// Gives the state of the LevelComplete on Goal i. For example, Level 4 gets
    /// GameCompleteWithRescue and Level 5 gets none.
    /// </summary>
    static readonly GameState[] goalStates = { GameState.GameCompleteWithPickAndDrop, GameState.GameCompleteWithDrop,
        GameState.GameCompleteWithPick, GameState.GameCompleteWithRescue, GameState.none,
        GameState.GameCompleteWithDrop, GameState.GameCompleteWithPickAndDrop, GameState.finalLevel };
    /// <summary>
    /// Level i gets an inactive Cutscene object assigned to its checkpoint only where entry i - 1
    /// is true, so Levels 2, 4, 5 and 7 get none.
    /// </summary>
    static readonly bool[] cutscenes = { true, false, true, false, false, true, false, true };

    static void Main() { Run(Console.In); }

    /// <summary>
    /// Reads one command per line until the input ends or a script calls Application.Quit. It then
    /// resets the engine, so a later call starts with no objects and with default time scale and
    /// volume.
    /// </summary>
    public static void Run(TextReader input)
    {
        EngineLoop.Scenes = new (string, Action)[] { ("Loader", Loader), ("mainMenu", MainMenuScene), ("GamePlay", GamePlay) };
        // This only marks scene 0 as pending. The Frame below builds Loader at its end and wakes
        // its scripts, whose Start runs in the next frame.
        SceneManager.LoadScene(0);
        EngineLoop.Frame(frame);
        string line;
        while (!EngineLoop.quit && (line = input.ReadLine()) != null)
        {
            // Runs of spaces collapse, and a blank line yields no words and is skipped.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // The filter below catches a missing word (IndexOutOfRangeException), a number that
            // does not parse (FormatException) and an unknown key name (ArgumentException from
            // Enum.Parse), so a mistyped line is reported and reading goes on.
            try
            {
                if (words.Length > 0) Command(words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("bad command: " + line);
            }
        }
        if (EngineLoop.quit) Console.WriteLine("game quit");
        EngineLoop.Reset();
    }

    static void Command(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                // Seconds are rounded to frames. "wait 0.5" gives 15 frames, while "wait 0.01"
                // gives 0.3, which rounds to 0, so no frame runs. The loop also stops at once
                // after a quit.
                for (int n = (int)Math.Round(float.Parse(words[1], invariant) / frame); n > 0 && !EngineLoop.quit; n--)
                    EngineLoop.Frame(frame);
                break;
            // Words after the fourth are ignored, and with no fourth word only methods without
            // parameters can match.
            case "click": Click(words[1], words[2], words.Skip(3).FirstOrDefault()); break;
            // The key is only queued, and Input reports it during the next frame, so it takes
            // effect at the next wait.
            case "key": EngineLoop.Press(Enum.Parse<KeyCode>(words[1])); break;
            case "trigger": Contact(words[1], words[2], true); break;
            case "collide": Contact(words[1], words[2], false); break;
            case "show": Show(words[1]); break;
            case "state":
                // Shows the saved preference lines as written in the file, joined by commas, or
                // nothing when no file exists yet.
                var prefs = File.Exists(PlayerPrefs.file) ? File.ReadAllLines(PlayerPrefs.file) : new string[0];
                Console.WriteLine(string.Format(invariant, "scene={0} timeScale={1} volume={2} prefs={3}",
                    SceneManager.GetActiveScene().name, Time.timeScale, AudioListener.volume, string.Join(",", prefs)));
                break;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
    }

    static GameObject Active(string name)
    {
        // Find returns the first object with that name in a depth-first search of the roots, so
        // with duplicate names only the first can be reached.
        var go = EngineLoop.Find(name);
        if (go == null) Console.WriteLine("no object " + name);
        else if (!go.activeInHierarchy) Console.WriteLine(name + " is inactive");
        else return go;
        return null;
    }

    // What a UI button does: calls the public method on the object's script that has it.
    static void Click(string name, string method, string arg)
    {
        var go = Active(name);
        if (go == null) return;
        int count = arg == null ? 0 : 1;
        // Scripts are tried in the order they were added. The first one with a matching method is
        // called, and the rest are skipped.
        foreach (var script in go.GetComponents<MonoBehaviour>())
        {
            // GetMethods without flags lists only public methods, inherited ones included. A match
            // needs the same name and exactly as many parameters as count, so zero without an
            // argument and one with it.
            var m = script.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == count);
            if (m == null) continue;
            // The word is converted to the parameter's type with the invariant culture, so "3"
            // fills an int and "2.5" a float whatever the machine's locale.
            var args = count == 0 ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, invariant) };
            // An exception inside the called method is logged with its type and message instead of
            // ending the host.
            try { m.Invoke(script, args); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
            return;
        }
        Console.WriteLine(name + " has no " + method);
    }

    static void Contact(string name, string otherName, bool trigger)
    {
        GameObject go = Active(name), other = Active(otherName);
        if (go == null || other == null) return;
        var collider = go.GetComponent<Collider>();
        if (!trigger)
        {
            // A collision needs no collider. Each object gets OnCollisionEnter with a Collision
            // naming the other, the first named object first.
            go.SendMessage("OnCollisionEnter", new Collision(other));
            other.SendMessage("OnCollisionEnter", new Collision(go));
        }
        else if (collider == null || !collider.enabled)
            Console.WriteLine(name + " has no enabled collider");
        else
        {
            // A trigger needs an enabled collider only on the first object. Each side gets
            // OnTriggerEnter with the other's collider, and the first gets null if the second has
            // none.
            go.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
            other.SendMessage("OnTriggerEnter", collider);
        }
    }

    static void Show(string name)
    {
        // Uses Find rather than Active, so inactive objects are listed too, with active= showing
        // their own flag.
        var go = EngineLoop.Find(name);
        if (go == null) { Console.WriteLine("no object " + name); return; }
        var t = go.transform;
        // Vectors print as (x, y, z) with at most two decimals, and rotation shows the stored
        // Euler angles in degrees.
        var text = string.Format("{0} active={1} position={2} local={3} rotation={4} scale={5}",
            name, go.activeSelf, t.position, t.localPosition, t.localRotation.eulerAngles, t.localScale);
        // Every component but Transform is listed with its public instance fields and properties.
        foreach (var c in go.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            text += " | " + c.GetType().Name;
            // The walk up the base types stops at MonoBehaviour, Behaviour or Component. Members
            // declared there, such as Behaviour's enabled, are left out, while a Collider still
            // shows its own enabled field.
            for (var type = c.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
                foreach (var member in type.GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    var field = member as FieldInfo;
                    var property = member as PropertyInfo;
                    // Methods and other members have neither a field nor a property type, so kind
                    // is null and they print nothing.
                    var kind = field?.FieldType ?? property?.PropertyType;
                    var value = field != null ? field.GetValue(c) : property?.GetValue(c);
                    // Engine objects print by name, or as null when unset or destroyed, since the
                    // bool conversion treats a destroyed object as false. Other types such as
                    // Vector3 fall through both branches and are skipped.
                    if (typeof(UnityEngine.Object).IsAssignableFrom(kind))
                        text += " " + member.Name + "=" + (value is UnityEngine.Object named && named ? named.name : "null");
                    else if (kind != null && (kind.IsPrimitive || kind.IsEnum || kind == typeof(string)))
                        text += " " + member.Name + "=" + Convert.ToString(value, invariant);
                }
        }
        Console.WriteLine(text);
    }

    /// <summary>
    /// Creates a named object under an optional parent with a local position and an active flag.
    /// Each scene below is built only from these calls and AddComponent.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // The new object starts as a root. Setting the parent moves it from the roots into the
        // parent's children, and x, y and z stay local to that parent.
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        // Inside a scene build this only records the flag, and the engine wakes the finished
        // scene's scripts afterwards. So fields assigned after AddComponent are already set when
        // Awake runs.
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The SceneStateMechaine holds its canvas, under which the loading bar's Image sits three
    /// objects deep (panel, frame, bar).
    /// </summary>
    static void Loader()
    {
        var loader = Make("Loader").AddComponent<SceneStateMechaine>();
        loader.canvas = Make("LoaderCanvas", loader.gameObject);
        loader.canvas.AddComponent<Canvas>();
        Make("LoadingBar", Make("LoadingFrame", Make("LoadingPanel", loader.canvas))).AddComponent<Image>();
    }

    static void MainMenuScene()
    {
        var menu = Make("MainMenu").AddComponent<MainMenu>();
        menu.buttonPnl = Make("ButtonPanel", menu.gameObject, y: -3.3f);
        menu.exitPnl = Make("ExitPanel", menu.gameObject, x: 8.39f);
        menu.levelPnl = Make("LevelPanel", menu.gameObject, x: 8.39f);
        for (int i = 1; i <= 8; i++) Make("LevelButton" + i, menu.levelPnl);
        Make("LevelTitle", menu.levelPnl);
        Make("BackButton", menu.levelPnl);
        // OverlayN is the lock hidden once N levels are completed.
        for (int i = 1; i <= 8; i++) Make("Overlay" + i, menu.levelPnl);
        var intro = Make("Intro").AddComponent<mainmenu>();
        intro.btnTest = Make("BtnTest", intro.gameObject, x: 6);
        intro.btnTest.transform.localScale = Vector3.zero;
    }

    static void GamePlay()
    {
        var ui = Make("UI").AddComponent<UIController>();
        var story = Make("StoryPanel", ui.gameObject).AddComponent<StroyController>();
        story.gameObject.AddComponent<DailogController>();
        story.mainPnl = Make("HUD", ui.gameObject, false);
        Make("PausePanel", ui.gameObject, false, y: 10);
        ui.winPnl = Make("WinPanel", ui.gameObject, false, y: 10);
        ui.failPnl = Make("FailPanel", ui.gameObject, false, y: 10);
        ui.failWithTime = Make("TimeOutPanel", ui.gameObject, false, y: 10);
        ui.FinalLevel = Make("FinalPanel", ui.gameObject, false, y: 10);
        ui.finalAnimation = Make("FinalAnimation", ui.gameObject, false);
        ui.pickNdropAnimation = Make("PickDropAnimation", ui.gameObject, false);
        ui.RescueAnimation = Make("RescueAnimation", ui.gameObject, false);
        ui.loadingAnimation = Make("LoadingAnimation", ui.gameObject, false);
        ui.UnloadAnimation = Make("UnloadingAnimation", ui.gameObject, false);
        for (int i = 1; i <= 8; i++) Make("Story" + i, story.gameObject, false);
        ui.RccCamera = Make("RccCamera");
        // One Canvas component is shared by the UI controller's and the story controller's
        // RccCanvase fields.
        ui.RccCanvase = story.RccCanvase = Make("RccCanvas").AddComponent<Canvas>();

        var map = Make("Minimap").AddComponent<KGFMapSystem>();
        var players = Make("PlayerManager").AddComponent<PlayerManager>();
        // Truck1 and Truck2 fill players[0] and players[1] in that order.
        players.players = new GameObject[2];
        for (int i = 1; i <= 2; i++)
        {
            var truck = Make("Truck" + i, players.gameObject).AddComponent<TruckController>();
            players.players[i - 1] = truck.gameObject;
            truck.tag = "Player";
            truck._rigidbody = truck.gameObject.AddComponent<Rigidbody>();
            truck.gameObject.AddComponent<BoxCollider>();
            // The trailer is a child six units behind its truck, with its own Rigidbody and
            // collider, so contacts can name the truck or the trailer separately.
            var trailer = Make("Trailer" + i, truck.gameObject, z: -6);
            trailer.AddComponent<GameOver>();
            trailer.AddComponent<BoxCollider>();
            truck._TrailerRigidBody = trailer.AddComponent<Rigidbody>();
            // Both trucks share the one minimap, while each has its own map icon and inactive
            // Seeds object.
            truck.kgs = map;
            truck.seeds = Make("Seeds" + i, truck.gameObject, false);
            truck.icon = Make("TruckIcon" + i, truck.gameObject).AddComponent<KGFMapIcon>();
        }

        var levels = Make("LevelController").AddComponent<LevelController>();
        // Builds eight inactive levels. Level 4, for example, gets Checkpoint4 with
        // checkpointStates[3] = noAnimation, Goal4 with goalStates[3] = GameCompleteWithRescue,
        // and no Cutscene4.
        for (int i = 1; i <= 8; i++)
        {
            // Each level sits at the origin, so its children's local positions are also world
            // positions: checkpoint and marker at z 100, goal at x 50 and z 200.
            var level = Make("Level" + i, levels.gameObject, false);
            var checkpoint = Make("Checkpoint" + i, level, z: 100).AddComponent<NextPart>();
            // The collider lets a "trigger" command name the checkpoint first, which needs an
            // enabled collider on the first named object.
            checkpoint.gameObject.AddComponent<BoxCollider>();
            checkpoint.gs = checkpointStates[i - 1];
            checkpoint.nextPart = Make("Goal" + i, level, false, x: 50, z: 200);
            checkpoint.nextPart.AddComponent<BoxCollider>();
            checkpoint.nextPart.AddComponent<LevelComplete>().gs = goalStates[i - 1];
            checkpoint.arrow = Make("Marker" + i, level, y: 10, z: 100);
            checkpoint.arrow.AddComponent<RotatArrow>();
            Make("MarkerIcon" + i, checkpoint.arrow).AddComponent<KGFMapIcon>();
            // obj holds a single Props object for each level.
            checkpoint.obj = new[] { Make("Props" + i, level) };
            if (cutscenes[i - 1]) checkpoint.Animation = Make("Cutscene" + i, level, false);
        }

        var timer = Make("Timer").AddComponent<Timer>();
        timer.time = Make("TimerText", timer.gameObject).AddComponent<tk2dTextMesh>();
        var positions = Make("PositionManager").AddComponent<PositionManager>();
        positions.randomPosition = true;
        // Position1 to Position4 sit at x 20, 40, 60 and 80, all at z 40.
        positions.Positions = Enumerable.Range(1, 4).Select(i => Make("Position" + i, positions.gameObject, x: 20 * i, z: 40).transform).ToArray();
        // Bus1 to Bus3 start active at x -20, -40 and -60, while Bus4 at x -80 starts inactive
        // because i < 4 fails for it. All sit at z -40.
        positions.Bus = Enumerable.Range(1, 4).Select(i => Make("Bus" + i, positions.gameObject, i < 4, x: -20 * i, z: -40)).ToArray();
        foreach (var bus in positions.Bus)
        {
            bus.tag = "cars";
            bus.AddComponent<AICar>();
            bus.AddComponent<BoxCollider>();
        }
        // The rock and pointer are roots outside any level, so they start active while every level
        // starts inactive.
        var rock = Make("Rock", z: 150);
        rock.tag = "rock";
        rock.AddComponent<BoxCollider>();
        Make("Pointer", y: 5).AddComponent<LookAt>();
    }
}
