// A plain stand-in for the Unity engine: only the members that the scripts in src/ call, and the
// frame loop (Engine) that the host program drives in the engine's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class SerializeField : Attribute {
    }

    /// <summary>
    /// The current scene and its frame loop; the host sets build, loads a scene and runs frames.
    /// </summary>
    public static class Engine {
        public static string scene;
        public static readonly List<GameObject> objects = new List<GameObject>();
        /// <summary>
        /// Set by the host: builds the named scene's objects.
        /// </summary>
        public static Action<string> build;
        public static bool quit;
        internal static AsyncOperation loading;
        internal static double time;
        private static int frame;
        private static List<Routine> routines = new List<Routine>();

        private class Routine {
            public IEnumerator steps;
            public int frame;
            public double until;
        }

        /// <summary>
        /// Drops the scene's objects and coroutines and asks the host to build the named scene.
        /// </summary>
        public static void Load(string name) {
            objects.Clear();
            routines.Clear();
            loading = null;
            scene = name;
            build(name);
        }

        public static void Run(float seconds) {
            for (int i = Mathf.RoundToInt(seconds / Time.deltaTime); i > 0 && !quit; i--) {
                Frame();
            }
        }

        /// <summary>
        /// One frame: Start, Update and LateUpdate, then, with game time moved on to the frame's
        /// end, the coroutines whose wait is over, the objects whose Destroy time has come, and an
        /// allowed level load.
        /// </summary>
        public static void Frame() {
            frame++;
            var behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var method in new[] { "Start", "Update", "LateUpdate" }) {
                foreach (var behaviour in behaviours.Where(b => b.gameObject.activeSelf && b.started != (method == "Start"))) {
                    behaviour.started = true;
                    GameObject.Call(behaviour, method, null);
                }
            }
            time += Time.deltaTime;
            foreach (var routine in routines.Where(r => r.frame < frame && r.until <= time + 1e-4).ToList()) {
                routines.Remove(routine);
                Step(routine.steps);
            }
            objects.RemoveAll(o => o.destroyAt <= time + 1e-4);
            if (loading != null && loading.allowSceneActivation) {
                Load(loading.scene);
            }
        }

        /// <summary>
        /// Runs a coroutine to its next yield and keeps it until that wait is over.
        /// </summary>
        internal static void Step(IEnumerator steps) {
            if (steps.MoveNext()) {
                var wait = steps.Current as WaitForSeconds;
                routines.Add(new Routine { steps = steps, frame = frame, until = time + (wait == null ? 0 : wait.seconds) });
            }
        }
    }

    public class Object {
        public string name;

        /// <summary>
        /// An active copy with the same name and component types; a component's copy is the
        /// matching component of the copied object.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var copy = new GameObject(source.name);
            foreach (var component in source.components.Skip(1)) {
                copy.AddComponent(component.GetType());
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return original is GameObject ? copy : copy.components.First(c => c.GetType() == original.GetType());
        }

        public static void Destroy(Object obj, float t) {
            ((GameObject)obj).destroyAt = Engine.time + t;
        }
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal double destroyAt = double.MaxValue;
        public string tag;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject(string name) {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type) {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Calls the method, public or not, on each component that has it.
        /// </summary>
        public void SendMessage(string method, object value = null) {
            foreach (var component in components.ToList()) {
                Call(component, method, value);
            }
        }

        internal static void Call(Component component, string method, object value) {
            var found = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            found?.Invoke(component, found.GetParameters().Length == 0 ? null : new[] { value });
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) {
            Engine.Step(routine);
        }
    }

    /// <summary>
    /// A child's position is its parent's plus its own offset; rotation is not applied to the offset.
    /// </summary>
    public class Transform : Component {
        private Vector3 offset;
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();
        public Quaternion rotation;

        public Vector3 position {
            get { return parentTransform == null ? offset : parentTransform.position + offset; }
            set { offset = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent {
            get { return parentTransform; }
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// The direction of the rotation's angle about the vertical: 0 is +z, 90 is +x.
        /// </summary>
        public Vector3 forward {
            get {
                double angle = rotation.y * Math.PI / 180;
                return new Vector3((float)Math.Sin(angle), 0, (float)Math.Cos(angle));
            }
        }

        public Transform GetChild(int index) {
            return children[index];
        }

        public Transform FindChild(string name) {
            return children.FirstOrDefault(c => c.gameObject.name == name);
        }

        public void Rotate(Vector3 eulerAngles) {
            rotation = new Quaternion { x = rotation.x + eulerAngles.x, y = rotation.y + eulerAngles.y, z = rotation.z + eulerAngles.z };
        }
    }

    public class Camera : Behaviour {
        public static Camera main {
            get { return Engine.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }
    }

    public class Collision {
        public GameObject gameObject;
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up { get { return new Vector3(0, 1, 0); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return Length(a - b) < 1e-4f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object other) { return other is Vector3 && this == (Vector3)other; }
        public override int GetHashCode() { return 0; }
        public override string ToString() { return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }

        private static float Length(Vector3 v) {
            return (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
        }

        /// <summary>
        /// Moves at most maxDistanceDelta towards target, landing exactly on it once within reach.
        /// </summary>
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
            float distance = Length(target - current);
            return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
        }
    }

    /// <summary>
    /// Holds Euler angles in degrees.
    /// </summary>
    public struct Quaternion {
        public float x, y, z;
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color {
        public float r, g, b, a;
        public static Color red { get { return new Color { r = 1, a = 1 }; } }
    }

    public enum FontStyle { Normal, Bold }

    public class GUIStyleState {
        public Color textColor;
    }

    public class GUIStyle {
        public int fontSize;
        public FontStyle fontStyle;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class Mathf {
        public static int Abs(int value) { return Math.Abs(value); }
        public static int Clamp(int value, int min, int max) { return Math.Clamp(value, min, max); }
        public static int RoundToInt(float value) { return (int)Math.Round(value); }
    }

    public static class Time {
        public static float deltaTime { get { return 0.02f; } }
    }

    public static class Random {
        private static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) {
            return random.Next(min, max);
        }
    }

    /// <summary>
    /// Saved values, kept in memory for as long as the program runs.
    /// </summary>
    public static class PlayerPrefs {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue) {
            return values.TryGetValue(key, out var value) ? (int)value : defaultValue;
        }

        public static string GetString(string key) {
            return values.TryGetValue(key, out var value) ? (string)value : "";
        }

        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
    }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame {
    }

    public class AsyncOperation {
        internal string scene;
        public bool allowSceneActivation = true;
    }

    public static class Application {
        /// <summary>
        /// The load activates at the end of a frame in which allowSceneActivation is true.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(string name) {
            Engine.loading = new AsyncOperation { scene = name };
            return Engine.loading;
        }

        public static void Quit() {
            Engine.quit = true;
        }
    }
}

namespace UnityEngine.UI {
    public class Toggle : Component {
        public bool isOn;
    }

    public class Slider : Component {
        private float current;
        public float value {
            get { return current; }
            set { current = Math.Clamp(value, 0, 1); }
        }
    }

    public class Text : Component {
        public string text;
    }

    public class InputField : Component {
        public string text = "";
    }

    public class Button : Behaviour {
    }
}
