// Stand-in for Unity's player loop, time, input and immediate GUI (UnityEngine), written from this game's
// callers; it is not Unity. A host builds a scene's objects in code and calls Engine.Frame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly List<(Object target, float at)> doomed = new List<(Object, float)>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly Stopwatch watch = new Stopwatch();
        internal static int frame;
        static float lastFrameSeconds;

        //unloads the scene that runs (OnDestroy for each object) and starts scene index
        public static void BeginScene(int index)
        {
            foreach (GameObject o in objects.ToArray())
                if (o.transform.parent == null) DestroyNow(o);
            routines.Clear();
            doomed.Clear();
            loads.Clear();
            Application.loadedLevel = index;
            SceneManagement.SceneManager.sceneAskedFor = -1;
        }

        //a player's click at that screen point, in the next frame
        public static void Click(Vector3 screenPoint)
        {
            Input.mousePosition = screenPoint;
            Input.fire1 = true;
        }

        //a key or a GUI.Button label pressed in the next frame
        public static void PressKey(string key) => Input.key = key;
        public static void PressButton(string label) => GUI.pressed = label;

        //one frame of at least seconds of game time; as in Unity, a slow frame counts its real time, up to a third of a second
        public static void Frame(float seconds)
        {
            watch.Restart();
            frame++;
            Time.deltaTime = Math.Min(Math.Max(seconds, lastFrameSeconds), 1f / 3f) * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (AsyncOperation load in loads.ToArray())
                load.Advance();
            foreach (MonoBehaviour b in Behaviours())
                if (!b.started && Alive(b)) { b.started = true; Send(b, "Start"); }
            Send("FixedUpdate");
            Send("Update");
            foreach (Coroutine c in routines.ToArray())
            {
                if (!Alive(c.owner)) routines.Remove(c);
                else if (c.frame < frame && Time.time >= c.resumeAt && !c.Step()) routines.Remove(c);
            }
            GUI.drawn.Clear();
            Send("OnGUI");
            GUI.pressed = Input.key = null;
            Input.fire1 = false;
            foreach (var (target, at) in doomed.ToArray())
                if (at <= Time.time) { doomed.Remove((target, at)); DestroyNow(target); }
            lastFrameSeconds = (float)watch.Elapsed.TotalSeconds;
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && Alive(b)) Send(b, message);
        }

        static bool Alive(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            foreach (GameObject o in objects.ToArray())
                if (o.activeInHierarchy)
                    foreach (Component c in o.components)
                        if (c is MonoBehaviour b && b.awoken) found.Add(b);
            return found;
        }

        //calls a message method of any visibility
        static void Send(MonoBehaviour b, string message)
        {
            if (!messages.TryGetValue((b.GetType(), message), out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(b.GetType(), message)] = m;
            }
            //as in Unity, an exception is logged and the frame goes on
            try { m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception e) { Debug.Log(e); }
        }

        //Awake for behaviours of an object now active, and of its children
        internal static void Awaken(GameObject o)
        {
            if (!o.activeInHierarchy) return;
            foreach (Component c in o.components.ToArray())
                if (c is MonoBehaviour b && !b.awoken) { b.awoken = true; Send(b, "Awake"); }
            foreach (Transform child in o.transform.children.ToArray())
                Awaken(child.gameObject);
        }

        internal static void Destroy(Object target, float t) => doomed.Add((target, Time.time + t));

        static void DestroyNow(Object target)
        {
            if (!target) return;
            if (target is GameObject o)
            {
                foreach (Transform child in o.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                foreach (Component c in o.components.ToArray())
                    DestroyNow(c);
                o.transform.parent = null;
                objects.Remove(o);
            }
            else if (target is Component c)
            {
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
            }
            target.destroyed = true;
        }

        //runs to the first yield at once, as Unity does
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            if (c.Step()) routines.Add(c);
            return c;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float resumeAt;

        internal bool Step()
        {
            frame = Engine.frame;
            if (!routine.MoveNext()) return false;
            resumeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : Time.time;
            return true;
        }
    }

    //waits in game time
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Input
    {
        internal static bool fire1;
        internal static string key;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(string name) => key == name;
        public static bool GetButtonDown(string buttonName) => buttonName == "Fire1" && fire1;
    }

    public static class GUI
    {
        internal static string pressed;
        //labels of the buttons drawn in the last frame
        public static readonly List<string> drawn = new List<string>();

        public static bool Button(Rect position, string text)
        {
            drawn.Add(text);
            return text == pressed;
        }
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 800;
    }

    //the log goes to standard error, aside from what a host shows
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }
}
