/*
 * Builds a fan of ray objects for a spell indicator. SetData spreads NumberOfRay copies of the
 * prefab evenly across the Recoil angle under raysHolder, stretching each to the range and
 * shifting it by the data's position offset. SetDirection separately turns directionHolder toward
 * the aim.
 */
using Helper.Math;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class BuckSkill3Indicator : SpellIndicator
    {
        [SerializeField] Transform directionHolder;
        [SerializeField] Transform raysHolder;
        [SerializeField] GameObject directionPrefab;
        public override void SetData(ISpellIndicatorData data, IArenaSpell spell)
        {
            base.SetData(data, spell);
            // The data must be a BuckSkill3IndicatorData, because any other type gives null here
            // and the loop cannot read it.
            var indicatorData = data as BuckSkill3IndicatorData;
            float recoil;
            for (int i = 0; i < indicatorData.NumberOfRay; i++)
            {
                recoil = CalculateRecoil(i, indicatorData.NumberOfRay, indicatorData.Recoil);
                CreateDirection(indicatorData.Range, recoil);
            }
        }


        void CreateDirection(float range, float recoil)
        {
            Quaternion recoilDirection = Quaternion.Euler(-90, recoil, 0);
            var directionObject = Instantiate(directionPrefab, raysHolder);
            Vector3 faceDirection = Quaternion.AngleAxis(recoil, Vector3.up) * Vector3.forward;
            Vector3 positionOffset = GetRayPositionOffset(faceDirection, Data.PositionOffset);

            directionObject.transform.SetLocalPositionAndRotation(directionObject.transform.localPosition + positionOffset, recoilDirection);
            var scale = directionObject.transform.localScale;
            scale.y = range;
            directionObject.transform.localScale = scale;
            directionObject.SetActive(true);
        }

        protected Vector3 GetRayPositionOffset(Vector3 direction, Vector3 offSet)
        {
            // Offset x runs along the side vector of the ray: for direction (0,0,1), the cross
            // product with up is (-1,0,0). Offset y runs straight up, and z runs along the ray.
            var normalVector = Vector3.Cross(direction, Vector3.up);
            return offSet.x * normalVector + offSet.y * Vector3.up + offSet.z * direction.normalized;

        }

        protected float CalculateRecoil(int index, int numberOfKnives, float recoil)
        {
            // Spaces the angles evenly from -recoil/2 to +recoil/2, so 3 rays with recoil 60 give
            // -30, 0 and 30. A single ray gets 0.
            return numberOfKnives == 1 ? 0 : index * recoil / (numberOfKnives - 1) - recoil / 2;
        }

        public override void SetDirection (Vector3 direction)
        {
            directionHolder.rotation = MathHelper.ConvertDirectionToQuaternion(direction);
        }
    }
}
