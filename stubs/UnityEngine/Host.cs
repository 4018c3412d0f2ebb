// Host side of the Unity stand-in: runs one frame at a fixed 1/60 s (Start, FixedUpdate and
// physics steps, Update, coroutines), feeds taps, and clears everything between tests.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<Component> all = new List<Component>();
        internal static int frameCount;
        static float fixedTime;

        internal static List<T> Live<T>() where T : Component => all.OfType<T>().Where(c => c.gameObject.activeInHierarchy).ToList();

        internal static List<GameObject> Roots() => all.OfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject).ToList();

        static void Each(Action<MonoBehaviour> call)
        {
            foreach (var b in Live<MonoBehaviour>())
                if (!b.destroyed && b.gameObject.activeInHierarchy)
                    call(b);
        }

        public static void Frame()
        {
            frameCount++;
            Time.unscaledDeltaTime = 1 / 60f;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += Time.unscaledDeltaTime;
            Each(b => { if (!b.started) { b.started = true; b.Call("Start"); } });
            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                Each(b => b.Call("FixedUpdate"));
                Live<Rigidbody2D>().ForEach(r => r.Step(Time.fixedDeltaTime));
            }
            Each(b => b.Call("Update"));
            Each(b => b.RunCoroutines());
            Input.tapped = Input.overUI = false;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++)
                Frame();
        }

        // A tap for the next frame; a tap on a button is over the UI.
        public static void Tap(bool overUI = false)
        {
            Input.tapped = true;
            Input.overUI = overUI;
        }

        public static void Reset()
        {
            Roots().ForEach(Object.Destroy);
            Time.timeScale = 1;
        }
    }
}
