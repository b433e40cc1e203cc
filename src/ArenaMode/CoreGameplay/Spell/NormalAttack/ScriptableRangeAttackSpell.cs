/*
 * Holds the settings of a ranged basic attack on top of the base spell asset and exposes them
 * read-only through IRangeAttackSpellData. The fields fall into groups: ammunition (capacity,
 * reload time and cost per shot), and the bullet projectile's id, starting speed and lifetime. A
 * burst group holds bullets per launch, the delay between them, recoil and whether recoil is
 * randomized, and the last fields are a spawn offset and a shooting sound id. Every field is
 * private and serialized, so its value is set in the inspector and read at run time only through
 * the getters.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "ScriptableRangeAttackSpell", menuName = "Arena/CoreGameplay/Config/Spell/NormalAttack/RangeAttackSpell", order = 12)]
    public class ScriptableRangeAttackSpell : ScriptableBaseSpellData, IRangeAttackSpellData
    {
        [Space]
        [SerializeField]
        private int maxBulletCount;

        [SerializeField]
        private int reloadTime;

        [SerializeField]
        private int bulletCost;

        [Space] 
        [SerializeField]
        private string bulletID;

        [SerializeField]
        private int bulletStartSpeed;        

        [SerializeField]
        private int bulletStartLifeTime;        
        
        [Space]
        [SerializeField]
        private int bulletPerLaunch;

        [SerializeField]
        private int delayPerBullet;

        [SerializeField]
        private float recoil;
        
        [SerializeField]
        private bool useRandomRecoil;

        [Space]
        [SerializeField]
        private Vector3 bulletPositionOffset;
        
        [Space]
        [SerializeField]
        private string shootSfxId;


        public int MaxBulletCount => maxBulletCount;

        public int ReloadTime => reloadTime;

        public int BulletCost => bulletCost;

        public int BulletPerLaunch => bulletPerLaunch;

        public int DelayPerBullet => delayPerBullet;

        public float Recoil => recoil;

        public Vector3 BulletPositionOffset => bulletPositionOffset;

        public string BulletID => bulletID;

        public int BulletStartSpeed => bulletStartSpeed;

        public int BulletStartLifeTime => bulletStartLifeTime;

        public bool UseRandomRecoil => useRandomRecoil;

        public string ShootSfxId => shootSfxId;
    }
}
