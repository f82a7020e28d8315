// Stand-in for UnityEngine.GameObject: components, tag, layer, activation and lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal readonly bool isAsset;
        Transform transformField;

        public GameObject() : this("New Game Object") { }
        // A UI object is made as in Unity: new GameObject(name, typeof(RectTransform)).
        public GameObject(string name, params Type[] components) : this(name, components != null && components.Contains(typeof(RectTransform))) {
            if (components == null) return;
            foreach (var t in components)
                if (t != null && !typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, bool rect) {
            this.name = name;
            isAsset = Engine.AssetMode;
            transformField = rect ? new RectTransform() : new Transform();
            transformField.owner = this;
            components.Add(transformField);
            Engine.Register(this);
            Engine.RegisterComponent(transformField);
        }

        public Transform transform { get { return transformField; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string can be set here. Unity throws when the tag is not defined in the project's
        /// tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept here. Unity accepts only layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy {
            get { return activeSelfField && !destroyed && (transformField.parent == null || transformField.parent.gameObject.activeInHierarchy); }
        }
        // live: part of the running scene (not an asset, not destroyed, active)
        internal bool IsLive { get { return !isAsset && !destroyed && activeInHierarchy; } }

        public void SetActive(bool value) {
            if (activeSelfField == value) return;
            activeSelfField = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) {
            if (type == typeof(RectTransform) || type == typeof(Transform)) {
                if (type == typeof(RectTransform) && !(transformField is RectTransform)) {
                    var rect = new RectTransform { owner = this };
                    rect.CopyFrom(transformField);
                    components[components.IndexOf(transformField)] = rect;
                    transformField.destroyed = true;
                    transformField = rect;
                    Engine.RegisterComponent(rect);
                }
                return transformField;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var c = AttachSilently(type);
            Engine.Refresh(this);
            return c;
        }
        internal Component AttachSilently(Type type) {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            Engine.RegisterComponent(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(c => !((Object)(object)c).destroyed); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            var found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> found, bool includeInactive) {
            if (!includeInactive && !go.activeInHierarchy && !go.isAsset) return;
            found.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform.children.ToList()) Collect(child.gameObject, found, includeInactive);
        }

        public void SendMessage(string methodName) { Engine.Send(this, methodName, null); }
        public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value); }

        public static GameObject Find(string name) {
            // Only an exact name matches here. Unity's Find also takes a path such as a/b through
            // the hierarchy.
            return Engine.Objects().FirstOrDefault(g => g.name == name && g.IsLive);
        }
        public static GameObject FindGameObjectWithTag(string tag) {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return Engine.Objects().FirstOrDefault(g => g.tag == tag && g.IsLive);
        }
    }

    public class Component : Object {
        internal GameObject owner;
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName) { Engine.Send(owner, methodName, null); }
        public void SendMessage(string methodName, object value) { Engine.Send(owner, methodName, value); }
    }

    public class Behaviour : Component {
        [SerializeField] bool m_Enabled = true;
        public virtual bool enabled {
            get { return m_Enabled; }
            set {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (owner != null) Engine.Refresh(owner);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && owner != null && owner.IsLive; } }
    }
}
