// Stand-in for Unity's engine services: Time, Input, Screen, Camera, scenes, Resources, PlayerPrefs, Application, Debug, Social, WWW.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        internal static float deltaTimeValue;
        internal static bool inFixedStep;
        public static float timeScale = 1f;
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : deltaTimeValue; } }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
    }

    public enum KeyCode
    {
        None, Space, Return, Escape, LeftArrow, RightArrow, UpArrow, DownArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Mouse0
    }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    /// <summary>Input state fed by the host, one frame at a time.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly List<KeyCode> queuedDown = new List<KeyCode>();
        static readonly List<KeyCode> queuedUp = new List<KeyCode>();
        static Touch? touch;
        static Vector2? touchTarget;
        static bool touchRelease;
        public static Vector3 mousePosition { get; set; }

        /// <summary>Presses a key from the next frame on (until ReleaseKey).</summary>
        public static void PressKey(KeyCode key) { queuedDown.Add(key); }
        public static void ReleaseKey(KeyCode key) { queuedUp.Add(key); }
        /// <summary>Puts a finger down (or moves it) at a screen position from the next frame on.</summary>
        public static void SetTouch(Vector2 position) { touchTarget = position; touchRelease = false; }
        public static void ReleaseTouch() { touchRelease = true; }

        internal static void BeginFrame()
        {
            down.Clear();
            foreach (KeyCode k in queuedDown) { if (held.Add(k)) down.Add(k); }
            queuedDown.Clear();
            if (touchTarget.HasValue)
            {
                Vector2 p = touchTarget.Value;
                touch = new Touch { position = p, phase = touch == null ? TouchPhase.Began : (touch.Value.position == p ? TouchPhase.Stationary : TouchPhase.Moved), tapCount = 1 };
                if (touchRelease) { touch = new Touch { position = p, phase = TouchPhase.Ended, tapCount = 1 }; touchTarget = null; touchRelease = false; }
            }
        }
        internal static void EndFrame()
        {
            foreach (KeyCode k in queuedUp) held.Remove(k);
            queuedUp.Clear();
            if (touch.HasValue && touch.Value.phase == TouchPhase.Ended) touch = null;
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// Only the button name "Jump" is mapped here, read from the Space key, and any other name
        /// gives false. Unity instead reads the Input Manager and throws for a button that is not
        /// set up.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return buttonName == "Jump" && down.Contains(KeyCode.Space); }
        /// <summary>
        /// This stub tracks one finger at most, so the count is 0 or 1 and fingerId stays 0. Unity
        /// reports every finger on the screen.
        /// </summary>
        public static int touchCount { get { return touch.HasValue ? 1 : 0; } }
        public static Touch[] touches { get { return touch.HasValue ? new[] { touch.Value } : new Touch[0]; } }
        public static Touch GetTouch(int index) { if (!touch.HasValue || index != 0) throw new ArgumentException("Index out of bounds."); return touch.Value; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 600;
        public static bool fullScreen { get; set; }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public sealed class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Runtime.LiveObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabledFlag) return c;
                }
                return null;
            }
        }
        float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }
        /// <summary>
        /// This conversion always uses orthographic math from the camera position and
        /// Screen.height. It ignores the orthographic field and the camera's rotation, while Unity
        /// projects through the camera's real view and projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> registered = new Dictionary<string, List<Object>>();

        /// <summary>Host: what Load/LoadAll return for a path.</summary>
        public static void Register(string path, params Object[] assets)
        {
            if (!registered.TryGetValue(path, out List<Object> list)) registered[path] = list = new List<Object>();
            list.AddRange(assets);
        }

        public static Object Load(string path)
        {
            if (registered.TryGetValue(path, out List<Object> list) && list.Count > 0) return list[0];
            foreach (string ext in new[] { ".xml", ".txt", ".json" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
            return null;
        }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            if (registered.TryGetValue(path, out List<Object> list)) foreach (Object o in list) if (o is T t) found.Add(t);
            return found.ToArray();
        }
    }

    /// <summary>Key/value preferences, kept in a file under persistentDataPath on Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (System.IO.File.Exists(File))
                {
                    foreach (string line in System.IO.File.ReadAllLines(File))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
                    }
                }
                return values;
            }
        }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> p in Values) lines.Add(p.Key + "=" + p.Value);
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, lines);
        }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.Combine(Directory.GetCurrentDirectory(), "save");
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// This always returns LinuxPlayer, whatever the host runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>
        /// The URL is only logged here; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
        /// <summary>
        /// This is an empty body, so nothing stops. Unity's player quits here.
        /// </summary>
        public static void Quit() { }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.Print(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { EngineHost.Print("Warning: " + message); }
        public static void LogError(object message) { EngineHost.Print("Error: " + message); }
        /// <summary>As Unity's console shows a caught exception: its type and message, then where it was thrown.</summary>
        public static void LogException(Exception e)
        {
            string where = "";
            if (e.StackTrace != null)
            {
                foreach (string line in e.StackTrace.Split('\n'))
                {
                    string l = line.Trim();
                    if (l.Length > 0) { where = "\n  " + l; break; }
                }
            }
            EngineHost.Print(e.GetType().Name + ": " + e.Message + where);
        }
    }

    public static class LayerMask
    {
        public static int NameToLayer(string layerName) { return Array.IndexOf(EngineHost.Layers, layerName); }
    }

    public class WWW
    {
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal class Entry { public string name; public int index; public Action build; }
        internal static readonly List<Entry> scenes = new List<Entry>();
        static Entry active;
        static Entry pending;
        static AsyncOperation pendingOp;

        public static Scene GetActiveScene() { return new Scene { name = active == null ? "" : active.name, buildIndex = active == null ? -1 : active.index }; }

        static Entry Get(string name) { Entry e = scenes.Find(s => s.name == name); if (e == null) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings."); return e; }
        static Entry Get(int index) { Entry e = scenes.Find(s => s.index == index); if (e == null) Debug.LogError("Scene with build index " + index + " couldn't be loaded."); return e; }

        public static void LoadScene(string sceneName) { pending = Get(sceneName) ?? pending; pendingOp = null; }
        public static void LoadScene(int sceneBuildIndex) { pending = Get(sceneBuildIndex) ?? pending; pendingOp = null; }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Async(Get(sceneName)); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Async(Get(sceneBuildIndex)); }
        static AsyncOperation Async(Entry e)
        {
            if (e == null) return null;
            pendingOp = new AsyncOperation { allowSceneActivation = true };
            pending = e;
            return pendingOp;
        }

        /// <summary>End of frame: an async load climbs to 0.9 and waits there until its activation is allowed.</summary>
        internal static void ApplyPendingLoad()
        {
            if (pending == null) return;
            if (pendingOp != null)
            {
                // Load progress here rises by a fixed 0.3 each frame up to 0.9, regardless of the
                // real loading work.
                pendingOp.progress = Math.Min(0.9f, pendingOp.progress + 0.3f);
                if (pendingOp.progress < 0.9f || !pendingOp.allowSceneActivation) return;
            }
            Entry e = pending;
            AsyncOperation op = pendingOp;
            pending = null;
            pendingOp = null;
            Load(e, false);
            if (op != null) { op.progress = 1f; op.isDone = true; }
        }

        internal static void Load(Entry e, bool first)
        {
            active = e;
            Runtime.LoadScene(e.build, e.index, first);
        }
    }
}
