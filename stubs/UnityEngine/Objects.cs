// Stand-in for the Unity engine: game objects, components, the scene's world and the host's frame
// loop, with only the members that the game's scripts and the example call. It leaves out
// rendering, physics, sound output, scene files and the editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        // A destroyed object compares equal to null, as the engine's does.
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Unlike Unity, which destroys at the end of the current frame and can also remove a
        /// single component, this stub removes a GameObject and its children at once and does
        /// nothing for anything else.
        /// </summary>
        public static void Destroy(Object o) => (o as GameObject)?.Remove();
        public static void DontDestroyOnLoad(Object o) => ((GameObject)o).kept = true;
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            EngineHost.world.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            EngineHost.world.Add(this);
        }

        /// <summary>
        /// Only the flag changes here; Unity would also send OnEnable or OnDisable to the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>
        /// A message that no component has is skipped silently here, while Unity's SendMessage logs
        /// an error by default when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var component in components.ToList()) EngineHost.Send(component, methodName, value);
        }

        public static GameObject FindGameObjectWithTag(string tag) =>
            EngineHost.world.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        internal void Remove()
        {
            for (int i = 0; i < transform.childCount; i++) transform.GetChild(i).gameObject.Remove();
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            EngineHost.world.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        // Runs the routine to its end; each yielded operation has finished when it is yielded.
        public void StartCoroutine(IEnumerator routine)
        {
            // Unity instead runs a coroutine only to its first yield and resumes it on later
            // frames.
            while (routine.MoveNext()) { }
        }
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        internal Transform parent;
        public Vector3 localPosition { get; set; }
        public Quaternion rotation { get; set; }
        /// <summary>
        /// Always the world's z axis here, whatever the rotation, unlike Unity, where forward
        /// follows the rotation.
        /// </summary>
        public Vector3 forward => new Vector3(0, 0, 1);
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // No rotation or scale: a child's position is its parent's plus its own.
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class Collider : Component { }

    public class Canvas : Behaviour { }

    // No sound device: Play only marks the source as playing.
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class AsyncOperation { }

    // The host's part: the scene builders, the frame loop and the buttons that the player presses.
    public static class EngineHost
    {
        internal static readonly List<GameObject> world = new List<GameObject>();
        internal static readonly HashSet<string> pressed = new HashSet<string>();
        internal static string activeScene = "", pendingScene;
        internal static float frameSeconds;
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static bool QuitRequested;

        public static void Press(string button) => pressed.Add(button);

        public static void Frame(float seconds)
        {
            frameSeconds = seconds;
            if (pendingScene != null)
            {
                var scene = pendingScene;
                pendingScene = null;
                if (Scenes.TryGetValue(scene, out var build))
                {
                    world.Where(g => !Root(g).kept).ToList().ForEach(g => g.Remove());
                    activeScene = scene;
                    build();
                }
                else Debug.Log("Scene '" + scene + "' couldn't be loaded: no builder has that name");
            }
            foreach (var b in Behaviours().Where(b => !b.awoken)) { b.awoken = true; Send(b, "Awake"); }
            foreach (var b in Behaviours().Where(b => !b.started)) { b.started = true; Send(b, "Start"); }
            foreach (var b in Behaviours()) Send(b, "Update");
            foreach (var b in Behaviours()) Send(b, "OnGUI");
            pressed.Clear();
        }

        public static void Reset()
        {
            world.ToList().ForEach(g => g.Remove());
            pressed.Clear();
            activeScene = "";
            pendingScene = null;
            Time.timeScale = 1f;
            QuitRequested = false;
        }

        static GameObject Root(GameObject g) => g.transform.parent == null ? g : Root(g.transform.parent.gameObject);

        static List<MonoBehaviour> Behaviours() => Object.FindObjectsOfType<MonoBehaviour>().ToList();

        // Messages are found by name, public or private; an exception is logged and the frame goes on.
        internal static void Send(Component component, string methodName, params object[] args)
        {
            if (component.destroyed || !component.gameObject.activeInHierarchy) return;
            var method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return;
            try
            {
                method.Invoke(component, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }
    }
}
