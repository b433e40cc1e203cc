/*
 * Sizes and aims a direction indicator: the child's local y scale becomes the range, and the
 * holder rotates toward the aim direction.
 */
using Helper.Math;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class DirectionSpellIndicator : SpellIndicator
    {
        [SerializeField] private Transform directionHolder;

        [SerializeField] private Transform directionTransform;

        public override void SetData(ISpellIndicatorData data, IArenaSpell spell)
        {
            base.SetData(data, spell);
            // Data must be a RangeIndicatorData; otherwise the as-cast gives null and reading
            // Range throws.
            var rangeData = data as RangeIndicatorData;
            var scale = directionTransform.localScale;
            scale.y = rangeData.Range;
            directionTransform.localScale = scale;
            directionTransform.localPosition += data.PositionOffset;
        }

        public override void SetDirection(Vector3 direction)
        {
            directionHolder.rotation = direction.ConvertDirectionToQuaternion();
        }
    }
}
