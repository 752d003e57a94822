// Stand-in for Unity's PlayerPrefs, Resources, Application, scenes and 2D ray casts (UnityEngine), written
// from this game's callers; it is not Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    //kept in a plain key=value file: $UNITY_PLAYERPREFS, else in the user's data folder
    public static class PlayerPrefs
    {
        static string FilePath => Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Assembly-CSharp", "PlayerPrefs.txt");

        static Dictionary<string, string> Read()
        {
            Dictionary<string, string> prefs = new Dictionary<string, string>();
            if (File.Exists(FilePath))
                foreach (string line in File.ReadAllLines(FilePath))
                    if (line.Contains('=')) prefs[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
            return prefs;
        }

        /// <summary>
        /// Every Set or DeleteKey here rewrites the file at once and every Get reads it again,
        /// unlike Unity, which keeps prefs in memory and writes them on Save or on quit.
        /// </summary>
        static void Write(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            if (value == null) prefs.Remove(key); else prefs[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            Read().TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Read().TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;

        public static void SetInt(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Write(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static void DeleteKey(string key) => Write(key, null);
        public static void DeleteAll()
        {
            if (File.Exists(FilePath)) File.Delete(FilePath);
        }
    }

    //assets of the game's Resources folder, copied beside the build; missing art stays null
    public static class Resources
    {
        static readonly Dictionary<Type, string[]> kinds = new Dictionary<Type, string[]>
        {
            [typeof(TextAsset)] = new[] { ".txt", ".xml", ".json", ".bytes", ".csv", ".yaml" },
            [typeof(Sprite)] = new[] { ".png", ".jpg", ".jpeg", ".psd", ".tga" },
            [typeof(AudioClip)] = new[] { ".wav", ".ogg", ".mp3", ".aif" },
        };

        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path ?? "") ?? "");
            if (path == null || !Directory.Exists(folder) || !kinds.TryGetValue(typeof(T), out string[] extensions)) return null;
            foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
            {
                if (!extensions.Contains(Path.GetExtension(file).ToLowerInvariant())) continue;
                // A sprite or sound found here is a new empty object that carries only the file's
                // name, unlike Unity, which loads the image or clip itself.
                Object asset = typeof(T) == typeof(TextAsset) ? new TextAsset { text = File.ReadAllText(file) } : (Object)Activator.CreateInstance(typeof(T));
                asset.name = Path.GetFileNameWithoutExtension(file);
                return (T)asset;
            }
            return null;
        }
    }

    //what the game asked of the application is kept for the host
    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static bool quitAsked { get; private set; }
        public static string urlOpened { get; private set; }

        public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
        public static void Quit() => quitAsked = true;
        public static void OpenURL(string url) => urlOpened = url;
    }

    //a background scene load: done after a few frames, then the scene is asked for
    public class AsyncOperation
    {
        readonly int scene;
        public float progress { get; private set; }
        public bool isDone { get; private set; }

        internal AsyncOperation(int scene) { this.scene = scene; Engine.loads.Add(this); }

        internal void Advance()
        {
            progress = Math.Min(1f, progress + 0.25f);
            if (progress < 1f) return;
            isDone = true;
            Engine.loads.Remove(this);
            SceneManagement.SceneManager.LoadScene(scene);
        }
    }

    public struct RaycastHit2D
    {
        public Transform transform { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.transform != null;
    }

    public static class Physics2D
    {
        //the newest active object on a layer of the mask whose enabled box collider holds the point
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            for (int i = Engine.objects.Count - 1; i >= 0; i--)
            {
                GameObject o = Engine.objects[i];
                BoxCollider2D box = o.GetComponent<BoxCollider2D>();
                Vector3 p = o.transform.position;
                if (o.activeInHierarchy && (layerMask & 1 << o.layer) != 0 && box != null && box.enabled
                    && Math.Abs(origin.x - p.x) < box.size.x / 2f && Math.Abs(origin.y - p.y) < box.size.y / 2f)
                    return new RaycastHit2D { transform = o.transform };
            }
            return default;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        //the scene the game asked for last, for the host to load; -1 for none
        public static int sceneAskedFor { get; set; } = -1;

        /// <summary>
        /// This stub only records the index for the host, which builds the scene itself, while
        /// Unity's LoadScene loads that scene.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => sceneAskedFor = sceneBuildIndex;
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => new AsyncOperation(sceneBuildIndex);
    }
}

//named by LoadingScreen.cs, which calls nothing in it
namespace UnityEngine.SocialPlatforms.GameCenter { class Unused { } }
