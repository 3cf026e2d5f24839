// Stand-in for the Unity engine: objects, components, their lifecycle, coroutines, 2D physics and
// the frame loop. It does no rendering; the example prints what the objects hold.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// A destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            return a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => obj != null;

        /// <summary>
        /// Removes the object at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.destroyQueue.Add(obj);
        }

        /// <summary>
        /// Copies the object with its children and components; references inside the copied tree
        /// point at the copies and every UnityEvent is copied.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copies = new Dictionary<Object, Object>();
            foreach (var gameObject in original.Tree())
            {
                // MemberwiseClone shares every array and other list with the original, and only
                // fields that directly hold objects, events or component lists are remapped below.
                // Unity's Instantiate gives the copy its own serialized arrays.
                copies[gameObject] = (Object)gameObject.MemberwiseClone();
                foreach (var component in gameObject.components.Append(gameObject.transform))
                {
                    copies[component] = (Object)component.MemberwiseClone();
                }
            }

            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var copy in copies.Values)
            {
                for (var type = copy.GetType(); type != null; type = type.BaseType)
                {
                    foreach (var field in type.GetFields(flags))
                    {
                        object value = field.GetValue(copy);
                        if (value is Object obj && copies.TryGetValue(obj, out var mapped)) field.SetValue(copy, mapped);
                        else if (value is Events.UnityEvent unityEvent) field.SetValue(copy, unityEvent.Copy());
                        else if (value is List<Component> components) field.SetValue(copy, components.Select(c => (Component)copies[c]).ToList());
                        else if (value is List<Transform> children) field.SetValue(copy, children.Select(c => (Transform)copies[c]).ToList());
                    }
                }
                if (copy is Behaviour behaviour)
                {
                    behaviour.awoken = behaviour.started = behaviour.live = false;
                }
                if (copy is GameObject gameObject)
                {
                    Engine.objects.Add(gameObject);
                }
            }

            var root = (GameObject)copies[original];
            root.transform.parent = parent;
            root.Refresh();
            return root;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;

        /// <summary>
        /// Naming typeof(RectTransform) gives the object a RectTransform.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            Engine.objects.Add(this);
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            (component as Behaviour)?.Refresh();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var component = t.gameObject.GetComponent<T>();
                if (component != null) return component;
            }
            return default;
        }

        /// <summary>
        /// Looks at this object whatever its state, then at its active children.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            var component = GetComponent<T>();
            foreach (var child in transform.children.Where(c => c.gameObject.activeSelf))
            {
                if (component != null) break;
                component = child.gameObject.GetComponentInChildren<T>();
            }
            return component;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Refresh();
        }

        internal IEnumerable<GameObject> Tree()
        {
            return transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);
        }

        internal void Refresh()
        {
            foreach (var behaviour in Tree().SelectMany(o => o.components).OfType<Behaviour>().ToList())
            {
                behaviour.Refresh();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;
        /// <summary>
        /// position is a plain world value here, so moving a parent leaves its children where they
        /// are. In Unity, a child's position follows its parent's.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);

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
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started, live;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                Refresh();
            }
        }

        /// <summary>
        /// Sends Awake (once) and OnEnable when the behaviour starts running, OnDisable when it
        /// stops; an inactive or destroyed object's coroutines end.
        /// </summary>
        internal void Refresh()
        {
            bool active = !destroyed && gameObject.activeInHierarchy;
            if (!active) Engine.routines.RemoveAll(r => r.owner == this);
            if (live == (active && isEnabled)) return;
            live = !live;
            if (live && !awoken)
            {
                awoken = true;
                Send("Awake");
            }
            Send(live ? "OnEnable" : "OnDisable");
        }

        internal void Send(string message, object argument = null)
        {
            var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { argument });
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine, owner = this };
            Engine.routines.Add(coroutine);
            // This stub starts the coroutine even when the behaviour's object is inactive; Unity
            // refuses and logs an error.
            coroutine.Step();
            return coroutine;
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        int steppedFrame;
        float waitEnd;

        internal bool Ready()
        {
            if (steppedFrame == Time.frameCount) return false;
            switch (routine.Current)
            {
                case WaitForSeconds _: return Time.time >= waitEnd;
                case WaitUntil wait: return wait.predicate();
                case Coroutine other: return other.done;
                // Any other yielded value waits one frame here, a nested IEnumerator included.
                // Unity runs a yielded IEnumerator as a nested coroutine and waits for it to
                // finish.
                default: return true;
            }
        }

        internal void Step()
        {
            steppedFrame = Time.frameCount;
            if (!routine.MoveNext())
            {
                done = true;
                Engine.routines.Remove(this);
            }
            else if (routine.Current is WaitForSeconds wait)
            {
                waitEnd = Time.time + wait.seconds;
            }
        }
    }

    /// <summary>
    /// Plays the engine's part: runs frames on demand with the key the player holds.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        static HashSet<(BoxCollider2D body, BoxCollider2D trigger)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        /// <summary>
        /// Runs frames with the key held, pressed down in the first one.
        /// </summary>
        public static void Run(int frames, KeyCode? key = null)
        {
            for (int i = 0; i < frames; i++)
            {
                Time.frameCount++;
                Time.time += Time.deltaTime;
                Input.held = key;
                Input.down = i == 0;

                foreach (var behaviour in Behaviours())
                {
                    if (behaviour.live && !behaviour.started)
                    {
                        behaviour.started = true;
                        behaviour.Send("Start");
                    }
                }
                foreach (var behaviour in Behaviours())
                {
                    if (behaviour.live && behaviour.started) behaviour.Send("Update");
                }
                foreach (var routine in routines.ToList())
                {
                    if (routines.Contains(routine) && routine.Ready()) routine.Step();
                }
                // Physics and trigger messages come after Update and the coroutines here; Unity
                // steps 2D physics before Update.
                StepPhysics();

                foreach (var obj in destroyQueue.ToList()) Kill(obj);
                destroyQueue.Clear();
                if (SceneManager.pending != null)
                {
                    foreach (var root in objects.Where(o => o.transform.parent == null).ToList()) Kill(root);
                    SceneManager.Build();
                }
            }
        }

        static List<Behaviour> Behaviours() => objects.SelectMany(o => o.components).OfType<Behaviour>().ToList();

        /// <summary>
        /// A destroyed behaviour gets OnDisable through Refresh but never OnDestroy, which Unity
        /// sends.
        /// </summary>
        static void Kill(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject gameObject)
            {
                foreach (var part in gameObject.components.ToList()) Kill(part);
                foreach (var child in gameObject.transform.children.ToList()) Kill(child.gameObject);
                gameObject.transform.parent = null;
                objects.Remove(gameObject);
            }
            obj.destroyed = true;
            if (obj is Component component) component.gameObject.components.Remove(component);
            (obj as Behaviour)?.Refresh();
        }

        /// <summary>
        /// Moves bodies unless a solid collider is in the way, then reports triggers entered and
        /// left; a trigger that stops running is forgotten.
        /// </summary>
        static void StepPhysics()
        {
            var colliders = Behaviours().OfType<BoxCollider2D>().Where(c => c.live).ToList();
            touching.RemoveWhere(t => !t.body.live || !t.trigger.live);
            foreach (var body in colliders.Select(c => c.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList())
            {
                var box = body.GetComponent<BoxCollider2D>();
                // Only velocity moves a body here. There is no gravity, unlike Unity's
                // Rigidbody2D, whose gravity scale defaults to 1.
                Vector3 next = body.transform.position + body.velocity * Time.deltaTime;
                if (!colliders.Any(c => !c.isTrigger && c != box && c.Overlaps(box, next)))
                {
                    body.transform.position = next;
                }
                foreach (var trigger in colliders.Where(c => c.isTrigger))
                {
                    bool overlaps = trigger.Overlaps(box, body.transform.position);
                    if (overlaps == touching.Contains((box, trigger))) continue;
                    if (overlaps) touching.Add((box, trigger));
                    else touching.Remove((box, trigger));
                    foreach (var script in trigger.gameObject.components.OfType<MonoBehaviour>().ToList())
                    {
                        // Only scripts on the trigger's object hear of the contact; Unity also
                        // sends OnTriggerEnter2D and OnTriggerExit2D to the body's object.
                        script.Send(overlaps ? "OnTriggerEnter2D" : "OnTriggerExit2D", box);
                    }
                }
            }
        }
    }
}
