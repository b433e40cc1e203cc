// Stand-in for UnityEngine (Unity engine): colliders (sphere, box, capsule) with world shapes, Rigidbody, Collision, RaycastHit.
using System;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Collider : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        [SerializeField] internal bool m_IsTrigger;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Rigidbody attachedRigidbody => m_GameObject?.GetComponentInParent<Rigidbody>(true);
        public Bounds bounds => GetShape().Bounds();

        internal bool IsLive => !m_Destroyed && m_Enabled && m_GameObject != null && !m_GameObject.m_IsAsset && m_GameObject.activeInHierarchy;
        internal virtual Shape GetShape() => Shape.Sphere(transform.position, 0f);

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!GetShape().Raycast(ray, out float d, out Vector3 n) || d > maxDistance) return false;
            hitInfo = new RaycastHit { m_Collider = this, m_Distance = d, m_Point = ray.GetPoint(d), m_Normal = n };
            return true;
        }

        internal static float MaxAbs(float a, float b) => Math.Max(Math.Abs(a), Math.Abs(b));
    }

    public class SphereCollider : Collider
    {
        [SerializeField] internal Vector3 m_Center;
        [SerializeField] internal float m_Radius = 0.5f;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }

        internal override Shape GetShape()
        {
            var s = transform.lossyScale;
            return Shape.Sphere(transform.TransformPoint(m_Center), m_Radius * MaxAbs(s.x, MaxAbs(s.y, s.z)));
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] internal Vector3 m_Center;
        [SerializeField] internal Vector3 m_Size = Vector3.one;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }

        internal override Shape GetShape()
        {
            var s = transform.lossyScale;
            var half = new Vector3(Math.Abs(m_Size.x * s.x), Math.Abs(m_Size.y * s.y), Math.Abs(m_Size.z * s.z)) * 0.5f;
            return Shape.Box(transform.TransformPoint(m_Center), half, transform.rotation);
        }
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] internal Vector3 m_Center;
        [SerializeField] internal float m_Radius = 0.5f;
        [SerializeField] internal float m_Height = 2f;
        [SerializeField] internal int m_Direction = 1;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }
        public float height { get => m_Height; set => m_Height = value; }
        public int direction { get => m_Direction; set => m_Direction = value; }

        internal override Shape GetShape()
        {
            var s = transform.lossyScale;
            float r = m_Radius * MaxAbs(s[(m_Direction + 1) % 3], s[(m_Direction + 2) % 3]);
            float half = Math.Max(0f, m_Height * Math.Abs(s[m_Direction]) * 0.5f - r);
            var axis = Vector3.zero;
            axis[m_Direction] = 1f;
            var c = transform.TransformPoint(m_Center);
            var dir = transform.rotation * axis;
            return Shape.Capsule(c - dir * half, c + dir * half, r);
        }
    }

    /// <summary>
    /// Only the two flags are kept; Unity's Rigidbody also carries mass, velocity and forces, none
    /// of which exist in this stub.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
    }

    /// <summary>
    /// Only the other collider is reported; Unity's Collision also gives contacts, impulse and
    /// relative velocity.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
    }

    /// <summary>
    /// Only collider, point, normal and distance are filled; Unity's RaycastHit also exposes
    /// transform and rigidbody.
    /// </summary>
    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point, m_Normal;
        internal float m_Distance;

        public Collider collider => m_Collider;
        public Vector3 point => m_Point;
        public Vector3 normal => m_Normal;
        public float distance => m_Distance;
    }
}
