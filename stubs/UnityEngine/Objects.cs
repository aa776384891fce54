// Stand-in for the Unity engine: objects, components and the transform hierarchy. Nothing is drawn,
// no physics runs and no sound is made; an AudioSource writes a line naming the clip it starts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        internal virtual bool Alive => !destroyed;

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.Alive, bNull = b is null || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// This stub takes only a GameObject, while Unity's Destroy accepts any Object, a single
        /// component included.
        /// </summary>
        public static void Destroy(GameObject obj) => World.Destroy(obj);

        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;

        public static T[] FindObjectsOfType<T>() where T : Object =>
            World.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        // Copies the original's whole hierarchy; references inside it point at the copies.
        public static T Instantiate<T>(T original) where T : Object
        {
            var root = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            Copy(root, map);
            foreach (var component in map.Values.OfType<Component>())
                for (var type = component.GetType(); type != typeof(object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Every field is copied, private ones included, and only single Object
                        // references and Object arrays are redirected to the copies. Unity copies
                        // through serialization, which also redirects references held in Lists and
                        // leaves non-serialized fields at their defaults.
                        var value = field.GetValue(component);
                        if (value is Object o && map.TryGetValue(o, out var mapped))
                            field.SetValue(component, mapped);
                        else if (value is Object[] array)
                        {
                            var copied = (Object[])array.Clone();
                            for (int i = 0; i < copied.Length; i++)
                                if (copied[i] is object && map.TryGetValue(copied[i], out var element)) copied[i] = element;
                            field.SetValue(component, copied);
                        }
                    }
            World.Awaken(map.Values.OfType<GameObject>());
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { activeSelf = source.activeSelf };
            go.components.Clear();
            map[source] = go;
            foreach (var c in source.components)
            {
                var clone = c.Clone();
                clone.go = go;
                go.components.Add(clone);
                map[c] = clone;
            }
            go.transform = (Transform)map[source.transform];
            go.transform.children = source.transform.children.Select(child => Copy(child.gameObject, map).transform).ToList();
            return go;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        internal string scene;

        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; internal set; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            World.Add(this);
            AddComponent<Transform>();
        }

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { go = this };
            if (component is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(component);
            if (World.loading == null) World.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        internal GameObject go;

        internal override bool Alive => !go.destroyed;
        internal Component Clone() => (Component)MemberwiseClone();

        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public T GetComponent<T>() => go.GetComponent<T>();

        /// <summary>
        /// This includes components on inactive children, unlike Unity, whose default skips
        /// inactive objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>() =>
            go.components.OfType<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();
    }

    // Positions and rotations are kept as the world's; a child does not follow its parent.
    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }
        public Vector3 up => rotation * Vector3.up;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);

        // About the transform's own axes.
        public void Rotate(float x, float y, float z) => rotation = rotation * Quaternion.Euler(new Vector3(x, y, z));
    }

    public class RectTransform : Transform { }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => World.Start(this, routine);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float until;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForFixedUpdate { }
    public class WaitForEndOfFrame { }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public int sortingOrder;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        /// <summary>
        /// Volume is not clamped here, unlike Unity, which keeps AudioSource.volume between 0 and
        /// 1.
        /// </summary>
        public float volume = 1, pitch = 1;

        public void Play() => Announce(clip);
        public void PlayOneShot(AudioClip oneShot) => Announce(oneShot);

        void Announce(AudioClip played) =>
            Console.WriteLine("Audio: " + played.name + (pitch == 1 ? "" : ", pitch " + pitch.ToString("0.0#", System.Globalization.CultureInfo.InvariantCulture)));
    }

    public class Rigidbody : Component
    {
        public Vector3 centerOfMass, inertiaTensor;
    }

    public class HingeJoint : Component
    {
        public bool useMotor;
        public Rigidbody connectedBody;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) { menuItem = itemName; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        internal static float time;
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        internal static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), last = new HashSet<string>();

        public static bool GetButton(string buttonName) => held.Contains(buttonName);

        // True only in the first frame the button is held.
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);

        internal static void NextFrame()
        {
            down = new HashSet<string>(held.Except(last));
            last = new HashSet<string>(held);
        }
    }
}
