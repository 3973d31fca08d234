// Stand-in for the Unity engine, written for this project: not a renderer.
// GameObject, Component, Behaviour, MonoBehaviour and a Transform hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly Transform m_Transform;
        bool m_Active = true;

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.owner = this;
            components.Add(m_Transform);
            Engine.roots.Add(m_Transform);
        }

        /// <summary>
        /// Any int is stored as the layer in this stub, unlike Unity, whose layer setter accepts
        /// only 0 to 31 and logs an error for any other value.
        /// </summary>
        public int layer { get; set; }
        public Transform transform { get { return m_Transform; } }
        public bool activeSelf { get { return m_Active; } }

        internal bool activeInHierarchy
        {
            get { return m_Active && !destroyed && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool before = activeInHierarchy;
            m_Active = value;
            if (activeInHierarchy != before) Engine.ActivateTree(this, value);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        // RequireComponent types first, then the component: Awake, OnEnable, and Reset in edit mode.
        internal Component AddComponent(Type type)
        {
            if (destroyed || type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || typeof(Transform).IsAssignableFrom(type)) {
                Debug.LogError("AddComponent: cannot add " + type + " to " + name);
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
                if (req.requiredType != null && FindComponent(req.requiredType) == null) AddComponent(req.requiredType);
            }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && components.Exists(c => c.GetType() == type)) {
                Debug.LogError("AddComponent: " + name + " already has a " + type.Name + " (DisallowMultipleComponent)");
                return null;
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            if (component is Behaviour behaviour) {
                Engine.Awaken(behaviour);
                if (Application.isEditor && !Application.isPlaying) Engine.Send(behaviour, "Reset");
            }
            return component;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)FindComponent(typeof(T)); }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components) if (c is T t && !c.destroyed) found.Add(t);
            return found.ToArray();
        }

        // By class name (the type or one of its bases).
        public Component GetComponent(string type)
        {
            foreach (Component c in components) {
                for (Type t = c.GetType(); t != null; t = t.BaseType) {
                    if (!c.destroyed && (t.Name == type || t.FullName == type)) return c;
                }
            }
            return null;
        }

        // This object first, then the children depth-first; inactive objects are skipped.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            Component c = FindComponent(typeof(T));
            if (c != null) return (T)(object)c;
            foreach (Transform child in m_Transform.children) {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            Engine.DestroyTree(this);
            m_Transform.Detach();
        }

        // Instantiate: copies the hierarchy, its components' serialized fields (references inside
        // the copied hierarchy point to the copies), then wakes the copy.
        internal static GameObject CloneTree(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneStructure(original, map);
            root.name = original.name + "(Clone)";
            foreach (var pair in map) {
                if (pair.Key is Component from) Serialization.CopyFields(from, pair.Value, typeof(Component), map);
            }
            root.m_Transform.position = original.m_Transform.position;
            root.m_Transform.rotation = original.m_Transform.rotation;
            if (root.activeInHierarchy) Engine.ActivateTree(root, true);
            return root;
        }

        static GameObject CloneStructure(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name);
            copy.layer = original.layer;
            copy.hideFlags = original.hideFlags;
            copy.m_Active = original.m_Active;
            map[original] = copy;
            map[original.m_Transform] = copy.m_Transform;
            foreach (Component c in original.components) {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.owner = copy;
                cc.hideFlags = c.hideFlags;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in original.m_Transform.children) {
                CloneStructure(child.gameObject, map).m_Transform.SetParent(copy.m_Transform, false);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner != null ? owner.transform : null; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }

        internal override string GetName() { return owner != null ? owner.name : base.GetName(); }
        internal override void SetName(string value) { if (owner != null) owner.name = value; else base.SetName(value); }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (this is Transform) {
                Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead.");
                return;
            }
            if (this is Behaviour b && b.awoken) {
                if (b.enabled && owner != null && owner.activeInHierarchy) Engine.Send(b, "OnDisable");
                Engine.Send(b, "OnDestroy");
            }
            owner?.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool awoken;
        internal bool started;

        public bool enabled
        {
            get { return m_Enabled; }
            set {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (awoken && !destroyed && owner != null && owner.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && !destroyed && owner != null && owner.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the routine to its first yield now; Engine.RunFrame resumes it once a frame after
        // LateUpdate. A yielded IEnumerator (e.g. a CustomYieldInstruction) runs nested until it ends.
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            // This stub starts the routine even when the object is inactive, unlike Unity, which
            // logs an error and returns null in that case. A yielded value that is not an
            // IEnumerator resumes on a later frame whatever its kind, whereas Unity waits out a
            // WaitForSeconds for its given seconds.
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
    }

    public class Transform : Component
    {
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);
        Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : Quaternion.Mul(m_Parent.rotation, m_LocalRotation); }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Mul(Quaternion.Inverse(m_Parent.rotation), value); }
        }

        /// <summary>
        /// No setter in this stub, while Unity's Transform.eulerAngles can also be assigned to
        /// rotate the transform.
        /// </summary>
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

        // Setting the parent keeps the world position, rotation and (approximately) scale.
        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// An index outside 0 to childCount - 1 throws the list's ArgumentOutOfRangeException here,
        /// whereas Unity throws a UnityException saying the transform child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        public int GetSiblingIndex() { return Siblings().IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = Siblings();
            list.Remove(this);
            list.Insert(Math.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = (m_Parent == null ? p : m_Parent.InverseTransformPoint(p)) - m_LocalPosition;
            local = Quaternion.Inverse(m_LocalRotation) * local;
            return new Vector3(Div(local.x, m_LocalScale.x), Div(local.y, m_LocalScale.y), Div(local.z, m_LocalScale.z));
        }

        internal Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        List<Transform> Siblings() { return m_Parent != null ? m_Parent.children : Engine.roots; }

        internal void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == m_Parent) return;
            for (Transform t = newParent; t != null; t = t.m_Parent) {
                if (t == this) {
                    Debug.LogError("SetParent: " + name + " cannot be parented to itself or its descendant " + newParent.name);
                    return;
                }
            }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Siblings().Remove(this);
            m_Parent = newParent;
            Siblings().Add(this);
            if (worldPositionStays) {
                position = pos;
                rotation = rot;
                Vector3 ps = m_Parent == null ? new Vector3(1f, 1f, 1f) : m_Parent.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
        }

        internal void Detach()
        {
            Siblings().Remove(this);
        }
    }
}
