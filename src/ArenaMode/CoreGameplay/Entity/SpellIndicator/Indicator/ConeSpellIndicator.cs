/*
 * Cone-shaped spell indicator. SetData sizes the range object and sets the shader's cone angle,
 * and SetDirection rotates directionHolder toward the aim.
 */
using Helper.Math;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class ConeSpellIndicator : SpellIndicator
    {
        [SerializeField] Transform directionHolder;
        [SerializeField] Transform range;
        [SerializeField] Renderer coneRenderer;
        public override void SetData(ISpellIndicatorData data, IArenaSpell spell)
        {
            base.SetData(data, spell);
            var indicatorData = data as ConeRangeIndicatorData;
            // Scale is twice the range, so range 3 gives scale 6. The offset is added to the
            // current local position.
            range.localScale = Vector3.one * indicatorData.Range * 2;
            coneRenderer.material.SetFloat("_Angle", indicatorData.ConeAngle);
            range.localPosition += data.PositionOffset;
        }

        public override void SetDirection(Vector3 direction)
        {
            directionHolder.rotation = MathHelper.ConvertDirectionToQuaternion(direction);
        }
    }
}
