// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy, with world and local values kept consistent.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Keeps each transform's local values and child list, and derives world position, rotation and
    /// scale by walking up the parent chain.
    /// </summary>
    public class Transform : Component, IEnumerable {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = new Vector3(1, 1, 1);
        Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        internal void CopyFrom(Transform other) {
            localPos = other.localPos; localRot = other.localRot; localScl = other.localScl;
            parentField = other.parentField;
            children.AddRange(other.children);
            if (parentField != null) parentField.children[parentField.children.IndexOf(other)] = this;
            foreach (var c in children) c.parentField = this;
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 position {
            get { return parentField == null ? localPos : parentField.TransformPoint(localPos); }
            set { localPos = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }
        public Quaternion rotation {
            get { return parentField == null ? localRot : parentField.rotation * localRot; }
            set { localRot = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }
        public Vector3 lossyScale {
            get { return parentField == null ? localScl : Vector3.Scale(parentField.lossyScale, localScl); }
        }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p) {
            var local = Quaternion.Inverse(rotation) * (p - position);
            var s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }

        public Transform parent { get { return parentField; } set { SetParent(value, true); } }
        public Transform root { get { return parentField == null ? this : parentField.root; } }
        public void SetParent(Transform newParent) { SetParent(newParent, true); }
        public void SetParent(Transform newParent, bool worldPositionStays) {
            if (newParent == parentField) return;
            Vector3 pos = position; Quaternion rot = rotation;
            parentField?.children.Remove(this);
            parentField = newParent;
            newParent?.children.Add(this);
            // Only position and rotation are kept here; Unity's SetParent with worldPositionStays
            // also changes localScale to keep the world scale.
            if (worldPositionStays) { position = pos; rotation = rot; }
            if (owner != null) Engine.Refresh(owner);
        }
        internal void Detach() { parentField?.children.Remove(this); parentField = null; }
        // Reparents keeping local values and sending no messages: Instantiate wakes the copy once it is whole and placed.
        internal void Attach(Transform newParent) { Detach(); parentField = newParent; newParent.children.Add(this); }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public void SetAsFirstSibling() {
            if (parentField == null) return;
            parentField.children.Remove(this);
            parentField.children.Insert(0, this);
        }
        public Transform Find(string n) {
            Transform current = this;
            foreach (var part in n.Split('/')) {
                current = current.children.Find(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }
        public void Rotate(Vector3 axis, float angle) {
            var a = axis.normalized;
            float half = angle * Mathf.Deg2Rad / 2f, s = (float)Math.Sin(half);
            localRot = localRot * new Quaternion(a.x * s, a.y * s, a.z * s, (float)Math.Cos(half));
        }
    }

    /// <summary>
    /// Adds nothing here; Unity's RectTransform also carries anchors, pivot and size.
    /// </summary>
    public sealed class RectTransform : Transform { }
}
