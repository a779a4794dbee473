// Stand-in for Unity's Transform and RectTransform: parent/child composition of position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        internal Transform parentRef;
        internal static int changes;
        internal int version;
        [SerializeField] internal Vector3 localPositionValue;
        [SerializeField] internal Quaternion localRotationValue = Quaternion.identity;
        [SerializeField] internal Vector3 localScaleValue = Vector3.one;

        public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; version = ++changes; } }
        public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; version = ++changes; } }
        public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; version = ++changes; } }

        public Transform parent { get { return parentRef; } set { SetParent(value, true); } }
        public Transform root => parentRef == null ? this : parentRef.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        public Vector3 position
        {
            get { return parentRef == null ? localPositionValue : parentRef.TransformPoint(localPositionValue); }
            set { localPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentRef == null ? localRotationValue : parentRef.rotation * localRotationValue; }
            set { localRotation = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
        }

        public Vector3 lossyScale => parentRef == null ? localScaleValue : Vector3.Scale(parentRef.lossyScale, localScaleValue);

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotationValue.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, p);
            return parentRef == null ? local : parentRef.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            var p = parentRef == null ? world : parentRef.InverseTransformPoint(world);
            var q = Quaternion.Inverse(localRotationValue) * (p - localPositionValue);
            return new Vector3(Div(q.x, localScaleValue.x), Div(q.y, localScaleValue.y), Div(q.z, localScaleValue.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        // The latest change to this transform or any of its parents.
        internal int Stamp => parentRef == null ? version : Math.Max(version, parentRef.Stamp);

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var pos = position;
            var rot = rotation;
            var scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            parentRef?.children.Remove(this);
            parentRef = newParent;
            newParent?.children.Add(this);
            version = ++changes;
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.ParentChanged(gameObject, wasActive);
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.children.Find(c => c.gameObject.name == part);
                if (current == null) return null;
            }
            return current;
        }

    }

    // UI objects: position is in screen pixels, sizeDelta is the size, pivot in the centre.
    public class RectTransform : Transform
    {
        [SerializeField] internal Vector2 size = new Vector2(100, 100);

        /// <summary>
        /// Anchors are not modelled, unlike Unity, where sizeDelta is the size relative to the
        /// anchors and equals the size only when the anchors meet.
        /// </summary>
        public Vector2 sizeDelta { get { return size; } set { size = value; } }
        public Rect rect => new Rect(-size.x / 2, -size.y / 2, size.x, size.y);

        public Rect ScreenRect
        {
            get
            {
                var s = lossyScale;
                var p = position;
                float w = size.x * s.x, h = size.y * s.y;
                return new Rect(p.x - w / 2, p.y - h / 2, w, h);
            }
        }
    }
}
