// Stand-in for Unity's UnityEngine.Camera (engine not available here): an orthographic camera that maps the fixed screen to the world and back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> s_All = new List<Camera>();

        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        public Camera()
        {
            s_All.Add(this);
        }

        public static Camera main
        {
            get
            {
                s_All.RemoveAll(camera => camera == null);
                Camera first = null;
                foreach (Camera camera in s_All)
                {
                    if (!camera.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                    // If no active camera is tagged "MainCamera", the first active one is
                    // returned, whereas Unity returns null.
                    if (first == null)
                    {
                        first = camera;
                    }
                }
                return first;
            }
        }

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Camera rotation is ignored, and the camera is always treated as orthographic; Unity
            // applies the full view and projection.
            Vector3 camera = transform.position;
            float unitsPerPixel = 2f * m_OrthographicSize / Screen.height;
            return new Vector3(
                camera.x + (position.x - Screen.width / 2f) * unitsPerPixel,
                camera.y + (position.y - Screen.height / 2f) * unitsPerPixel,
                camera.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 camera = transform.position;
            float pixelsPerUnit = Screen.height / (2f * m_OrthographicSize);
            return new Vector3(
                (position.x - camera.x) * pixelsPerUnit + Screen.width / 2f,
                (position.y - camera.y) * pixelsPerUnit + Screen.height / 2f,
                position.z - camera.z);
        }
    }
}
