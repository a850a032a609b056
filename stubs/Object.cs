// Stand-in for the Unity engine, not Unity itself: objects, components, game objects and
// transforms, with only the members the scripts and the host side use.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;
        public string name;

        static bool Gone(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) { return Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Gone(o); }
        public override bool Equals(object o) { return this == o as Object; }
        public override int GetHashCode() { return id; }

        /// <summary>Removal happens at the end of the frame.</summary>
        public static void Destroy(Object o)
        {
            if (o) Engine.doomed.Add(o);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Copy(original, original.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.eulerAngles = rotation.eulerAngles;
            Engine.Wake(copy);
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = Engine.Copy(original, original.name + "(Clone)");
            // Only the parent's position is added here. Unity keeps the original's local position
            // under the parent, so the parent's rotation and scale also decide where the copy
            // lands.
            copy.transform.position = parent.position + original.transform.position;
            copy.transform.SetParent(parent);
            Engine.Wake(copy);
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T found) return found;
            return null;
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public void BroadcastMessage(string methodName) { gameObject.BroadcastMessage(methodName); }

        internal Component Copy()
        {
            Component c = (Component)MemberwiseClone();
            c.awoken = false;
            if (c is MonoBehaviour m) m.started = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            // Turning a script off never calls OnDisable here; Unity calls it.
            set
            {
                bool was = isEnabled;
                isEnabled = value;
                if (value && !was && awoken && gameObject.activeInHierarchy) Engine.Call(this, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation(this, methodName, Time.time + time)); }
        public static void print(object message) { Debug.Log(message); }
    }

    /// <summary>What StartCoroutine hands back; the engine steps it each frame.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float until;
        internal int frame;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        internal bool active = true;
        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when a tag not defined in the
        /// project is set.
        /// </summary>
        public string tag = "Untagged";

        public Transform transform { get; internal set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>Naming RectTransform among the components makes it the object's transform, as for UI.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
            foreach (Type type in components)
                if (type != typeof(RectTransform)) AddComponent(type);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            if (c is Transform t)
            {
                transform = t;
                if (components.Count > 0) components[0] = t; else components.Add(t);
            }
            else components.Add(c);
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            // Deactivating calls no OnDisable here, unlike Unity. The object's coroutines are
            // dropped only at the next Step.
            active = value;
            if (!was && activeInHierarchy) Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent need in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(need.type) == null) AddComponent(need.type);
            Component c = (Component)Activator.CreateInstance(type);
            Attach(c);
            if (!Engine.loading && activeInHierarchy) Engine.Awake(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        /// <summary>Calls the method on this object's scripts, private ones too; no receiver is an error.</summary>
        public void SendMessage(string methodName)
        {
            if (!Engine.Send(this, methodName, null)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName)
        {
            if (!Broadcast(methodName)) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        bool Broadcast(string methodName)
        {
            bool received = Engine.Send(this, methodName, null);
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.activeInHierarchy) received |= child.gameObject.Broadcast(methodName);
            return received;
        }
    }

    /// <summary>
    /// Positions are kept in world space: moving a transform moves its children along. Each
    /// transform keeps one rotation, as Euler angles applied z, then x, then y.
    /// </summary>
    public class Transform : Component
    {
        Vector3 worldPosition;
        Vector3 euler;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get { return worldPosition; }
            set
            {
                Vector3 delta = value - worldPosition;
                worldPosition = value;
                foreach (Transform child in children) child.position += delta;
            }
        }

        public Vector3 eulerAngles
        {
            get { return new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z)); }
            // Setting a rotation here leaves the children's positions and rotations unchanged,
            // whereas in Unity they turn with the parent. Only position changes carry over to
            // children.
            set { euler = value; }
        }

        static float Wrap(float angle) { return (angle % 360 + 360) % 360; }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent)
        {
            if (ReferenceEquals(newParent, parentTransform)) return;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
        }

        internal Transform CopyAlone()
        {
            Transform t = (Transform)Copy();
            t.children = new List<Transform>();
            t.parentTransform = null;
            return t;
        }

        internal float lossyScale { get { return localScale.x * (parent == null ? 1 : parent.lossyScale); } }

        public Vector3 right { get { return Axis(0); } }
        public Vector3 up { get { return Axis(1); } }
        public Vector3 forward
        {
            get { return Axis(2); }
            set
            {
                if (value.sqrMagnitude == 0) return;
                float flat = MathF.Sqrt(value.x * value.x + value.z * value.z);
                euler = new Vector3(Degrees(MathF.Atan2(-value.y, flat)), Degrees(MathF.Atan2(value.x, value.z)), 0);
            }
        }

        static float Degrees(float radians) { return radians * 180 / MathF.PI; }

        Vector3 Axis(int which)
        {
            float k = MathF.PI / 180;
            float sx = MathF.Sin(euler.x * k), cx = MathF.Cos(euler.x * k);
            float sy = MathF.Sin(euler.y * k), cy = MathF.Cos(euler.y * k);
            float sz = MathF.Sin(euler.z * k), cz = MathF.Cos(euler.z * k);
            if (which == 0) return new Vector3(cy * cz + sy * sx * sz, cx * sz, -sy * cz + cy * sx * sz);
            if (which == 1) return new Vector3(-cy * sz + sy * sx * cz, cx * cz, sy * sz + cy * sx * cz);
            return new Vector3(sy * cx, -sx, cy * cx);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return right * direction.x + up * direction.y + forward * direction.z;
        }

        internal Vector3 InverseTransformDirection(Vector3 direction)
        {
            return new Vector3(Vector3.Dot(direction, right), Vector3.Dot(direction, up), Vector3.Dot(direction, forward));
        }

        public void LookAt(Transform target, Vector3 worldUp)
        {
            // worldUp is ignored here, and the forward setter always leaves the roll at zero;
            // Unity uses worldUp to set the roll.
            forward = target.position - position;
        }
    }
}
