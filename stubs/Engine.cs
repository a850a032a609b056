// Stand-in for the Unity engine, not Unity itself: the host's side. The host builds scenes with
// Load, steps frames with Step or Run and starts afresh with Reset; the engine calls the scripts'
// messages, coroutines and invokes, and removes destroyed objects at the end of each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool loading;
        static float fixedClock;
        static int frameCount;

        internal sealed class Invocation
        {
            public readonly MonoBehaviour target;
            public readonly string method;
            public readonly float at;
            public Invocation(MonoBehaviour target, string method, float at) { this.target = target; this.method = method; this.at = at; }
        }

        /// <summary>Forgets every object and all engine state, as a fresh start of the player.</summary>
        public static void Reset()
        {
            objects.Clear();
            doomed.Clear();
            invokes.Clear();
            coroutines.Clear();
            Physics.contacts.Clear();
            Physics.gravity = new Vector3(0, -9.81f, 0);
            loading = false;
            fixedClock = 0;
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            Input.EndFrame();
            Input.axes.Clear();
            Input.buttons.Clear();
            PlayerPrefs.DeleteAll();
            Debug.logs.Clear();
            SceneManager.Clear();
            Screen.width = 1920;
            Screen.height = 1080;
            AudioListener.volume = 1;
        }

        /// <summary>
        /// Builds a scene as Unity loads one: every field is wired before the first Awake, then the
        /// new root objects are activated.
        /// </summary>
        public static void Load(Action build)
        {
            int first = objects.Count;
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (GameObject go in objects.GetRange(first, objects.Count - first))
                if (go.transform.parent == null) Wake(go);
        }

        /// <summary>
        /// Takes a built prefab out of the scene: it is not run, found, touched or unloaded, only
        /// copied.
        /// </summary>
        public static void Asset(GameObject prefab)
        {
            prefab.asset = true;
            Forget(prefab);
        }

        static void Forget(GameObject go)
        {
            objects.Remove(go);
            foreach (Transform child in go.transform.children) Forget(child.gameObject);
        }

        /// <summary>Steps frames of a sixtieth of a second for the given unscaled time.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)MathF.Round(seconds * 60); i > 0; i--) Step(1f / 60);
        }

        /// <summary>One frame: Start, fixed steps with physics, Update, coroutines, invokes, removals.</summary>
        public static void Step(float seconds)
        {
            float delta = seconds * Time.timeScale;
            Time.time += delta;
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
            {
                if (b.started || !b.enabled) continue;
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
            }
            fixedClock += delta;
            Time.deltaTime = Time.fixedDeltaTime;
            while (fixedClock >= Time.fixedDeltaTime)
            {
                fixedClock -= Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
            }
            Time.deltaTime = delta;
            Each("Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (c.frame != frameCount && Time.time >= c.until && !Advance(c)) coroutines.Remove(c);
            }
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.target && Time.time < i.at) continue;
                invokes.Remove(i);
                if (i.target) Call(i.target, i.method);
            }
            while (doomed.Count > 0)
            {
                Object[] batch = doomed.ToArray();
                doomed.Clear();
                foreach (Object o in batch) Remove(o);
            }
            SceneManager.Flush();
            Input.EndFrame();
            frameCount++;
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
                if (b.started && b.enabled && b.gameObject.activeInHierarchy && !b.destroyed) Call(b, message);
        }

        internal static List<T> Live<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject go in objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t && !(c is Behaviour b && !b.enabled)) found.Add(t);
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            if (Advance(c)) coroutines.Add(c);
            return c;
        }

        static bool Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            // Any other yielded value, a nested Coroutine included, waits only until the next
            // frame here; Unity waits for a yielded Coroutine to finish.
            c.until = c.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            c.frame = frameCount;
            return true;
        }

        internal static void Wake(GameObject go)
        {
            if (loading || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) Awake(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Wake(child.gameObject);
        }

        internal static void Awake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled) Call(c, "OnEnable");
        }

        /// <summary>A copy of the object, its components with their field values, and its children.</summary>
        internal static GameObject Copy(GameObject original, string name)
        {
            // Components are copied member by member, so a reference to another object inside the
            // original still points at the original. Unity's Instantiate redirects such references
            // to the matching objects in the copy.
            GameObject go = new GameObject(name);
            go.tag = original.tag;
            go.active = original.active;
            go.Attach(original.transform.CopyAlone());
            foreach (Component c in original.components)
                if (!(c is Transform) && !c.destroyed) go.Attach(c.Copy());
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, child.gameObject.name).transform.SetParent(go.transform);
            return go;
        }

        internal static void Remove(Object o)
        {
            // Removal here calls neither OnDisable nor OnDestroy on the removed scripts, unlike
            // Unity, which calls both.
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) Remove(child.gameObject);
                go.transform.SetParent(null);
                objects.Remove(go);
                foreach (Component c in go.components) c.destroyed = true;
            }
            else if (o is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            o.destroyed = true;
        }

        /// <summary>Sends a message to every script on the object, enabled or not, as Unity does.</summary>
        internal static bool Send(GameObject go, string message, object argument)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed || Find(c.GetType(), message) == null) continue;
                received = true;
                Call(c, message, argument);
            }
            return received;
        }

        /// <summary>Calls a script's method by name; an exception is logged and the frame goes on.</summary>
        internal static object Call(Component target, string message, object argument = null)
        {
            MethodInfo method = Find(target.GetType(), message);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethod(name, flags);
            return methods[(type, name)] = found;
        }
    }
}
