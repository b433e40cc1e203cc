/*
 * Projectile definition asset. It adds a name and an entity tag, defaulting to `Projectile`, to
 * the shared entity fields.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "ScriptableProjectileData", menuName = "Arena/CoreGameplay/Config/Projectile/ScriptableProjectileData", order = 0)]
    public class ScriptableProjectileData : ScriptableEntityData, IProjectileData
    {
        [SerializeField] private string projectileName;
        [SerializeField] private EntityTag tag = EntityTag.Projectile;

        public string Name => projectileName;
        public EntityTag Tag => tag;
    }
}
