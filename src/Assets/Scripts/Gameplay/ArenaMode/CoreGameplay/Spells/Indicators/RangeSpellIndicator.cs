/*
 * Shifts a circular range visual by the offset and scales it uniformly to twice the range, so
 * Range 3 gives scale 6 on every axis.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class RangeSpellIndicator : SpellIndicator
    {
        [SerializeField] private Transform rangeTransform;

        public override void SetData(ISpellIndicatorData data, IArenaSpell spell)
        {
            base.SetData(data, spell);
            var rangeData = data as RangeIndicatorData;
            rangeTransform.localPosition += data.PositionOffset;
            rangeTransform.localScale = Vector3.one * (rangeData.Range * 2);
        }
    }
}
