// Stand-in for the Unity engine's Transform: local position, rotation and scale under a parent, and the children.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 position
        {
            get { return _parent is null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent is null ? value : _parent.InverseTransformPoint(value); }
        }

        internal Quaternion Rotation
        {
            get { return _parent is null ? _localRotation : _parent.Rotation * _localRotation; }
            set { _localRotation = _parent is null ? value : Quaternion.Inverse(_parent.Rotation) * value; }
        }

        internal Vector3 LossyScale
        {
            // This multiplies scales axis by axis and ignores rotation; Unity derives lossyScale
            // from the world matrix, so under a rotated, non-uniformly scaled parent the two
            // differ.
            get { return _parent is null ? _localScale : Vector3.Scale(_parent.LossyScale, _localScale); }
        }

        // Re-parenting keeps the world position, rotation and scale, as Unity does.
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = Rotation;
                Vector3 worldScale = LossyScale;
                _parent?._children.Remove(this);
                _parent = value;
                value?._children.Add(this);
                position = worldPosition;
                Rotation = worldRotation;
                if (!(value is null))
                {
                    Vector3 ps = value.LossyScale;
                    _localScale = new Vector3(ps.x != 0 ? worldScale.x / ps.x : _localScale.x,
                        ps.y != 0 ? worldScale.y / ps.y : _localScale.y, ps.z != 0 ? worldScale.z / ps.z : _localScale.z);
                }
                else
                {
                    _localScale = worldScale;
                }
                Engine.RefreshTree(gameObject);
            }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        internal Transform Root
        {
            get { return _parent is null ? this : _parent.Root; }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Vector3 o = InverseTransformPoint(Vector3.zero);
                return Matrix4x4.Affine(InverseTransformPoint(Vector3.right) - o, InverseTransformPoint(Vector3.up) - o,
                    InverseTransformPoint(Vector3.forward) - o, o);
            }
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws ArgumentOutOfRangeException from the list here, while
            // Unity throws a UnityException.
            return _children[index];
        }

        // Unity 4's name for Find: a child by name, or a path of names separated by '/'.
        public Transform FindChild(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current._children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next is null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        // Turns about an axis given in local space.
        public void Rotate(Vector3 axis, float angle)
        {
            _localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
        }

        // Turns about a world-space axis through a world-space point.
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            Rotation = q * Rotation;
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = _localRotation * Vector3.Scale(_localScale, p) + _localPosition;
            return _parent is null ? inParent : _parent.TransformPoint(inParent);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = _parent is null ? p : _parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(_localRotation) * (inParent - _localPosition);
            return new Vector3(v.x / _localScale.x, v.y / _localScale.y, v.z / _localScale.z);
        }

        internal void CopyLocal(Transform original, Transform parent)
        {
            _localPosition = original._localPosition;
            _localRotation = original._localRotation;
            _localScale = original._localScale;
            _parent = parent;
            parent?._children.Add(this);
        }
    }
}
