// Stand-in for the Unity engine: the frame, time, keys, screen, camera and the host's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's side of the engine: it runs the frames.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;
        static float fixedTime;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// One frame of dt seconds: Start, then FixedUpdate and a physics step for each fixed step
        /// of scaled time, Update, coroutines, LateUpdate, and last a pending scene load.
        /// </summary>
        public static void Step(float dt)
        {
            frame++;
            objects.RemoveAll(o => o.destroyed);
            Input.NextFrame();
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            var components = Object.FindObjectsOfType<Component>();
            var behaviours = components.OfType<MonoBehaviour>().ToList();
            var bodies = components.OfType<Rigidbody>().ToList();
            Physics.colliders = components.OfType<Collider>().ToList();
            foreach (var b in behaviours.Where(b => !b.started && Runs(b)))
            {
                b.started = true;
                Send(b, "Start");
            }
            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                Broadcast(behaviours, "FixedUpdate");
                Physics.Step(bodies);
            }
            Broadcast(behaviours, "Update");
            foreach (var c in coroutines.ToList())
            {
                if (!c.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(c);
                else if (coroutines.Contains(c) && c.frame < frame && Time.time >= c.resumeAt)
                    c.Resume();
            }
            Broadcast(behaviours, "LateUpdate");
            SceneManager.LoadPending();
        }

        /// <summary>Makes the object an asset: out of the scene, a prefab to instantiate.</summary>
        public static GameObject Prefab(GameObject o)
        {
            objects.Remove(o);
            foreach (var child in o.transform.children)
                Prefab(child.gameObject);
            return o;
        }

        /// <summary>
        /// Destroys every object that is not kept through loads, nor under one that is; the next
        /// frame clears them from the list.
        /// </summary>
        internal static void Unload()
        {
            foreach (var o in objects)
                if (!Kept(o))
                    o.destroyed = true;
        }

        static bool Kept(GameObject o) => o.kept || (o.transform.parent is not null && Kept(o.transform.parent.gameObject));

        static bool Runs(MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy;

        static void Broadcast(List<MonoBehaviour> behaviours, string message)
        {
            foreach (var b in behaviours)
                if (b.started && Runs(b))
                    Send(b, message);
        }

        /// <summary>Calls the message by name, private ones included, when the script has it.</summary>
        internal static void Send(MonoBehaviour b, string message, object argument = null)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { argument });
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode { Space, E, R, Escape }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        /// <summary>Host side: the key goes down in the next frame.</summary>
        public static void Press(KeyCode key) => pressed.Add(key);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        internal static void NextFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }
    }

    /// <summary>The player starts full screen on a 1280x720 display.</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Application
    {
        /// <summary>Host side: set once Quit is called; the host's loop ends.</summary>
        public static bool quitRequested { get; private set; }

        public static void Quit() => quitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Host side: registers an asset under its path.</summary>
        public static void Add(string path, Object asset) => assets[path] = asset;

        public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out var asset) ? asset as T : null;
    }

    /// <summary>A pinhole camera; rect is the part of the screen it draws on, from 0 to 1.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, focalLength = 50;
        public Rect rect = new Rect(0, 0, 1, 1);

        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var d = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var r = pixelRect;
            float f = r.height / 2 / MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3(r.x + r.width / 2 + d.x / d.z * f, r.y + r.height / 2 + d.y / d.z * f, d.z);
        }
    }
}
