// Does the engine's part for the scripts in src/: builds the three scenes in code, runs the frames
// and turns typed commands into the calls that the scenes' buttons, events and physics would make.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes, built as the engine's scene loading would: objects, components, and each script's
/// serialized fields.
/// </summary>
public static class Scenes {
    /// <summary>
    /// Picks the builder by exact scene name. Any other name throws ArgumentException, so "load"
    /// with a mistyped name prints an error line from Main's catch. In that case Engine.Load has
    /// already cleared the old objects and renamed the scene, so nothing is left to print.
    /// </summary>
    public static void Build(string scene) {
        switch (scene) {
            case "Garage": BuildGarage(); break;
            case "Start": BuildStart(); break;
            case "Demo-Motor 1": BuildRace(); break;
            default: throw new ArgumentException("no scene named " + scene);
        }
    }

    /// <summary>
    /// Builds the scene, as a start of the game does, and runs its first frame.
    /// </summary>
    public static void Load(string scene) {
        // Engine.Load calls back through build. That callback also serves the loads that
        // Application.LoadLevelAsync starts at a frame's end, so it has to be set before any scene
        // is loaded.
        Engine.build = Build;
        Engine.Load(scene);
        // The first frame runs Start on every active behaviour. The scene's opening state is
        // therefore in place before it is printed or any command runs. Objects built inactive get
        // their Start only in the first frame after they are activated.
        Engine.Frame();
    }

    public static void BuildGarage() {
        // (-5, 1, -10) is the same place as Point Camera Main, so the camera starts at the
        // main-menu point.
        Obj("Main Camera", null, -5, 1, -10).AddComponent<Camera>();
        // The row stands at x = 10 x index, so the chosen vehicle is at x = 0, in view.
        var cars = Obj("Cars", null, 10 * Garage.indexCar).transform;
        for (int i = 0; i < 3; i++) {
            // Each vehicle's x is an offset from Cars. With indexCar 1, Cars is at x = 10 and
            // Vehicle 1 is at 10 - 10 = 0.
            Obj("Vehicle " + i, cars, -10 * i).AddComponent<Rotate>();
        }
        var panelGara = Obj("Panel Garage").transform;
        var panelName = Obj("Panel Name").transform;
        var option = Obj("Panel Option").transform;
        // Its slider and percent text are also built inactive. Print's Shown would hide them
        // anyway while this parent is inactive.
        var loading = Obj("Loading Screen", active: false).transform;
        var buttonOkName = Obj("Button OK Name", panelName).AddComponent<Button>();
        // Starts disabled, so a ClickOkName typed before any name is dropped by Do.
        buttonOkName.enabled = false;
        // Set runs before the first frame, so Garage's Start already sees every field. The
        // arguments are name/value pairs, and each name must be the exact field name as spelled in
        // Garage.
        Set(Obj("Garage").AddComponent<Garage>(),
            "cars", cars, "panelGara", panelGara, "panelMain", Obj("Panel Main").transform,
            "pointCameraGara", Obj("Point Camera Garage", null, 0, 1, -10).transform,
            "pointCameraMain", Obj("Point Camera Main", null, -5, 1, -10).transform,
            "btPreShow", Obj("Previous Show", null, -300).transform,
            "btPreHide", Obj("Previous Hide", null, -500).transform,
            "btChoseShow", Obj("Choose Show", null, 0, -200).transform,
            "btChoseHide", Obj("Choose Hide", null, 0, -400).transform,
            "btNextShow", Obj("Next Show", null, 300).transform,
            "btNextHide", Obj("Next Hide", null, 500).transform,
            "btPre", Obj("Previous", panelGara, -500).transform,
            "btChose", Obj("Choose", panelGara, 0, -400).transform,
            "btNext", Obj("Next", panelGara, 500).transform,
            "imageLoadingScreen", loading, "panelOption", option,
            "pointMoveMainHide", Obj("Main Hide", null, -400).transform,
            "pointMoveMainShow", Obj("Main Show").transform,
            "panelShare", Obj("Panel Share").transform, "panelInputName", panelName,
            "toggleAccelation", Obj("Toggle Acceleration", option).AddComponent<Toggle>(),
            "toggleSteering", Obj("Toggle Steering", option).AddComponent<Toggle>(),
            "sliderLoading", Obj("Slider Loading", loading, active: false).AddComponent<Slider>(),
            "textPercentLoading", Obj("Text Percent Loading", loading, active: false).AddComponent<Text>(),
            "inputFieldName", Obj("Input Name", panelName).AddComponent<InputField>(),
            "buttonOkName", buttonOkName);
    }

    public static void BuildStart() {
        // Built inactive with its toggles inside. Acceleration is on and Steering off until a
        // saved scheme changes them.
        var settings = Obj("Panel Setting", active: false);
        var loadingText = Obj("Loading Text", active: false).AddComponent<Text>();
        loadingText.text = "Loading...";
        var toggleAccelation = Obj("Toggle Acceleration", settings.transform).AddComponent<Toggle>();
        toggleAccelation.isOn = true;
        Set(Obj("Start Scene").AddComponent<StartScene>(),
            "loadingText", loadingText, "toggleAccelation", toggleAccelation,
            "toggleSteering", Obj("Toggle Steering", settings.transform).AddComponent<Toggle>(),
            "panelSetting", settings, "panelMainMenu", Obj("Panel Main Menu"));
    }

    public static void BuildRace() {
        var camera = Obj("Main Camera");
        camera.AddComponent<Camera>();
        var motor = Obj("Motor");
        motor.AddComponent<MotorControl>();
        // These are children, so they move with the bike: View1 stays at the bike's position + (0,
        // 2, -4).
        Obj("View1", motor.transform, 0, 2, -4);
        Obj("View2", motor.transform, 0, 1, 1);
        // UIController's comments leave these two to the scene.
        UIController.startPos = Obj("Start Point", null, 100, 0, 50).transform;
        // Quaternion holds degrees here, and forward at y = 90 is +x. In gear 1 at speed 10, one
        // second takes the bike from x = 100 to about 110.
        UIController.startPos.rotation = new Quaternion { y = 90 };
        UIController.MotorObject = motor;
        Set(Obj("UIController").AddComponent<UIController>(), "cameraCotrol", camera.AddComponent<MotorCamera>(), "MotorPrefab", motor);
        // "collide Rock Road" passes this object as the contact.
        Obj("Road").tag = "road";
        // The template is inactive, so it gets no Start or Update and is not counted as a rock.
        // Instantiate's copies are created active.
        var rock = Obj("Rock", active: false);
        rock.AddComponent<RockRoll>();
        var rocks = Obj("GenerateRocks").AddComponent<GenerateRocks>();
        rocks.prefab = rock.transform;
        // Three drop points at x = 150, 200 and 250, each at height 20.
        rocks.rocksArray = Enumerable.Range(1, 3).Select(i => Obj("Rock Point " + i, null, 100 + 50 * i, 20, 50).transform).ToArray();
        Set(Obj("RoadBarriesManager").AddComponent<RoadBarriesManager>(),
            "roadBarries", Enumerable.Range(0, 25).Select(i => Obj("Barrier " + i, null, 100 + 20 * i, 0, 52).transform).ToArray());
    }

    /// <summary>
    /// With a parent, x, y and z are the offset from it.
    /// </summary>
    private static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true) {
        // The constructor adds the object to Engine.objects. Every built object is therefore in
        // frames, in Find and in Print, in build order.
        var gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, y, z);
        // The position is set while there is no parent, so it is stored as the offset. Attaching
        // the parent afterwards keeps that offset, which is how x, y and z become relative to the
        // parent.
        gameObject.transform.parent = parent;
        gameObject.SetActive(active);
        return gameObject;
    }

    private static void Set(object script, params object[] fieldsAndValues) {
        for (int i = 0; i < fieldsAndValues.Length; i += 2) {
            // Non-public fields count too, since serialized private fields are filled this way. A
            // misspelt name makes GetField return null, and the SetValue call then throws.
            var field = script.GetType().GetField((string)fieldsAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            field.SetValue(script, fieldsAndValues[i + 1]);
        }
    }
}

/// <summary>
/// The console: starts a scene, takes one command a line and prints the scene after each.
/// </summary>
public static class Program {
    public static void Main(string[] args) {
        // With no argument it starts in the Garage. A scene name containing a space, like
        // "Demo-Motor 1", must arrive as one argument.
        Scenes.Load(args.Length > 0 ? args[0] : "Garage");
        Print();
        // Stops at end of input, or once a command led to Application.Quit.
        for (string line; !Engine.quit && (line = Console.ReadLine()) != null;) {
            try {
                Do(line.Trim());
            } catch (Exception e) {
                // Handlers called by reflection throw TargetInvocationException, so the inner
                // exception's message is the useful one.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
            Print();
        }
    }

    /// <summary>
    /// Runs one typed command, as the scene's buttons, events and physics would.
    /// </summary>
    public static void Do(string line) {
        // Only the first space splits: "collide Rock Motor" gives "collide" and "Rock Motor". A
        // command with no space gives rest "".
        var words = line.Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0]) {
            case "wait":
                // Runs round(seconds / 0.02) frames, so "wait 0.5" is 25 frames. The invariant
                // culture keeps "." as the decimal mark.
                Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "load":
                Scenes.Load(rest);
                break;
            case "type":
                Find<InputField>().text = rest;
                // Setting the text first and then calling EditName is what the field's change
                // event would do.
                Find<Garage>().EditName();
                break;
            case "collide":
                var names = rest.Split(' ');
                // The contact is the first object with the second name, and First throws if there
                // is none. The message goes to every active object with the first name, such as
                // all the rocks. ToList fixes that set before any handler runs.
                var contact = new Collision { gameObject = Engine.objects.First(o => o.name == names[1]) };
                foreach (var o in Engine.objects.Where(o => o.name == names[0] && o.activeSelf).ToList()) {
                    o.SendMessage("OnCollisionEnter", contact);
                }
                break;
            default:
                // The engine ignores a click on a disabled button.
                if (words[0] == "ClickOkName" && !Find<Button>().enabled) {
                    break;
                }
                // Each built scene has only one of these controllers, so this finds the current
                // scene's handler object.
                var controller = (MonoBehaviour)Find<Garage>() ?? (MonoBehaviour)Find<StartScene>() ?? Find<UIController>();
                var handler = controller.GetType().GetMethod(words[0]) ?? throw new ArgumentException("no command or handler " + words[0]);
                // Only public methods are found. An argument is parsed as one int, so
                // "ChoseSetting 1" calls ChoseSetting(1), and a non-number throws FormatException.
                handler.Invoke(controller, rest == "" ? null : new object[] { int.Parse(rest) });
                break;
        }
    }

    private static T Find<T>() {
        // First match in build order, inactive objects included. Returns null when no object has a
        // T.
        return Engine.objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    private static void Print() {
        if (Engine.quit) {
            Console.WriteLine("Application.Quit was called: the game ends");
            return;
        }
        Console.WriteLine(Engine.scene);
        foreach (var o in Engine.objects.Where(Shown)) {
            Console.WriteLine(("  " + o.name + " " + o.transform.position + " " + o.transform.rotation.y.ToString("0.#") + "° " + Value(o)).TrimEnd());
        }
    }

    /// <summary>
    /// Active, under active parents.
    /// </summary>
    private static bool Shown(GameObject o) {
        // Recurses up the parent chain, so an inactive ancestor hides every object below it.
        return o.activeSelf && (o.transform.parent == null || Shown(o.transform.parent.gameObject));
    }

    private static string Value(GameObject o) {
        // Only the first matching kind is shown, checked in this order.
        return o.GetComponent<Text>() is Text text ? "\"" + text.text + "\""
            : o.GetComponent<InputField>() is InputField field ? "\"" + field.text + "\""
            : o.GetComponent<Toggle>() is Toggle toggle ? (toggle.isOn ? "on" : "off")
            : o.GetComponent<Slider>() is Slider slider ? slider.value.ToString("0.00")
            : o.GetComponent<Button>() is Button button ? (button.enabled ? "enabled" : "disabled")
            : "";
    }
}
