// Unity engine stand-in (runtime core): plain .NET versions of the engine types that src calls.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each object's local position, rotation and scale with links to its parent and
    /// children, and computes world values by walking up the parents. SetParent moves the object
    /// between its parent's child list and Engine.Roots, recomputes local values so the world pose
    /// stays when asked, and then calls Engine.Refresh. Placeholder objects make missing children
    /// on demand through GetChild and Find.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTf;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = new Vector3(1f, 1f, 1f);

        public Transform parent { get { return parentTf; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentTf != null) t = t.parentTf; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index)
        {
            // A placeholder makes the children asked for by index, as it does those asked for by name.
            while (go.placeholder && index >= children.Count && index >= 0)
            {
                GameObject child = new GameObject("(child " + children.Count + ")", true) { placeholder = true };
                child.tf.SetParent(this, false);
            }
            return children[index];
        }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
        /// <summary>
        /// Internal here, while Unity's lossyScale is public; it is also the plain product of local
        /// scales up the chain, ignoring parent rotation, which Unity's value includes when a
        /// rotated parent has non-uniform scale.
        /// </summary>
        internal Vector3 lossyScale { get { return parentTf == null ? localScl : Vector3.Scale(parentTf.lossyScale, localScl); } }
        public Quaternion rotation
        {
            get { return parentTf == null ? localRot : parentTf.rotation * localRot; }
            set { localRot = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return parentTf == null ? localPos : parentTf.TransformPoint(localPos); }
            set { localPos = parentTf == null ? value : parentTf.InverseTransformPoint(value); }
        }
        /// <summary>
        /// Internal here, while Unity's TransformPoint and InverseTransformPoint are public.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, q = Quaternion.Inverse(rotation) * (p - position);
            // An axis with zero world scale gives 0 here instead of a division by zero.
            return new Vector3(s.x == 0f ? 0f : q.x / s.x, s.y == 0f ? 0f : q.y / s.y, s.z == 0f ? 0f : q.z / s.z);
        }
        public void Translate(Vector3 translation) { position = position + rotation * translation; }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTf) return;
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            if (parentTf != null) parentTf.children.Remove(this); else Engine.Roots.Remove(go);
            if (p != null) { go.sceneHandle = p.go.scene; p.children.Add(this); }
            else Engine.Roots.Add(go);
            parentTf = p;
            if (worldPositionStays)
            {
                rotation = rot; position = pos;
                Vector3 ps = p == null ? new Vector3(1f, 1f, 1f) : p.lossyScale;
                localScl = new Vector3(ps.x == 0f ? 0f : scale.x / ps.x, ps.y == 0f ? 0f : scale.y / ps.y, ps.z == 0f ? 0f : scale.z / ps.z);
            }
            Engine.Refresh(go);
        }

        List<Transform> Siblings { get { if (parentTf != null) return parentTf.children; List<Transform> l = new List<Transform>(); foreach (GameObject r in Engine.Roots) if (r.scene == go.scene) l.Add(r.tf); return l; } }
        public int GetSiblingIndex() { return Siblings.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            // On a root object this does nothing, while Unity reorders the root among the scene's
            // top-level objects.
            if (parentTf == null) return;
            List<Transform> l = parentTf.children;
            l.Remove(this);
            l.Insert(index < 0 ? 0 : index > l.Count ? l.Count : index, this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        // Find("a/b"): a child path, inactive children included. Under a placeholder the missing children are made
        // (with RectTransforms, which serve as plain Transforms too).
        public Transform Find(string n)
        {
            Transform t = FindExisting(n);
            if (t != null) return t;
            t = this;
            foreach (string part in n.Split('/'))
            {
                Transform c = t.FindExisting(part);
                // Missing children are made only under a placeholder (a path may reach one
                // through real objects), and never a clone: only Instantiate makes those.
                if (c == null && (!t.go.placeholder || part.EndsWith("(Clone)"))) return null;
                if (c == null)
                {
                    // A list that the code fills (EngineHost.Filled) makes no missing entries.
                    if (!t.go.placeholder) return null;
                    GameObject child = new GameObject(part, true) { placeholder = true };
                    child.tf.SetParent(t, false);
                    c = child.tf;
                }
                t = c;
            }
            return t;
        }
        internal Transform FindExisting(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform found = null;
                foreach (Transform c in t.children) if (!c.go.destroyed && c.go.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }
        internal IEnumerable<Transform> Descendants()
        {
            yield return this;
            foreach (Transform c in children.ToArray()) foreach (Transform d in c.Descendants()) yield return d;
        }

        internal void CopyLocal(Transform from)
        {
            localPos = from.localPos; localRot = from.localRot; localScl = from.localScl;
            if (this is RectTransform r && from is RectTransform f)
            { r.anchorMin = f.anchorMin; r.anchorMax = f.anchorMax; r.anchoredPosition = f.anchoredPosition; r.sizeDelta = f.sizeDelta; r.pivot = f.pivot; }
        }

        // AddComponent<RectTransform>() on an object with a plain Transform swaps it in place, as Unity does.
        internal void ReplaceWith(Transform t)
        {
            t.go = go; t.localPos = localPos; t.localRot = localRot; t.localScl = localScl; t.parentTf = parentTf;
            t.children.AddRange(children);
            foreach (Transform c in children) c.parentTf = t;
            if (parentTf != null) parentTf.children[parentTf.children.IndexOf(this)] = t;
            go.components[go.components.IndexOf(this)] = t;
            go.tf = t;
            destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition, sizeDelta = new Vector2(100f, 100f), pivot = new Vector2(0.5f, 0.5f);

        // Size of the parent's rect (the screen for a root): the anchors stretch over it.
        Vector2 ParentSize
        {
            get
            {
                RectTransform p = parent as RectTransform;
                return p != null ? new Vector2(p.rect.width, p.rect.height) : new Vector2(Screen.width, Screen.height);
            }
        }
        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize;
                float w = sizeDelta.x + (anchorMax.x - anchorMin.x) * ps.x, h = sizeDelta.y + (anchorMax.y - anchorMin.y) * ps.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }
        static Vector2 Mul(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Mul(sizeDelta, pivot); }
            set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += Mul(d, Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Mul(sizeDelta, Vector2.one - pivot); }
            set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += Mul(d, pivot); }
        }
    }
}
