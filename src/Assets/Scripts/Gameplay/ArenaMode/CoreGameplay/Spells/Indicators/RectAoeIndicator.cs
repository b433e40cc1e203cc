/*
 * Sizes a rectangular area indicator from RectSize and rotates its holder toward the aim
 * direction, as the direction indicator does.
 */
using Helper.Math;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class RectAoeIndicator : SpellIndicator
    {
        [SerializeField] private Transform directionHolder;

        [SerializeField] private Transform rect;

        public override void SetData(ISpellIndicatorData data, IArenaSpell spell)
        {
            base.SetData(data, spell);
            var rectData = data as RectAoeIndicatorData;
            // The two-argument Vector3 sets z scale to 0; RectSize x and z become the rect's local
            // x and y.
            rect.localScale = new Vector3(rectData.RectSize.x, rectData.RectSize.z);
            rect.localPosition += rectData.PositionOffset;
        }

        public override void SetDirection(Vector3 direction)
        {
            directionHolder.rotation = direction.ConvertDirectionToQuaternion();
        }
    }
}
