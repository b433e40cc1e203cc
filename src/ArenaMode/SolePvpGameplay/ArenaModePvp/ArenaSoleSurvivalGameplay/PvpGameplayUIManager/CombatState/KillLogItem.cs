/*
 * Fills one kill log row for a single kill: the killer's name, portrait and weapon icon on one
 * side, and the victim's name and portrait on the other. Character and equipment data are looked
 * up by id through AContentProvider. The weapon icon loads asynchronously; everything else is set
 * at once.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ArenaMode.SolePvpGameplay
{
    public class KillLogItem : MonoBehaviour
    {
        [SerializeField]
        private Image imageTeamTag;
        [SerializeField]
        private Color redColor;
        [SerializeField]
        private Color blueColor;

        //Suspect
        [SerializeField]
        private TMP_Text textUserName1;
        [SerializeField]
        private KillLogHeroAvatar avatar1;
        [SerializeField]
        private Image imageWeapon;

        //Victim
        [SerializeField]
        private TMP_Text textUsername2;
        [SerializeField]
        private KillLogHeroAvatar avatar2;

        public void SetData(string username1, string heroId1, bool isHero1RedTeam, string equipmentId, string username2, string heroId2, bool isHero2RedTeam)
        {
            // The team tag color follows the killer's team only.
            imageTeamTag.color = isHero1RedTeam ? redColor : blueColor;

            textUserName1.text = username1;
            var heroData1 = AContentProvider.Instance.GetCharacterData(heroId1);
            avatar1.SetData(heroData1.IconPath, isHero1RedTeam);

            var equipmentData = AContentProvider.Instance.GetEquipmentData(equipmentId);
            // Not awaited, so the row is already shown while the weapon icon is still loading.
            ApplyEquipmentIcon(equipmentData.IconPath);

            textUsername2.text = username2;
            var heroData2 = AContentProvider.Instance.GetCharacterData(heroId2);
            avatar2.SetData(heroData2.IconPath, isHero2RedTeam);
        }

        /// <summary>
        /// Exceptions are logged here because SetData cannot observe this async void call.
        /// </summary>
        private async void ApplyEquipmentIcon(string iconPath)
        {
            try
            {
                var icon = await ResourceLoader.LoadSprite(iconPath);
                imageWeapon.sprite = icon;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }
    }
}
