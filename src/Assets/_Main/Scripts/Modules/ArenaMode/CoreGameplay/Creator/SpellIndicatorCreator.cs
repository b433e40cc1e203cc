/*
 * Creates spell indicators by loading a SpellIndicator prefab from the indicator Resources folder
 * and instantiating it at the world origin with no rotation. Nothing is network spawned.
 */
using System;
using FishNet;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class SpellIndicatorCreator : ISpellIndicatorCreator
    {
        private const string SPELL_INDICATOR_LOAD_PATH = "CoreGameplay/Controllers/SpellIndicators";

        private SpellIndicator FindController(string controllerName)
        {
            string path = SPELL_INDICATOR_LOAD_PATH + "/" + controllerName;
            // Returns null when no prefab with a SpellIndicator component exists at the path.
            return Resources.Load<SpellIndicator>(path);
        }

        public ISpellIndicator CreateSpellIndicator(string indicatorController)
        {
            // There is no default indicator: null or empty names and missing prefabs both throw
            // ArgumentException.
            if (string.IsNullOrEmpty(indicatorController))
            {
                throw new ArgumentException($"[{indicatorController}] is null or empty");
            }

            var res = FindController(indicatorController);
            if (res == null)
            {
                throw new ArgumentException($"Cannot find controller object for [{indicatorController}]");
            }

            return GameObject.Instantiate(res, Vector3.zero, Quaternion.identity);
        }
    }
}
