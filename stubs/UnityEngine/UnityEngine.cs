// Stands in for the Unity engine: only the members that the game's scripts call, doing the engine's
// work on a plain list of objects, and Engine.Step, the frame loop that the example and tests drive.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static float time;

        /// <summary>
        /// Runs one frame: Start for the components that have not started, then Update, on active objects.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            var all = Components();
            foreach (var c in all.Where(c => c.Live && !c.started))
            {
                c.started = true;
                c.Send("Start");
            }
            foreach (var c in all.Where(c => c.Live))
            {
                c.Send("Update");
            }
        }

        internal static void Wake()
        {
            foreach (var c in Components().Where(c => c.Live && !c.awoken))
            {
                c.awoken = true;
                c.Send("Awake");
            }
        }

        /// <summary>
        /// A snapshot, so messages may add or destroy objects while it is walked.
        /// </summary>
        internal static List<Component> Components()
        {
            return objects.SelectMany(o => o.components).ToList();
        }
    }

    public class Object
    {
        public string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            var src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var g = new GameObject(src.name + "(Clone)") { activeSelf = false };
            g.components.Clear();
            // Copies only this object's own components, each shallowly by MemberwiseClone, so
            // child objects are not cloned and fields pointing into the original still point
            // there; Unity clones the whole hierarchy and redirects such references to the copies.
            g.components.AddRange(src.components.Select(c => c.Clone(g)));
            g.transform = g.GetComponent<Transform>();
            g.SetActive(src.activeSelf);
            return original is GameObject ? (T)(Object)g : (T)(Object)g.components[src.components.IndexOf((Component)(Object)original)];
        }

        /// <summary>
        /// Takes effect at once, so the component or object is out of the lists before the call
        /// returns, with a GameObject's children and components going with it; Unity defers the
        /// actual destruction until after the current Update loop.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is Component c)
            {
                if (c.destroyed)
                {
                    return;
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c.awoken)
                {
                    c.Send("OnDestroy");
                }
            }
            else if (o is GameObject g && Engine.objects.Remove(g))
            {
                foreach (var child in Engine.objects.Where(x => x.transform.parent == g.transform).ToList())
                {
                    Destroy(child);
                }
                foreach (var k in g.components.ToList())
                {
                    Destroy(k);
                }
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Components().Where(c => c.Live).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Sends no OnEnable or OnDisable, unlike Unity; activating only sends Awake to components
        /// that never had it.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Wake();
        }

        /// <summary>
        /// Adds first what the type's RequireComponent asks for; a Transform type replaces the transform.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.type) == null)
                {
                    AddComponent(r.type);
                }
            }
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            if (c is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(c);
            Engine.Wake();
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        internal Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal bool awoken, started, destroyed;
        internal bool Live => !destroyed && gameObject.activeInHierarchy;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Clone(GameObject g)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = g;
            c.awoken = c.started = false;
            return c;
        }

        /// <summary>
        /// Calls the engine message by name, as Unity does: private and inherited methods too.
        /// </summary>
        internal void Send(string message)
        {
            for (var t = GetType(); t != null; t = t.BaseType)
            {
                var m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    m.Invoke(this, null);
                    return;
                }
            }
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    public enum Space
    {
        World,
        Self
    }

    /// <summary>
    /// Position is the parent's plus the local one; only the z angle turns Translate's axes.
    /// </summary>
    public class Transform : Component
    {
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        Vector3 angles;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform p)
        {
            var world = position;
            parent = p;
            position = world;
        }

        public void Rotate(float x, float y, float z)
        {
            angles += new Vector3(x, y, z);
        }

        public void Translate(Vector3 v, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self)
            {
                var a = angles.z * Math.PI / 180;
                v = new Vector3((float)(v.x * Math.Cos(a) - v.y * Math.Sin(a)), (float)(v.x * Math.Sin(a) + v.y * Math.Cos(a)), v.z);
            }
            position += v;
        }

        internal override Component Clone(GameObject g)
        {
            var t = (Transform)base.Clone(g);
            t.localPosition = position;
            t.parent = null;
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public struct Vector2
    {
        public float x, y;
        public static Vector2 zero => new Vector2(0, 0);

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 down => new Vector3(0, -1, 0);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(float f, Vector3 v) => new Vector3(f * v.x, f * v.y, f * v.z);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        /// <summary>
        /// Never returns max, since NextDouble stays below 1; Unity's float Range can return max as
        /// well.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>
    /// Kept in a small file in the working folder, written on each change, so a value lasts to the next run.
    /// </summary>
    public static class PlayerPrefs
    {
        const string file = "playerprefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;

        /// <summary>
        /// Rewrites the whole file on every call, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Settable here; in Unity length is read-only and comes from the clip's audio data.
        /// </summary>
        public float length { get; set; }
    }

    /// <summary>
    /// Makes no sound: it plays from Play until Stop, or until its clip's length has passed on the frame clock unless it loops.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        bool playing;
        float start;
        public bool isPlaying => playing && clip != null && (loop || Engine.time - start < clip.length);

        public void Play()
        {
            playing = true;
            start = Engine.time;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class Sprite : Object
    {
    }

    public class ParticleSystem : Component
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
        public Color color;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public Image image;
    }

    public class Slider : MonoBehaviour
    {
        public float minValue;
        public float maxValue = 1;
        float current;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get => current;
            set
            {
                var v = Math.Max(minValue, Math.Min(maxValue, value));
                if (v != current)
                {
                    current = v;
                    onValueChanged.Invoke(v);
                }
            }
        }

        public float normalizedValue => maxValue == minValue ? 0 : (current - minValue) / (maxValue - minValue);

        public class SliderEvent
        {
            event Action<float> listeners;

            public void AddListener(Action<float> call) => listeners += call;

            internal void Invoke(float v) => listeners?.Invoke(v);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 pressPosition;
    }
}
