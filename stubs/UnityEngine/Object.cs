// Stand-in for UnityEngine.Object: names, destruction with Unity's "fake null", and Instantiate's copy of a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    /// <summary>
    /// Unity's enum has more flags than these two. Only None and DontSave exist in this stub.
    /// </summary>
    public enum HideFlags { None = 0, DontSave = 52 }

    public class Object {
        string objectName = "";
        internal bool destroyed;
        internal bool dontDestroyOnLoad;

        public string name {
            get { return this is Component c && c.owner != null ? c.owner.name : objectName; }
            set { if (this is Component c && c.owner != null) c.owner.name = value; else objectName = value ?? ""; }
        }
        public HideFlags hideFlags { get; set; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b) {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) {
            if (other == null) return destroyed;
            return other is Object o && this == o;
        }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) {
            if (IsNull(obj)) return;
            Engine.QueueDestroy(obj, Time.time + Math.Max(0f, t));
        }
        public static void DestroyImmediate(Object obj) {
            if (!IsNull(obj)) Engine.DestroyNow(obj);
        }
        public static void DontDestroyOnLoad(Object target) {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity ignores a target that is not on a root object and logs a warning. This stub
            // marks the root of the whole hierarchy instead.
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object {
            return Clone(original, null, null);
        }
        public static T Instantiate<T>(T original, Transform parent) where T : Object {
            return Clone(original, parent, null);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            return Clone(original, null, (position, rotation));
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object {
            return Clone(original, parent, (position, rotation));
        }

        // The scripts instantiate prefabs, which are GameObjects.
        static T Clone<T>(T original, Transform parent, (Vector3 pos, Quaternion rot)? place) where T : Object {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            // Unity can also clone a component, together with its whole object, or a
            // ScriptableObject. Here only a GameObject can be cloned, and any other original fails
            // this cast.
            var sourceGo = (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            var root = Cloner.CloneTree(sourceGo, map);
            root.name = sourceGo.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component) Cloner.CopyFields(pair.Key, pair.Value, map);
            var rt = root.transform;
            if (parent != null) rt.Attach(parent);
            if (place.HasValue) { rt.position = place.Value.pos; rt.rotation = place.Value.rot; }
            if (!root.isAsset) Engine.Refresh(root);
            return (T)(Object)root;
        }
    }

    /// Copies a hierarchy the way Unity instantiates a prefab: new components, then their serialized fields.
    static class Cloner {
        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map) {
            var go = new GameObject(source.name, source.transform is RectTransform);
            go.tag = source.tag;
            go.layer = source.layer;
            go.isStatic = source.isStatic;
            go.activeSelfField = source.activeSelf;
            map[source] = go;
            var st = source.transform;
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            map[st] = go.transform;
            foreach (var c in source.components) {
                if (c is Transform) continue;
                map[c] = go.AttachSilently(c.GetType());
            }
            foreach (var child in st.children.ToList()) {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.Attach(go.transform);
            }
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type t) {
            if (fieldCache.TryGetValue(t, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var type = t; type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType) {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    // A public readonly field still passes this test and is copied, whereas Unity
                    // serializes no readonly field.
                    if (f.IsNotSerialized || f.IsInitOnly && !f.IsPublic) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
                }
            }
            return fieldCache[t] = list.ToArray();
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
            foreach (var f in SerializedFields(from.GetType())) {
                if (!Copyable(f.FieldType)) continue;
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        static bool Copyable(Type t) {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Copyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
            // Any struct passes here, even one that Unity would not serialize because it lacks
            // Serializable.
            if (t.IsValueType) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map) {
            switch (value) {
                // A null field of a serializable class stays null in the copy, whereas Unity's
                // deserialization fills it with a new instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array a: {
                    var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                    return copy;
                }
                case IList l when value.GetType().IsGenericType: {
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in l) copy.Add(CopyValue(item, map));
                    return copy;
                }
            }
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t.Assembly == typeof(Object).Assembly && t.IsValueType) return value;
            var clone = t.IsValueType ? value : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            foreach (var f in SerializedFields(t))
                if (Copyable(f.FieldType)) f.SetValue(clone, CopyValue(f.GetValue(value), map));
            return clone;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute {
        /// <summary>
        /// Unity's attribute takes up to three types, while this one takes only one.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine {
    public class ScriptableObject : Object { }
}
