// Stand-in for the Unity engine: position, rotation about z and scale of a GameObject, and its place in the hierarchy.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Vector3 m_LocalEuler;
        internal Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);
        internal bool m_HasChanged = true;

        internal Transform()
        {
        }

        internal Transform Root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null)
                {
                    t = t.m_Parent;
                }
                return t;
            }
        }

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value, true);
        }

        public int childCount => m_Children.Count;

        public Vector3 localPosition
        {
            get => Alive(this).m_LocalPosition;
            set
            {
                m_LocalPosition = value;
                MarkChanged();
            }
        }

        public Vector3 position
        {
            get => Alive(this).m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set
            {
                m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
                MarkChanged();
            }
        }

        public Vector3 eulerAngles
        {
            get => Normalized(Alive(this).WorldEuler);
            set
            {
                m_LocalEuler = m_Parent == null ? value : value - m_Parent.WorldEuler;
                MarkChanged();
            }
        }

        public Quaternion rotation
        {
            get
            {
                Vector3 euler = eulerAngles;
                return Quaternion.Euler(euler.x, euler.y, euler.z);
            }
            // Internal setter here, while Unity's Transform.rotation can be set publicly.
            internal set => eulerAngles = value.eulerAngles;
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set
            {
                m_LocalScale = value;
                MarkChanged();
            }
        }

        /// <summary>
        /// Multiplies local scales component by component up the parent chain and ignores rotation;
        /// internal here, while Unity's lossyScale is public.
        /// </summary>
        internal Vector3 lossyScale
        {
            get
            {
                Vector3 scale = m_LocalScale;
                for (Transform t = m_Parent; t != null; t = t.m_Parent)
                {
                    scale = new Vector3(scale.x * t.m_LocalScale.x, scale.y * t.m_LocalScale.y, scale.z * t.m_LocalScale.z);
                }
                return scale;
            }
        }

        public Vector3 up => Rotate(new Vector3(0f, 1f, 0f), WorldEuler.z);

        public bool hasChanged
        {
            get => m_HasChanged;
            set => m_HasChanged = value;
        }

        /// <summary>
        /// Adds each ancestor's local Euler angles component by component, while Unity composes
        /// quaternions; the two agree only when every rotation is about z alone.
        /// </summary>
        internal Vector3 WorldEuler
        {
            get
            {
                Vector3 euler = m_LocalEuler;
                for (Transform t = m_Parent; t != null; t = t.m_Parent)
                {
                    euler = euler + t.m_LocalEuler;
                }
                return euler;
            }
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_Parent))
            {
                return;
            }
            for (Transform t = parent; t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make '" + name + "' a child of itself or of its own children.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Vector3 worldEuler = WorldEuler;
            Vector3 worldScale = lossyScale;
            bool wasActive = m_GameObject.activeInHierarchy;
            SceneData scene = m_GameObject.SceneData;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            else
            {
                scene?.m_Roots.Remove(m_GameObject);
            }
            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
            }
            else
            {
                m_GameObject.m_Scene = scene;
                scene?.m_Roots.Add(m_GameObject);
            }
            if (worldPositionStays)
            {
                if (parent == null)
                {
                    m_LocalPosition = worldPosition;
                    m_LocalEuler = worldEuler;
                    m_LocalScale = worldScale;
                }
                else
                {
                    Vector3 parentScale = parent.lossyScale;
                    m_LocalPosition = parent.InverseTransformPoint(worldPosition);
                    m_LocalEuler = worldEuler - parent.WorldEuler;
                    m_LocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y),
                        Divide(worldScale.z, parentScale.z));
                }
            }
            MarkChanged();
            Engine.ActivationChanged(m_GameObject, wasActive);
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public void SetAsFirstSibling()
        {
            MoveSibling(true);
        }

        public void SetAsLastSibling()
        {
            MoveSibling(false);
        }

        /// <summary>
        /// Turns the translation by the world z angle only, so x and y rotations don't change its
        /// direction as they would in Unity.
        /// </summary>
        public void Translate(Vector3 translation)
        {
            position = position + Rotate(translation, WorldEuler.z);
        }

        /// <summary>
        /// Only the sign of axis.z counts: an axis with z of 0 leaves the transform unchanged and
        /// its x and y are ignored, while Unity rotates about any axis.
        /// </summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            if (axis.z == 0f)
            {
                return;
            }
            float degrees = axis.z > 0f ? angle : -angle;
            position = point + Rotate(position - point, degrees);
            m_LocalEuler = new Vector3(m_LocalEuler.x, m_LocalEuler.y, m_LocalEuler.z + degrees);
            MarkChanged();
        }

        /// <summary>
        /// Scales, rotates about z only and offsets through each ancestor in turn; x and y
        /// rotations, which Unity applies, are ignored here.
        /// </summary>
        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 scaled = new Vector3(position.x * m_LocalScale.x, position.y * m_LocalScale.y, position.z * m_LocalScale.z);
            Vector3 local = m_LocalPosition + Rotate(scaled, m_LocalEuler.z);
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }

        /// <summary>
        /// Internal here, while Unity's InverseTransformPoint is public; it also undoes only the z
        /// rotation.
        /// </summary>
        internal Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 local = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            Vector3 unrotated = Rotate(local - m_LocalPosition, -m_LocalEuler.z);
            return new Vector3(Divide(unrotated.x, m_LocalScale.x), Divide(unrotated.y, m_LocalScale.y),
                Divide(unrotated.z, m_LocalScale.z));
        }

        private void MoveSibling(bool first)
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
                m_Parent.m_Children.Insert(first ? 0 : m_Parent.m_Children.Count, this);
                return;
            }
            List<GameObject> roots = m_GameObject.SceneData?.m_Roots;
            if (roots != null)
            {
                roots.Remove(m_GameObject);
                roots.Insert(first ? 0 : roots.Count, m_GameObject);
            }
        }

        internal void MarkChanged()
        {
            Alive(this);
            m_HasChanged = true;
            foreach (Transform child in m_Children)
            {
                child.MarkChanged();
            }
        }

        internal static Vector3 Rotate(Vector3 v, float degrees)
        {
            if (degrees == 0f)
            {
                return v;
            }
            double cos;
            double sin;
            if (degrees % 90f == 0f)
            {
                int quarter = (((int)(degrees / 90f)) % 4 + 4) % 4;
                cos = quarter == 0 ? 1 : quarter == 2 ? -1 : 0;
                sin = quarter == 1 ? 1 : quarter == 3 ? -1 : 0;
            }
            else
            {
                double radians = degrees * Math.PI / 180.0;
                cos = Math.Cos(radians);
                sin = Math.Sin(radians);
            }
            return new Vector3((float)(v.x * cos - v.y * sin), (float)(v.x * sin + v.y * cos), v.z);
        }

        private static float Divide(float value, float by)
        {
            return by == 0f ? 0f : value / by;
        }

        private static Vector3 Normalized(Vector3 euler)
        {
            return new Vector3(NormalizedAngle(euler.x), NormalizedAngle(euler.y), NormalizedAngle(euler.z));
        }

        private static float NormalizedAngle(float angle)
        {
            float result = angle % 360f;
            if (result < 0f)
            {
                result += 360f;
            }
            return result >= 360f || result == 0f ? 0f : result;
        }
    }
}
