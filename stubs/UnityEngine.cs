// A plain stand-in for the Unity engine: only the members that src/ calls and the few that the host
// part in example/ needs. It keeps the scene hierarchy, runs Awake and Start, and prints the screen
// as text; it renders and animates nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// A destroyed object equals null, as in the engine.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            return Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        static bool Alive(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        /// <summary>
        /// Destruction happens at once here: the object leaves the hierarchy and compares equal to
        /// null immediately, whereas Unity defers the actual destruction until the end of the
        /// current frame.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            obj.transform.Siblings().Remove(obj.transform);
            MarkDestroyed(obj);
        }

        static void MarkDestroyed(GameObject obj)
        {
            obj.destroyed = obj.transform.destroyed = true;
            foreach (Component component in obj.components)
            {
                component.destroyed = true;
            }
            foreach (Transform child in obj.transform)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Transform active in Engine.Active(Transform.roots))
            {
                T found = active.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies the object with its components' fields and its children; references and button
        /// listeners that pointed into the original point into the copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            Dictionary<object, object> copies = new Dictionary<object, object>();
            GameObject copy = Copy(original, parent, copies);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in copies.Where(pair => pair.Key is Component && !(pair.Key is Transform)))
            {
                for (Type type = pair.Key.GetType(); type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), copies));
                    }
                }
            }
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<object, object> copies)
        {
            GameObject copy = new GameObject(original.name);
            copy.SetActive(original.activeSelf);
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component component in original.components)
            {
                copies[component] = copy.AddComponent(component.GetType());
            }
            foreach (Transform child in original.transform)
            {
                Copy(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<object, object> copies)
        {
            if (value is UnityEvent unityEvent)
            {
                UnityEvent copy = new UnityEvent();
                foreach (UnityAction call in unityEvent.listeners)
                {
                    copy.AddListener(call.Target != null && copies.TryGetValue(call.Target, out object target)
                        ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, call.Method)
                        : call);
                }
                return copy;
            }
            return value != null && copies.TryGetValue(value, out object mapped) ? mapped : value;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Transform.roots.Add(transform);
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// No Awake is called here. Unity calls Awake during AddComponent or Instantiate on an
        /// active object, while this stub leaves Awake, and Start too, to Engine.RunPending.
        /// </summary>
        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.behaviours.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The first active object of that name, in hierarchy order.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.Active(Transform.roots).FirstOrDefault(active => active.name == name)?.gameObject;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// 0 before Awake, 1 after Awake, 2 after Start.
        /// </summary>
        internal int state;
    }

    public class Transform : Component, IEnumerable
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation;

        public Transform parent { get; private set; }

        /// <summary>
        /// One value with localRotation: no parent in the scenes is rotated.
        /// </summary>
        public Quaternion rotation
        {
            get { return localRotation; }
            set { localRotation = value; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        internal List<Transform> Siblings()
        {
            return parent == null ? roots : parent.children;
        }

        /// <summary>
        /// The local position, rotation and scale are kept unchanged. Unity's one-argument
        /// SetParent keeps the world position instead and recomputes the local values.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Siblings().Remove(this);
            parent = newParent;
            Siblings().Add(this);
        }

        public void SetSiblingIndex(int index)
        {
            Siblings().Remove(this);
            Siblings().Insert(index, this);
        }

        public IEnumerator GetEnumerator()
        {
            return children.GetEnumerator();
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }
    }

    /// <summary>
    /// Kept as Euler angles: nothing here composes rotations.
    /// </summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity
        {
            get { return new Quaternion(); }
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(x, y, z) };
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Animator : Component
    {
        /// <summary>
        /// This only logs the trigger name and changes no animator state or parameter, unlike
        /// Unity.
        /// </summary>
        public void SetTrigger(string name)
        {
            Debug.Log("Animator on " + this.name + ": trigger " + name);
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public static class Random
    {
        public static float value
        {
            // This draws from [0, 1), because NextDouble never returns 1, whereas Unity's
            // Random.value can also return 1.
            get { return (float)System.Random.Shared.NextDouble(); }
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            return System.Random.Shared.Next(minInclusive, maxExclusive);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }
    }

    /// <summary>
    /// Ints kept in PlayerPrefs.txt beside the program's binaries: read at first use, written by Save.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, int> ints;

        static Dictionary<string, int> Ints
        {
            get
            {
                return ints ??= File.Exists(path)
                    ? File.ReadAllLines(path).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
                    : new Dictionary<string, int>();
            }
        }

        public static bool HasKey(string key)
        {
            return Ints.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Ints[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(path, Ints.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public static class Engine
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        /// <summary>
        /// Awake, then Start, once on each behaviour of an active object, in creation order, until
        /// none is left that these calls made or activated.
        /// </summary>
        public static void RunPending()
        {
            while (Step(0, "Awake") | Step(1, "Start"))
            {
            }
        }

        static bool Step(int state, string method)
        {
            bool ran = false;
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour behaviour = behaviours[i];
                if (behaviour.state == state && behaviour != null && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.state++;
                    behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
                    ran = true;
                }
            }
            return ran;
        }

        internal static IEnumerable<Transform> Active(IEnumerable<Transform> transforms)
        {
            foreach (Transform transform in transforms.Where(transform => transform.gameObject.activeSelf))
            {
                yield return transform;
                foreach (Transform child in Active(transform.Cast<Transform>()))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// A line per active object, indented under its parent, with its sprite, rotation and text.
        /// </summary>
        public static string Print()
        {
            StringBuilder screen = new StringBuilder();
            foreach (Transform active in Active(Transform.roots))
            {
                for (Transform parent = active.parent; parent != null; parent = parent.parent)
                {
                    screen.Append("  ");
                }
                screen.Append(active.name);
                Image image = active.GetComponent<Image>();
                if (image != null && image.sprite != null)
                {
                    screen.Append(" [" + image.sprite.name + "]");
                }
                if (active.rotation.eulerAngles.z != 0f)
                {
                    screen.Append(" rotated " + active.rotation.eulerAngles.z);
                }
                TextMeshProUGUI text = active.GetComponent<TextMeshProUGUI>();
                if (text != null)
                {
                    screen.Append(" \"" + text.text + "\"");
                }
                screen.AppendLine();
            }
            return screen.ToString();
        }
    }
}
