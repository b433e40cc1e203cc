/*
 * Hero that can show or hide a named model part and lock or unlock its BaseJackSkill spells as a
 * group. LockOtherSkills locks every such skill except the one passed in, and UnlockSkills unlocks
 * all of them.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class JackHero : ArenaHero
    {
        [SerializeField]
        private string headPartName = "Head";

        public void ShowHead()
        {
            SetHeadActive(true);
        }

        public void HideHead()
        {
            SetHeadActive(false);
        }

        private void SetHeadActive(bool value)
        {
            // A part that cannot be found is ignored.
            var head = GetModelPart(headPartName);
            if (head != null)
            {
                head.SetActive(value);
            }
        }

        public void LockOtherSkills(BaseJackSkill skill)
        {
            foreach (var spell in spells.Values)
            {
                if (spell is BaseJackSkill jackSkill && jackSkill != skill)
                {
                    jackSkill.Lock();
                }
            }
        }

        public void UnlockSkills()
        {
            foreach (var spell in spells.Values)
            {
                if (spell is BaseJackSkill jackSkill)
                {
                    jackSkill.Unlock();
                }
            }
        }
    }
}
