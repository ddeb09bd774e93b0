// Stand-in for the Unity engine (UnityEngine.Transform): local position, z rotation and scale,
// composed through the parents into world values.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Position, rotation about z and scale of an object, relative to its parent.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }

        private Vector3 _localEulerAngles;

        /// <summary>
        /// Read back in 0..360, as the engine gives them (-90 reads 270).
        /// </summary>
        public Vector3 localEulerAngles
        {
            get { return _localEulerAngles; }
            set { _localEulerAngles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public int childCount
        {
            get { return Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        /// <summary>
        /// Finds a child by name, or by a path of names separated by '/'.
        /// </summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.Children.Find(c => c.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Vector3 worldScale = lossyScale;
            float worldAngle = WorldAngle;
            bool wasActive = gameObject.activeInHierarchy;
            if (_parent != null)
            {
                _parent.Children.Remove(this);
            }
            _parent = newParent;
            if (newParent != null)
            {
                newParent.Children.Add(this);
            }
            if (worldPositionStays)
            {
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                float parentAngle = newParent == null ? 0f : newParent.WorldAngle;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
                localEulerAngles = new Vector3(localEulerAngles.x, localEulerAngles.y, worldAngle - parentAngle);
                position = worldPosition;
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                gameObject.PropagateActive(gameObject.activeInHierarchy);
            }
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        private static float Wrap(float angle)
        {
            angle %= 360f;
            return angle < 0f ? angle + 360f : angle;
        }

        internal float WorldAngle
        {
            // Sums only the z angles up the parents. Unity composes full 3D rotations, so here
            // local x and y angles never turn a child or a point.
            get { return localEulerAngles.z + (_parent == null ? 0f : _parent.WorldAngle); }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (_parent == null)
                {
                    return localScale;
                }
                Vector3 p = _parent.lossyScale;
                return new Vector3(localScale.x * p.x, localScale.y * p.y, localScale.z * p.z);
            }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        /// <summary>
        /// Turns a point of this transform's space into world space.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 scale = lossyScale;
            float angle = WorldAngle * Mathf.Deg2Rad;
            float x = point.x * scale.x;
            float y = point.y * scale.y;
            float cos = Mathf.Cos(angle);
            float sin = Mathf.Sin(angle);
            Vector3 origin = position;
            // Scales the point, turns it about z only and offsets it by this position; Unity also
            // applies x and y rotation. With scale 2 and world angle 90, local (1, 0) lands at the
            // position plus (0, 2).
            return new Vector3(origin.x + x * cos - y * sin, origin.y + x * sin + y * cos, origin.z + point.z * scale.z);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 scale = lossyScale;
            float angle = -WorldAngle * Mathf.Deg2Rad;
            Vector3 origin = position;
            float dx = point.x - origin.x;
            float dy = point.y - origin.y;
            float cos = Mathf.Cos(angle);
            float sin = Mathf.Sin(angle);
            return new Vector3(Divide(dx * cos - dy * sin, scale.x), Divide(dx * sin + dy * cos, scale.y), Divide(point.z - origin.z, scale.z));
        }

        internal void CopyLocal(Transform source)
        {
            localPosition = source.localPosition;
            localEulerAngles = source.localEulerAngles;
            localScale = source.localScale;
        }
    }
}
