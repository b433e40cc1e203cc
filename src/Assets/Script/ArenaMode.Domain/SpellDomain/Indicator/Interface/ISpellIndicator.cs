/*
 * Contract for a spell indicator that is bound to data and a spell, follows an assigned transform,
 * and can be shown, hidden, removed or pointed in a direction.
 */
using UnityEngine;

namespace ArenaMode
{
    public interface ISpellIndicator
    {
        ISpellIndicatorData Data { get; }
        Transform FollowTransform { get; }
        void SetData(ISpellIndicatorData data, IArenaSpell spell);
        void AssignTransform(Transform transform);
        void Show();
        void Hide();
        void Remove();
        void SetDirection(Vector3 direction);
    }
}
