/*
 * Keeps a crate's floating HP bar in step with its LevelCrateProp. Awake finds the prop,
 * subscribes to its HP-change event and paints the bar in the red team colour. Each change redraws
 * the fill ratio and a rounded-up HP number. OnDestroy removes the subscription so the prop does
 * not call back into a destroyed handler.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [RequireComponent(typeof(LevelCrateProp))]
    public class CrateHpBarHandler : MonoBehaviour
    {
        private LevelCrateProp crateProp;
        private CharacterHeadUI headUI;
        [SerializeField] private Color redTeamColor;

        private CharacterHeadUI HeadUI
        {
            get
            {
                if (headUI == null)
                {
                    headUI = GetComponentInChildren<CharacterHeadUI>();
                }
                return headUI;
            }
        }

        private void Awake()
        {
            crateProp = GetComponent<LevelCrateProp>();
            // If no prop is found, nothing is subscribed and the bar keeps its prefab colour.
            if (crateProp == null)
            {
                return;
            }

            crateProp.onHpChange += OnHpChanged;
            HeadUI.hpBar.SetFillerColor(redTeamColor);
        }

        private void OnDestroy()
        {
            if (crateProp == null)
            {
                return;
            }
            crateProp.onHpChange -= OnHpChanged;
        }


        /// <summary>
        /// async void, so it returns to the event's caller at the first await. If the prop
        /// reference is still unset, it polls once per frame until it is set, then draws.
        /// </summary>
        private async void OnHpChanged()
        {
            if (crateProp == null)
            {
                await UniTask.WaitUntil(() => crateProp != null);
            }
            HeadUI.hpBar.SetPercent(crateProp.CurrentHP, crateProp.MaxHP);
            // CeilToInt rounds up, so a fractional 12.3 HP shows as "13" and the text reads 0 only
            // when HP is 0 or less.
            HeadUI.textHp.text = Mathf.CeilToInt(crateProp.CurrentHP).ToString();
        }


    }
}
