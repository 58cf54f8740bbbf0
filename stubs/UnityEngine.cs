// Stand-in for the Unity engine, which these machines lack: only the members the game's scripts
// and the start call. Nothing is drawn; a frame loop (Engine) runs the lifecycle over game time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, Vector3.zero, Quaternion.identity);

        /// <summary>
        /// Copies a GameObject with its components and children; references inside the copy to
        /// parts of the original point at the copy's own parts, as in Unity.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            // Only a GameObject can be copied in this stub, position becomes the local position
            // and the rotation is ignored; Unity also takes a component, copying its object and
            // returning that component, and places the copy in world space with the rotation.
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original as GameObject, parent, map);
            copy.transform.localPosition = position;
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(c);
                        if (v is Object o && map.ContainsKey(o)) f.SetValue(c, map[o]);
                        if (v is Delegate d && d.Target is Object target && map.ContainsKey(target))
                            f.SetValue(c, Delegate.CreateDelegate(d.GetType(), map[target], d.Method));
                    }
            Engine.Wake(copy);
            return copy as T;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.parent = parent;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components)
            {
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour mb) mb.awoken = mb.started = false;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in original.transform.children.ToArray()) Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        public static void Destroy(Object obj, float t = 0.0f) => Engine.pending.Add((Time.time + t, obj));
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            // Adding a component wakes the whole object here, so OnEnable runs again for every
            // script already on it and its children; Unity calls Awake and OnEnable only on the
            // new component.
            if (activeInHierarchy) Engine.Wake(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Nothing here calls OnDisable, neither deactivation nor DestroyNow; Unity calls it on
        /// each enabled script when its object goes inactive or is destroyed.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy) Engine.Wake(this);
        }

        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();

        public static void print(object message) => Debug.Log(message);

        /// <summary>Calls a lifecycle method the script declares, if it declares it.</summary>
        internal void Call(string method)
        {
            var key = (GetType(), method);
            if (!Methods.TryGetValue(key, out MethodInfo m))
                Methods[key] = m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;
        public Vector3 position => localPosition; // read only for the main camera, at the root

        public Transform parent
        {
            get => parentTransform;
            // Reparenting keeps localPosition and localScale unchanged in this stub; Unity's
            // parent setter keeps the world position and changes the local values to match.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color yellow => new Color { r = 1.0f, g = 0.92f, b = 0.016f, a = 1.0f };
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random Generator = new System.Random();
        public static int Range(int min, int max) => Generator.Next(min, max);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed in this stub, so every frame advances the same game time; in Unity it is the
        /// measured length of the last frame.
        /// </summary>
        public static float deltaTime = 1.0f / 30.0f;
        public static float time;
    }

    /// <summary>Saved settings, kept as "key=value" lines in a plain file.</summary>
    public static class PlayerPrefs
    {
        static string path = "playerprefs.txt";
        static Dictionary<string, string> values;

        public static string FilePath { get => path; set { path = value; values = null; } }

        static Dictionary<string, string> Values => values ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static void SetInt(string key, int value) => Values[key] = value.ToString();
        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(GetString(key), out int v) ? v : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void Save() => File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));
    }

    /// <summary>A blank placeholder: the game's sounds are not part of this project.</summary>
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1.0f;
        public bool isPlaying;
        /// <summary>
        /// isPlaying stays true until Stop in this stub, while Unity clears it when a clip that
        /// does not loop ends; the one-shot calls below play nothing.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1.0f) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class Animator : Behaviour
    {
        public void SetTrigger(string name) { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1.0f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play(bool withChildren) => isPlaying = true;
    }

    /// <summary>
    /// The part of Unity's player the scripts rely on: Awake and OnEnable on creation or
    /// activation, Start before the first Update, Update every frame, delayed Destroy.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(float time, Object obj)> pending = new List<(float, Object)>();

        public static IEnumerable<GameObject> Objects => objects;

        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!mb.awoken) { mb.awoken = true; mb.Call("Awake"); }
                mb.Call("OnEnable");
            }
            foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
        }

        public static void Frame()
        {
            var live = objects.ToArray().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour mb in live)
                if (!mb.started && mb.gameObject.activeInHierarchy) { mb.started = true; mb.Call("Start"); }
            foreach (MonoBehaviour mb in live)
                if (mb.started && mb.gameObject.activeInHierarchy) mb.Call("Update");
            DigitalRuby.Tween.TweenFactory.Update(Time.deltaTime);
            Time.time += Time.deltaTime;
            foreach (var due in pending.Where(p => p.time <= Time.time).ToArray())
            {
                pending.Remove(due);
                DestroyNow(due.obj);
            }
        }

        /// <summary>Runs frames until the given seconds of game time have passed.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += Time.deltaTime) Frame();
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                go.transform.parent = null;
                objects.Remove(go);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour mb && mb.awoken) mb.Call("OnDestroy");
            }
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>A pressable control; onClick is the handler an inspector would wire to it.</summary>
    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Action onClick;
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class Image : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene last asked for; scenes themselves are not part of this project.</summary>
        public static string LoadedScene;

        /// <summary>
        /// Unity loads the named scene and keeps objects marked to survive loads; this stub loads
        /// nothing and at once destroys every root object with its children.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject go in Engine.objects.Where(o => o.transform.parent == null).ToArray()) Engine.DestroyNow(go);
            LoadedScene = sceneName;
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
