using UnityEngine;

namespace Helper.Math
{
    public static class MathHelper
    {
        public static Quaternion ConvertDirectionToQuaternion(this Vector3 direction)
        {
            if (direction.sqrMagnitude == 0)
            {
                return Quaternion.identity;
            }

            return Quaternion.LookRotation(direction, Vector3.up);
        }

        public static Quaternion ConvertDirectionToQuaternionOXZ(this Vector3 direction)
        {
            direction.y = 0;
            return ConvertDirectionToQuaternion(direction);
        }
    }
}
