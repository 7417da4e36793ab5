// Stand-ins for UnityEngine.Transform and RectTransform: the parent/child tree with local and world
// position, rotation and scale. A RectTransform keeps its anchors and size; its anchored position is
// its local x and y, and its rect is its size around the pivot (no layout pass runs).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component, IEnumerable
    {
        private Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        private Vector3 m_LocalPosition = Vector3.zero;
        private Quaternion m_LocalRotation = Quaternion.identity;
        private Vector3 m_LocalScale = Vector3.one;

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return m_Parent == null ? this : m_Parent.root; }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(m_Children).GetEnumerator();
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent)
            {
                return;
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = p;
            if (p != null)
            {
                p.m_Children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                Vector3 parentScale = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
            }
            PlayerLoop.RefreshActivation(gameObject);
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public void DetachChildren()
        {
            foreach (var child in m_Children.ToArray())
            {
                child.SetParent(null);
            }
        }

        /// <summary>
        /// A root transform always reports 0 and SetSiblingIndex on it does nothing; in Unity a
        /// root has a place among the scene's root objects, and that place can be read and changed.
        /// </summary>
        public int GetSiblingIndex()
        {
            return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null)
            {
                return;
            }
            var siblings = m_Parent.m_Children;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (var part in n.Split('/'))
            {
                Transform found = null;
                foreach (var child in current.m_Children)
                {
                    if (child.name == part)
                    {
                        found = child;
                        break;
                    }
                }
                if (found == null)
                {
                    return null;
                }
                current = found;
            }
            return current;
        }

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.m_Parent)
            {
                if (t == p)
                {
                    return true;
                }
            }
            return false;
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            Vector3 unrotated = Quaternion.Inverse(m_LocalRotation) * (inParent - m_LocalPosition);
            return new Vector3(Div(unrotated.x, m_LocalScale.x), Div(unrotated.y, m_LocalScale.y), Div(unrotated.z, m_LocalScale.z));
        }

        /// <summary>
        /// Adds the vector to the world position unchanged, whatever the rotation; Unity's
        /// Translate without a Space argument moves along the object's own axes (Space.Self).
        /// </summary>
        public void Translate(Vector3 translation)
        {
            position += translation;
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
            {
                m_LocalRotation = m_LocalRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        }

        /// <summary>
        /// Turns axis times angle into Euler angles, so this matches Unity's turn of angle degrees
        /// about the axis only for a single principal axis such as Vector3.up; for a diagonal axis
        /// the result differs.
        /// </summary>
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            Rotate(axis * angle, relativeTo);
        }

        /// <summary>
        /// Empty body: the rotation is left as it was, whereas Unity turns the transform so that
        /// its forward axis points at the given position.
        /// </summary>
        public void LookAt(Vector3 worldPosition)
        {
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        /// <summary>
        /// Anchors are stored but never used: anchoredPosition is the plain local x and y, and
        /// rect, offsetMin, offsetMax and SetSizeWithCurrentAnchors treat sizeDelta as the full
        /// size. In Unity both also depend on the anchor span and the parent's rect, so the results
        /// match only when anchorMin equals anchorMax and the parent's rect is centred on its
        /// pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 offsetMax = this.offsetMax;
                sizeDelta = offsetMax - value;
                anchoredPosition = value + Vector2.Scale(sizeDelta, pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 offsetMin = this.offsetMin;
                sizeDelta = value - offsetMin;
                anchoredPosition = offsetMin + Vector2.Scale(sizeDelta, pivot);
            }
        }

        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 s = sizeDelta;
            s[(int)axis] = size;
            sizeDelta = s;
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }
    }
}
