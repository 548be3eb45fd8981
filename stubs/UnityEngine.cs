// Stand-in for the Unity engine's objects (UnityEngine): it keeps the state that the game's scripts
// set and read, runs the engine's messages in the engine's order and draws nothing. Engine is the
// host's part, for the example and the tests: it runs frames and delivers mouse and trigger messages.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Only a GameObject can be copied here; Unity's Instantiate also accepts a component and
        /// returns the matching component of the copy.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            GameObject copy = ((GameObject)original).Copy(null);
            copy.name = original.name + "(Clone)";
            copy.Awaken();
            return copy;
        }

        /// <summary>
        /// Only GameObjects can be destroyed here, and the cast throws for a component, whereas
        /// Unity's Destroy also removes a single component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.destroying.Add((GameObject)obj);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public Collider2D collider2D
        {
            get { return GetComponent<Collider2D>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        /// <summary>
        /// Only Awake runs on activation; Unity also sends OnEnable and, on deactivation,
        /// OnDisable, which this stub never calls.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            Awaken();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Awaken();
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>
        /// Calls the method of that name, whatever its access, on every behaviour of the object; an
        /// object inactive in the hierarchy gets nothing.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            // options is not used: a message with no receiver passes silently, where Unity with
            // RequireReceiver logs an error.
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                behaviour.Call(methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            // Only an exact name matches; Unity's Find also accepts a hierarchy path with slashes.
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components)
            {
                copy.components.Add(component.Clone(copy));
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Runs Awake once for the behaviours of this object and its children while they are active.
        /// </summary>
        internal void Awaken()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToArray())
            {
                behaviour.awoken = true;
                behaviour.Call("Awake", null);
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Awaken();
            }
        }

        internal void End()
        {
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.End();
            }
            destroyed = true;
            Engine.objects.Remove(this);
            transform.parent?.children.Remove(transform);
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().Where(b => b.awoken))
            {
                behaviour.Call("OnDestroy", null);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public Collider2D collider2D
        {
            get { return gameObject.collider2D; }
        }

        public Renderer renderer
        {
            get { return gameObject.renderer; }
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Clone(GameObject owner)
        {
            // The copy is shallow: a field that refers to another object of the copied hierarchy
            // still points at the original, and lists or dictionaries are shared, whereas Unity's
            // Instantiate points such references at the copies.
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, 0f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { behaviour = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }

        internal override Component Clone(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.Clone(owner);
            copy.awoken = false;
            copy.started = false;
            return copy;
        }

        internal void Call(string methodName, object value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            MethodInfo method = GetType().GetMethods(flags)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (value == null ? 0 : 1));
            try
            {
                method?.Invoke(this, value == null ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        /// <summary>
        /// World position: the parent's position plus localPosition; parents' rotation and scale are
        /// not kept.
        /// </summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    /// <summary>
    /// The host's part: what the engine itself does between the scripts' calls.
    /// </summary>
    public static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour behaviour;
            public string method;
            public float due;
            public float rate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<GameObject> destroying = new List<GameObject>();
        internal static string levelToLoad;

        /// <summary>
        /// Ends every object and starts an empty scene.
        /// </summary>
        public static void NewScene()
        {
            foreach (GameObject o in objects.ToArray())
            {
                o.End();
            }
            invokes.Clear();
            destroying.Clear();
            levelToLoad = null;
            Application.loadedLevelName = "";
        }

        /// <summary>
        /// One frame of dt seconds: Start, Update, tweens, due invokes, then what was destroyed and a
        /// level that was asked for.
        /// </summary>
        public static void Frame(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Input.NextFrame();
            MonoBehaviour[] behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
            // Only Start and Update are sent each frame; Unity also sends FixedUpdate and
            // LateUpdate, which no behaviour gets here.
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && Runs(b)))
            {
                behaviour.started = true;
                behaviour.Call("Start", null);
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.started))
            {
                if (Runs(behaviour))
                {
                    behaviour.Call("Update", null);
                }
            }
            Holoville.HOTween.HOTween.Update(dt);
            foreach (Invocation invocation in invokes.ToArray())
            {
                if (invocation.behaviour.gameObject.destroyed)
                {
                    invokes.Remove(invocation);
                }
                else if (invocation.due <= Time.time + 0.0001f)
                {
                    if (invocation.rate > 0f)
                    {
                        invocation.due += invocation.rate;
                    }
                    else
                    {
                        invokes.Remove(invocation);
                    }
                    invocation.behaviour.Call(invocation.method, null);
                }
            }
            foreach (GameObject o in destroying.ToArray())
            {
                o.End();
            }
            destroying.Clear();
            if (levelToLoad != null)
            {
                string level = levelToLoad;
                NewScene();
                Application.loadedLevelName = level;
            }
        }

        /// <summary>
        /// Delivers a mouse message (OnMouseDown, OnMouseUp, OnMouseUpAsButton, OnMouseEnter,
        /// OnMouseExit) to an active object whose Collider2D is enabled.
        /// </summary>
        public static void Mouse(GameObject target, string message)
        {
            if (target.collider2D != null && target.collider2D.enabled)
            {
                target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// A click: the button goes down and comes up on the object.
        /// </summary>
        public static void Click(GameObject target)
        {
            Mouse(target, "OnMouseDown");
            Mouse(target, "OnMouseUp");
            Mouse(target, "OnMouseUpAsButton");
        }

        /// <summary>
        /// Delivers OnTriggerEnter2D with the other object's collider, as the physics engine does.
        /// </summary>
        public static void Trigger(GameObject target, GameObject other)
        {
            // Only target is told; the physics engine sends OnTriggerEnter2D to the scripts of
            // both objects.
            if (target.collider2D != null && target.collider2D.enabled)
            {
                target.SendMessage("OnTriggerEnter2D", other.collider2D, SendMessageOptions.DontRequireReceiver);
            }
        }

        private static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour.enabled && !behaviour.gameObject.destroyed && behaviour.gameObject.activeInHierarchy;
        }
    }
}
