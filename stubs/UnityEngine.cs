// Stand-in for the Unity engine, which can't run here: only the members that the game's scripts and
// the example host call. It keeps the objects, runs the life cycle, frames and coroutines as Unity
// does, and keeps PlayerPrefs in a file. Nothing is drawn; the example host prints what shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Copies the object with its components and child tree. A field that points inside the
        /// original points at the copy's own part.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copies = new Dictionary<Object, Object>();
            var copy = original.Copy(copies);
            foreach (var component in copies.Values.OfType<Component>())
            {
                foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.GetValue(component) is Object value && copies.TryGetValue(value, out var part))
                    {
                        field.SetValue(component, part);
                    }
                }
            }
            copy.name = original.name + "(Clone)";
            copy.transform.parent = parent;
            GameObject.Walk(copy, true);
            return copy;
        }

        /// <summary>
        /// Unlike Unity, which destroys the object at the end of the frame and then has it compare
        /// equal to null, this stub acts at once. The object is only deactivated and detached, and
        /// it stays usable.
        /// </summary>
        public static void Destroy(Object obj)
        {
            DestroyImmediate(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            // Unity's Destroy also takes components. Here any object that is not a GameObject
            // throws InvalidCastException.
            var gameObject = (GameObject)obj;
            GameObject.Walk(gameObject, false);
            foreach (var behaviour in GameObject.Tree(gameObject, false).SelectMany(go => go.components.OfType<MonoBehaviour>()))
            {
                MonoBehaviour.live.Remove(behaviour);
            }
            gameObject.activeSelf = false;
            gameObject.transform.parent = null;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                behaviour.Enable();
            }
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (activeInHierarchy != wasActive)
            {
                Walk(this, value);
            }
        }

        /// <summary>
        /// Gives the behaviours of the tree that is active in the hierarchy Awake (the first time)
        /// and OnEnable, or stops their coroutines when it goes inactive.
        /// </summary>
        internal static void Walk(GameObject root, bool enable)
        {
            if (enable && !root.activeInHierarchy)
            {
                return;
            }
            foreach (var go in Tree(root, true))
            {
                foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!enable)
                    {
                        // Going inactive here only stops coroutines. Unlike Unity, no OnDisable is
                        // called, and OnDestroy is never called either.
                        Coroutine.running.RemoveAll(c => c.owner == behaviour);
                    }
                    else if (go.activeInHierarchy)
                    {
                        behaviour.Enable();
                    }
                }
            }
        }

        internal static List<GameObject> Tree(GameObject root, bool activeOnly)
        {
            var tree = new List<GameObject> { root };
            foreach (var child in root.transform.children.Where(t => !activeOnly || t.gameObject.activeSelf))
            {
                tree.AddRange(Tree(child.gameObject, activeOnly));
            }
            return tree;
        }

        internal GameObject Copy(Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(name) { activeSelf = activeSelf };
            copies[this] = copy;
            copies[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            foreach (var component in components.Where(c => c != transform))
            {
                var part = component.Clone();
                part.gameObject = copy;
                copy.components.Add(part);
                copies[component] = part;
            }
            foreach (var child in transform.children)
            {
                child.gameObject.Copy(copies).transform.parent = copy.transform;
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Clone()
        {
            // MemberwiseClone copies every field, private ones included, and the copy shares lists
            // and other reference values with the original. Unity's Instantiate copies only
            // serialized fields, and each copy gets lists of its own.
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public int childCount => children.Count;

        public Transform parent
        {
            get { return parentTransform; }
            // Reparenting keeps localPosition and localScale as they were. Unity's parent setter
            // keeps the world position instead, changing the local one.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 sizeDelta;

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal)
            {
                sizeDelta.x = size;
            }
            else
            {
                sizeDelta.y = size;
            }
        }
    }

    public class Coroutine
    {
        internal static List<Coroutine> running = new List<Coroutine>();
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeTime;

        internal void Step()
        {
            if (!routine.MoveNext())
            {
                running.Remove(this);
                return;
            }
            // Anything yielded other than WaitForSeconds, WaitForEndOfFrame included, resumes in
            // the next RunFrame. Unity resumes WaitForEndOfFrame at the end of the same frame.
            resumeTime = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class MonoBehaviour : Component
    {
        internal static List<MonoBehaviour> live = new List<MonoBehaviour>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        bool awake;
        bool started;

        internal void Enable()
        {
            if (!awake)
            {
                awake = true;
                live.Add(this);
                Call("Awake");
            }
            Call("OnEnable");
        }

        void Call(string method)
        {
            var key = (GetType(), method);
            if (!methods.TryGetValue(key, out var info))
            {
                methods[key] = info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            }
            info?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Coroutine.running.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            Coroutine.running.Remove(coroutine);
        }

        /// <summary>
        /// Not Unity's: the host's call that runs one frame of the given length. Start where due,
        /// then Update, then each running coroutine whose wait is over moves on once.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var behaviour in live.ToList())
            {
                if (!behaviour.started && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (var behaviour in live.ToList())
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.Call("Update");
                }
            }
            foreach (var coroutine in Coroutine.running.ToList())
            {
                if (Coroutine.running.Contains(coroutine) && Time.time >= coroutine.resumeTime)
                {
                    coroutine.Step();
                }
            }
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        // As in Unity, vectors closer than 1e-5 count as equal.
        public static bool operator ==(Vector3 a, Vector3 b) => Magnitude(a - b) < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 vector && this == vector;
        public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode();

        static float Magnitude(Vector3 a)
        {
            return (float)Math.Sqrt(a.x * a.x + a.y * a.y + a.z * a.z);
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Magnitude(target - current);
            if (distance <= maxDistanceDelta || distance == 0)
            {
                return target;
            }
            return current + (target - current) * (maxDistanceDelta / distance);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
    }

    /// <summary>
    /// The host sets these from the pointer and the window.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition;
    }

    public static class Screen
    {
        public static int width;
        public static int height;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        /// <summary>
        /// The build output, into which the build copies src/Resources/.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            // Only a .txt file under the build output's Resources folder loads here, as a
            // TextAsset. Unity can load assets of any type from Resources.
            string file = Application.dataPath + "/Resources/" + path + ".txt";
            return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } : null;
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    /// <summary>
    /// Kept as key=value lines in a file, PlayerPrefs.txt in the build output unless UseFile names
    /// another.
    /// </summary>
    public static class PlayerPrefs
    {
        static string filePath;
        static Dictionary<string, string> values;

        /// <summary>
        /// Not Unity's: reads the prefs from this file, and saves them there.
        /// </summary>
        public static void UseFile(string path)
        {
            filePath = path;
            values = new Dictionary<string, string>();
            if (File.Exists(path))
            {
                foreach (var line in File.ReadAllLines(path))
                {
                    int split = line.IndexOf('=');
                    values[line.Substring(0, split)] = line.Substring(split + 1);
                }
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    UseFile(Application.dataPath + "/PlayerPrefs.txt");
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key) => Values.TryGetValue(key, out var value) ? value : "";
        public static int GetInt(string key) => Values.TryGetValue(key, out var value) ? int.Parse(value) : 0;
        public static void SetString(string key, string value) => Values[key] = value;
        public static void SetInt(string key, int value) => Values[key] = value.ToString();
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void Save() => File.WriteAllLines(filePath, Values.Select(pair => pair.Key + "=" + pair.Value));
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// The speaker here: a played clip prints its name while the volume is above 0.
    /// </summary>
    public class AudioSource : Component
    {
        public float volume = 1;

        public void PlayOneShot(AudioClip clip)
        {
            if (volume > 0)
            {
                Console.WriteLine("[sound] " + clip.name);
            }
        }
    }

    public class HideInInspector : Attribute
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color;
    }

    public class Image : Component
    {
        public Color color;
    }

    public class CanvasScaler : Component
    {
        public float matchWidthOrHeight;
    }

    public class GridLayoutGroup : Component
    {
        public Vector2 cellSize;
        public Vector2 spacing;
    }
}
