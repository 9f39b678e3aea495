// Stand-in for the engine's Transform and RectTransform: a parent/child tree with local and world
// position, rotation about z and scale, sibling order and lookup by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        Vector3 _localPosition;
        Vector3 _localScale = Vector3.one;
        Quaternion _localRotation = Quaternion.identity;

        public virtual Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
        public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { _localRotation = Quaternion.Euler(value); } }
        public Quaternion rotation
        {
            get { return parentT == null ? _localRotation : parentT.rotation * _localRotation; }
            // When parented, only the z angle is kept and any tilt about x or y is lost, unlike
            // Unity, which keeps the full rotation.
            set { _localRotation = parentT == null ? value : Quaternion.Euler(0, 0, value.eulerAngles.z - parentT.rotation.eulerAngles.z); }
        }
        public Vector3 lossyScale { get { return parentT == null ? _localScale : Vector3.Scale(parentT.lossyScale, _localScale); } }
        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 d = Quaternion.Euler(0, 0, -rotation.eulerAngles.z) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }

        public Transform parent { get { return parentT; } set { SetParent(value); } }
        public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            bool wasActive = go.activeInHierarchy;
            Vector3 pos = position; Vector3 scale = lossyScale; float rot = rotation.eulerAngles.z;
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                _localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
                rotation = Quaternion.Euler(0, 0, rot);
            }
            if (p == null) Engine.Register(go);
            bool nowActive = go.activeInHierarchy;
            if (wasActive != nowActive) HierarchyActiveChanged(nowActive);
        }

        /// <summary>
        /// A root object always answers 0 here and SetSiblingIndex ignores it, unlike Unity, which
        /// orders root objects within their scene.
        /// </summary>
        public int GetSiblingIndex() { return parentT == null ? 0 : parentT.children.IndexOf(this); }
        public void SetSiblingIndex(int i)
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(Mathf.Clamp(i, 0, parentT.children.Count), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.go.name == part && !c.go.destroyed) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }

        internal void CopyTransform(Transform src)
        {
            _localPosition = src._localPosition; _localScale = src._localScale; _localRotation = src._localRotation;
            if (this is RectTransform && src is RectTransform) ((RectTransform)this).CopyRect((RectTransform)src);
        }

        // Objects of this subtree, depth first, this one first.
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) yield break;
            yield return go;
            foreach (Transform c in children.ToArray())
                foreach (GameObject g in c.Walk(includeInactive)) yield return g;
        }

        internal void HierarchyActiveChanged(bool active)
        {
            if (active)
            {
                if (!go.selfActive) return;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour) ((MonoBehaviour)c).Wake();
            }
            else
            {
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour) ((MonoBehaviour)c).Sleep();
            }
            foreach (Transform c in children.ToArray())
                if (c.go.selfActive) c.HierarchyActiveChanged(active);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// These are plain fields here, so setting them moves nothing, unlike Unity, where offsets
        /// are tied to sizeDelta and the anchored position.
        /// </summary>
        public Vector2 offsetMin, offsetMax;
        /// <summary>Anchored at the centre, the anchored position is the local position.</summary>
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        /// <summary>
        /// This is built from sizeDelta and pivot only, so stretched anchors give the wrong size,
        /// unlike Unity, where the rect grows with the span between the anchors.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
        internal void CopyRect(RectTransform s)
        {
            sizeDelta = s.sizeDelta; pivot = s.pivot; anchorMin = s.anchorMin; anchorMax = s.anchorMax; offsetMin = s.offsetMin; offsetMax = s.offsetMax;
        }
    }
}
