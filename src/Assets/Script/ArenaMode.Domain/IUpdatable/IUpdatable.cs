/*
 * Three refresh hooks, regular, late and fixed, each given a float delta.
 */
namespace ArenaMode
{
    public interface IUpdatable
    {
        void Refresh(float delta);
        void LateRefresh(float lateDelta);
        void FixedRefresh(float fixedDelta);
    }
}
