// Stand-in for the Unity engine: a renderer that keeps its sorting and material; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private string m_SortingLayerName = "Default";
        [SerializeField]
        private int m_SortingOrder;
        [SerializeField]
        private Material m_Material;
        [NonSerialized]
        private Material m_InstancedMaterial;

        public string sortingLayerName
        {
            get => m_SortingLayerName;
            set => m_SortingLayerName = value;
        }

        public int sortingOrder
        {
            get => m_SortingOrder;
            set => m_SortingOrder = value;
        }

        public Material sharedMaterial => m_Material;

        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    return null;
                }
                if (!ReferenceEquals(m_Material, m_InstancedMaterial))
                {
                    m_InstancedMaterial = new Material(m_Material);
                    m_InstancedMaterial.name = m_Material.name + " (Instance)";
                    m_Material = m_InstancedMaterial;
                }
                return m_InstancedMaterial;
            }
            set => m_Material = value;
        }

        public Bounds bounds
        {
            get
            {
                Bounds local = localBounds;
                Vector3 low = local.min;
                Vector3 high = local.max;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                for (int corner = 0; corner < 8; corner++)
                {
                    Vector3 point = transform.TransformPoint(new Vector3(
                        (corner & 1) == 0 ? low.x : high.x,
                        (corner & 2) == 0 ? low.y : high.y,
                        (corner & 4) == 0 ? low.z : high.z));
                    min = new Vector3(Math.Min(min.x, point.x), Math.Min(min.y, point.y), Math.Min(min.z, point.z));
                    max = new Vector3(Math.Max(max.x, point.x), Math.Max(max.y, point.y), Math.Max(max.z, point.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal virtual Bounds localBounds => new Bounds(Vector3.zero, Vector3.zero);
    }
}
