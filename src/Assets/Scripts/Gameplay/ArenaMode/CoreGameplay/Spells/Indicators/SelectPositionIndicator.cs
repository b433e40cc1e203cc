/*
 * Shows a range circle plus a movable position marker: SetDirection places the marker at direction
 * times range, and Hide recentres it.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class SelectPositionIndicator : SpellIndicator
    {
        [SerializeField] private Transform rangeTransform;

        [SerializeField] private Transform positionTransform;

        private float range;

        public override void SetData(ISpellIndicatorData data, IArenaSpell spell)
        {
            base.SetData(data, spell);
            var selectPositionData = data as PositionIndicatorData;
            range = selectPositionData.Range;
            rangeTransform.localScale = Vector3.one * (selectPositionData.Range * 2);
            positionTransform.localScale = Vector3.one * selectPositionData.PositionSize;
        }

        public override void Hide()
        {
            base.Hide();
            SetDirection(Vector3.zero);
        }

        public override void SetDirection(Vector3 direction)
        {
            base.SetDirection(direction);
            // This equals direction * range, with the input's y used as local z: input (0.3, 0.4)
            // with range 10 puts the marker at local (3, 0.01, 4), and a zero input centres it.
            var position = direction.normalized * (direction.magnitude * range);
            positionTransform.localPosition = new Vector3(position.x, 0.01f, position.y);
        }
    }
}
