/*
 * Lerps from start to end and adds an arc of 4·h·t·(1−t), which is zero at both ends and equals h
 * at t = 0.5; t is clamped to 0..1.
 */
using UnityEngine;

namespace Helper.Math
{
    public static class MathParabola
    {
        public static Vector3 Parabola(Vector3 start, Vector3 end, float height, float t)
        {
            t = Mathf.Clamp01(t);
            var position = Vector3.Lerp(start, end, t);
            position.y += 4f * height * t * (1f - t);
            return position;
        }
    }
}
