// Stand-in for what the Unity player itself does for a game: scene registry, frame stepping, assets, console output; plus Social's local platform.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>The host program's side of the engine: scenes, assets, frames and output.</summary>
    public static class EngineHost
    {
        /// <summary>Layer names by layer number, for LayerMask.NameToLayer.</summary>
        public static string[] Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        /// <summary>Where Debug.Log and caught exceptions go.</summary>
        public static Action<string> Output = Console.WriteLine;

        internal static void Print(string line) { Output(line); }

        public static string PersistentDataPath { get { return Application.persistentDataPath; } set { Application.persistentDataPath = value; } }

        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            SceneManager.scenes.Add(new SceneManager.Entry { name = name, index = buildIndex, build = build });
        }

        /// <summary>Loads a registered scene at once, as the player loads the first scene.</summary>
        public static void LoadFirstScene(int buildIndex)
        {
            SceneManager.Load(SceneManager.scenes.Find(s => s.index == buildIndex), true);
        }

        /// <summary>Runs make with Awake/OnEnable of new components held back until it returns.</summary>
        public static void Build(Action make) { Runtime.Build(make); }

        /// <summary>Turns root and its hierarchy into an asset (a prefab): outside every scene, no messages.</summary>
        public static GameObject MakeAsset(GameObject root)
        {
            if (root.transformRef.parentRef != null) root.transformRef.parentRef.children.Remove(root.transformRef);
            root.transformRef.parentRef = null;
            Runtime.MarkAsset(root);
            return root;
        }

        /// <summary>One frame of 1/60 s.</summary>
        public static void Step() { Runtime.Frame(); }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60f);
            for (int i = 0; i < frames; i++) Runtime.Frame();
        }

        /// <summary>Quitting: OnApplicationQuit goes to every active behaviour.</summary>
        public static void Quit() { Runtime.Quit(); }

        /// <summary>Every object of the loaded scenes (and kept ones), in creation order.</summary>
        public static List<GameObject> LiveObjects() { return Runtime.LiveObjects(); }
    }

    public static class Social
    {
        static readonly LocalUser user = new LocalUser();
        /// <summary>The local platform's leaderboard: every score reported, by board id.</summary>
        public static readonly Dictionary<string, List<long>> Leaderboards = new Dictionary<string, List<long>>();
        public static ILocalUser localUser { get { return user; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok)
            {
                if (!Leaderboards.TryGetValue(board, out List<long> list)) Leaderboards[board] = list = new List<long>();
                list.Add(score);
            }
            callback?.Invoke(ok);
        }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public string userName { get { return "Local User"; } }
            public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }
}
