// Stand-in for the Unity engine: an orthographic camera looking along +z, centred on its position.
namespace UnityEngine
{
    /// <summary>
    /// Always orthographic and filling the whole screen, with aspect and pixel size taken from
    /// Screen rather than from a camera viewport rect.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        private float m_OrthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (Component component in Engine.s_Components)
                {
                    if (component is Camera camera && camera.isActiveAndEnabled && camera.m_GameObject.m_Tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public float orthographicSize
        {
            get => m_OrthographicSize;
            set => m_OrthographicSize = value;
        }

        public float aspect => (float)Screen.width / Screen.height;

        public int pixelWidth => Screen.width;

        public int pixelHeight => Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            float height = m_OrthographicSize * 2f;
            float width = height * aspect;
            return new Vector3((position.x - centre.x) / width + 0.5f, (position.y - centre.y) / height + 0.5f, position.z - centre.z);
        }

        /// <summary>
        /// Internal here, though public in Unity.
        /// </summary>
        internal Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            float height = m_OrthographicSize * 2f;
            float width = height * aspect;
            return new Vector3(centre.x + (position.x - 0.5f) * width, centre.y + (position.y - 0.5f) * height, centre.z + position.z);
        }
    }
}
