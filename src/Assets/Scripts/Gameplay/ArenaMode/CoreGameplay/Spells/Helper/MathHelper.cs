/*
 * Extensions that turn a direction into a rotation about world up.
 */
using UnityEngine;

namespace Helper.Math
{
    public static class MathHelper
    {
        public static Quaternion ConvertDirectionToQuaternion(this Vector3 direction)
        {
            // Reads x and y as ground x and z, so (1, 2, 5) faces (1, 0, 2); a zero vector gives
            // identity.
            direction = new Vector3(direction.x, 0, direction.y);
            if (direction.sqrMagnitude == 0)
            {
                return Quaternion.identity;
            }

            return Quaternion.LookRotation(direction, Vector3.up);
        }

        public static Quaternion ConvertDirectionToQuaternionOXZ(this Vector3 direction)
        {
            // For vectors already in the XZ plane: z is packed into y before converting.
            return ConvertDirectionToQuaternion(new Vector3(direction.x, direction.z));
        }
    }
}
