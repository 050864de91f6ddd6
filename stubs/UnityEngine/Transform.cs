// Stand-in for the Unity engine's Transform and RectTransform (the transform tree).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public partial class Transform : Component, IEnumerable
    {
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp = Vector3.zero, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;
        /// <summary>
        /// Set only by this transform's own local setters, and by the world setters that go through
        /// them. Moving a parent therefore leaves its children's flag as it was, whereas in Unity a
        /// parent's change marks its children too.
        /// </summary>
        public bool hasChanged { get; set; }

        internal void CopyTo(Transform t)
        {
            t.parentTr = parentTr; t.children.AddRange(children); t.lp = lp; t.lr = lr; t.ls = ls;
            foreach (Transform c in children) c.parentTr = t;
            if (parentTr != null) parentTr.children[parentTr.children.IndexOf(this)] = t;
        }
        public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTr) return;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            bool wasActive = go.activeInHierarchy;
            if (parentTr != null) parentTr.children.Remove(this); else Engine.roots.Remove(go);
            parentTr = p;
            if (p != null) p.children.Add(this); else if (!go.isAsset) Engine.roots.Add(go);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (!go.isAsset && !Engine.suspend)
            {
                bool now = go.activeInHierarchy;
                if (wasActive && !now) Engine.Deactivated(go); else if (!wasActive && now) Engine.Activated(go);
            }
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }
        public Transform root { get { Transform t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
        public Transform Find(string n)
        {
            string[] parts = n.Split('/'); Transform t = this;
            foreach (string p in parts) { t = t.children.FirstOrDefault(c => c.go.name == p); if (t == null) return null; }
            return t;
        }
        [Obsolete] public Transform FindChild(string n) { return Find(n); }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentTr) if (t == p) return true; return false; }
        public int GetSiblingIndex() { return parentTr == null ? Engine.roots.IndexOf(go) : parentTr.children.IndexOf(this); }
        public void SetSiblingIndex(int i)
        {
            // A root's order among the scene roots is left unchanged here, though GetSiblingIndex
            // reads it from Engine.roots. Unity reorders root objects as well.
            List<Transform> l = parentTr == null ? null : parentTr.children; if (l == null) return;
            l.Remove(this); l.Insert(Math.Max(0, Math.Min(i, l.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void DetachChildren() { foreach (Transform c in children.ToArray()) c.SetParent(null); }

        public Vector3 localPosition { get { return lp; } set { lp = value; hasChanged = true; } }
        public Quaternion localRotation { get { return lr; } set { lr = Quaternion.Normalize(value); hasChanged = true; } }
        public Vector3 localScale { get { return ls; } set { ls = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return parentTr == null ? lp : parentTr.TransformPoint(lp); }
            set { localPosition = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentTr == null ? lr : parentTr.rotation * lr; }
            set { localRotation = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentTr == null ? ls : Vector3.Scale(parentTr.lossyScale, ls); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
        public Matrix4x4 localToWorldMatrix { get { Matrix4x4 m = Matrix4x4.TRS(lp, lr, ls); return parentTr == null ? m : parentTr.localToWorldMatrix * m; } }
        public Matrix4x4 worldToLocalMatrix { get { return Invert(localToWorldMatrix); } }
        static Matrix4x4 Invert(Matrix4x4 m)
        {
            // affine inverse
            Vector3 c0 = m.GetColumn(0), c1 = m.GetColumn(1), c2 = m.GetColumn(2), t = m.GetColumn(3);
            float det = Vector3.Dot(c0, Vector3.Cross(c1, c2)); if (Math.Abs(det) < 1e-12f) return Matrix4x4.identity;
            Vector3 r0 = Vector3.Cross(c1, c2) / det, r1 = Vector3.Cross(c2, c0) / det, r2 = Vector3.Cross(c0, c1) / det;
            Matrix4x4 r = Matrix4x4.identity;
            r.SetRow(0, new Vector4(r0.x, r0.y, r0.z, -Vector3.Dot(r0, t))); r.SetRow(1, new Vector4(r1.x, r1.y, r1.z, -Vector3.Dot(r1, t))); r.SetRow(2, new Vector4(r2.x, r2.y, r2.z, -Vector3.Dot(r2, t)));
            return r;
        }
        public Vector3 TransformPoint(Vector3 p) { Vector3 w = lr * Vector3.Scale(ls, p) + lp; return parentTr == null ? w : parentTr.TransformPoint(w); }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 l = parentTr == null ? p : parentTr.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(lr) * (l - lp); return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        public Vector3 TransformVector(Vector3 v) { return rotation * Vector3.Scale(lossyScale, v); }
        public Vector3 InverseTransformVector(Vector3 v) { Vector3 s = lossyScale; Vector3 r = Quaternion.Inverse(rotation) * v; return new Vector3(Div(r.x, s.x), Div(r.y, s.y), Div(r.z, s.z)); }
        public void Translate(Vector3 t) { Translate(t, Space.Self); }
        public void Translate(Vector3 t, Space s) { position += s == Space.World ? t : TransformDirection(t); }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Translate(float x, float y, float z, Space s) { Translate(new Vector3(x, y, z), s); }
        public void Translate(Vector3 t, Transform relativeTo) { position += relativeTo == null ? t : relativeTo.TransformDirection(t); }
        public void Rotate(Vector3 e) { Rotate(e, Space.Self); }
        public void Rotate(Vector3 e, Space s) { Quaternion q = Quaternion.Euler(e); if (s == Space.Self) localRotation = lr * q; else rotation = q * rotation; }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(float x, float y, float z, Space s) { Rotate(new Vector3(x, y, z), s); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space s) { if (s == Space.Self) localRotation = lr * Quaternion.AngleAxis(angle, axis); else rotation = Quaternion.AngleAxis(angle, axis) * rotation; }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis); position = point + q * (position - point); rotation = q * rotation;
        }
        public void LookAt(Transform t) { LookAt(t.position, Vector3.up); }
        public void LookAt(Transform t, Vector3 up) { LookAt(t.position, up); }
        public void LookAt(Vector3 p) { LookAt(p, Vector3.up); }
        public void LookAt(Vector3 p, Vector3 up) { Vector3 d = p - position; if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, up); }
    }

    public partial class RectTransform : Transform
    {
        public delegate void ReapplyDrivenProperties(RectTransform driven);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
        Vector2 ParentSize() { RectTransform p = parent as RectTransform; return p == null ? new Vector2(Screen.width, Screen.height) : p.rect.size; }
        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize(); Vector2 s = sizeDelta + Vector2.Scale(anchorMax - anchorMin, ps);
                return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y);
            }
        }
    }

    public static partial class RectTransformUtility
    {
        // Screen-space overlay canvases: the UI's world space is screen pixels.
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3 l = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z)); return rect.rect.Contains(l);
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z)); return true;
        }
    }
}
