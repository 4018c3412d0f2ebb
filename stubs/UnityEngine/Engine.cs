// Stand-in for the rest of the Unity engine that the game's scripts call: camera, screen, time,
// rendering and audio components (audio prints the clip's name), UI, scenes, PlayerPrefs kept in
// a file, Social (a plain stand-in for the game service that prints what is reported), input fed
// by Host, coroutine waits, events and inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Component
    {
        public float orthographicSize = 5;
        /// <summary>
        /// Any live Camera counts, the first one found, whereas Unity's Camera.main is the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Host.Live<Camera>().FirstOrDefault();

        /// <summary>
        /// Handles only an unrotated orthographic camera, unlike Unity, which also covers
        /// perspective and rotation; e.g. size 5 at 1920 by 1080 spans about 17.8 units, so a point
        /// 8.9 right of the camera gives x near 1.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var d = p - transform.position;
            float h = orthographicSize * 2, w = h * Screen.width / Screen.height;
            return new Vector3(d.x / w + 0.5f, d.y / h + 0.5f, d.z);
        }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
    }

    public static class Application
    {
        public static string version = "1.0";
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime, timeScale = 1, fixedDeltaTime = 0.02f;
        internal static float time, realtimeSinceStartup;
    }

    // Only the UI position that the minimap sets.
    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public bool mute;

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!mute)
                Console.WriteLine("sound: " + clip.name);
        }
    }

    /// <summary>
    /// Holds ints only and writes the file on every SetInt, whereas Unity also keeps floats and
    /// strings and writes to disk on quit or Save.
    /// </summary>
    public static class PlayerPrefs
    {
        static string path = "playerprefs.txt";
        static Dictionary<string, int> data;

        // Host side: where the prefs file lives (tests each use their own).
        public static string Path
        {
            set { path = value; data = null; }
        }

        static Dictionary<string, int> Data => data ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Data[key] = value;
            File.WriteAllLines(path, Data.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine($"report: score {score} to {board}");
            callback?.Invoke(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Console.WriteLine($"report: {progress}% of {achievementID}");
            callback?.Invoke(true);
        }
    }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
    }

    // Fed by Host: a tap lasts one frame.
    public static class Input
    {
        internal static bool tapped, overUI;
        public static int touchCount => tapped ? 1 : 0;
        public static Touch GetTouch(int index) => new Touch { phase = TouchPhase.Began };
        public static bool GetMouseButtonDown(int button) => tapped;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public class AsyncOperation
    {
        public bool isDone;
    }

    public class HideInInspector : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color color = Color.white;
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();
        public bool IsPointerOverGameObject(int pointerId) => Input.overUI;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static bool loading;
        internal static readonly List<Component> pending = new List<Component>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        // Host side: what building a scene does, as its scene file would.
        public static void Register(string sceneName, Action build) => scenes[sceneName] = build;

        /// <summary>
        /// Builds the scene at once, whereas Unity finishes LoadScene in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            foreach (var go in Host.Roots().Where(g => !g.keep))
                Object.Destroy(go);
            loading = true;
            scenes[sceneName]();
            loading = false;
            foreach (var c in pending.ToArray())
                if (c.gameObject.activeInHierarchy)
                    c.Enabled();
            pending.Clear();
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation { isDone = true };
        }
    }
}
