// Stand-in for UnityEngine (Unity engine): Camera (pinhole projection) and Canvas.
using System;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Camera : Behaviour
    {
        [SerializeField] internal bool m_Orthographic;
        [SerializeField] internal float m_OrthographicSize = 5f;
        [SerializeField] internal float m_FieldOfView = 60f;

        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public RenderTexture targetTexture { get; set; }
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        float Focal => m_Orthographic ? pixelHeight * 0.5f / m_OrthographicSize : pixelHeight * 0.5f / (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float f = Focal, k = m_Orthographic || l.z == 0f ? f : f / l.z;
            return new Vector3(pixelWidth * 0.5f + l.x * k, pixelHeight * 0.5f + l.y * k, l.z);
        }

        /// <summary>
        /// Rays start at the camera position, not on the near clip plane as in Unity, because this
        /// stub has no clipping planes.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float f = Focal;
            var l = new Vector3(position.x - pixelWidth * 0.5f, position.y - pixelHeight * 0.5f, f);
            if (m_Orthographic) return new Ray(transform.position + transform.rotation * new Vector3(l.x / f, l.y / f, 0f), transform.rotation * Vector3.forward);
            return new Ray(transform.position, transform.rotation * l);
        }
    }

    public class Canvas : Behaviour
    {
        [SerializeField] internal RenderMode m_RenderMode;
        [SerializeField] internal Camera m_Camera;
        [SerializeField] internal float m_ScaleFactor = 1f;

        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        public Camera worldCamera { get => m_Camera; set => m_Camera = value; }
        public float scaleFactor { get => m_ScaleFactor; set => m_ScaleFactor = value; }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size defaults to 1920x1080 and can be set here; in Unity these values are
        /// read-only and report the real display.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }
}
