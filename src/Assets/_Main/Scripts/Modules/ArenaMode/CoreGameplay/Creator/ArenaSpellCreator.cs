/*
 * Creates spells by loading an AArenaSpell prefab from the spell Resources folder, instantiating
 * it and spawning it through FishNet's server manager.
 */
using System;
using FishNet;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class ArenaSpellCreator : ISpellCreator
    {
        private const string SPELL_CONTROLLER_LOAD_PATH = "CoreGameplay/Controllers/SpellControllers";

        private AArenaSpell FindController(string controllerName)
        {
            string path = SPELL_CONTROLLER_LOAD_PATH + "/" + controllerName;
            return Resources.Load<AArenaSpell>(path);
        }
        public IArenaSpell CreateSpell(string spellController)
        {
            // There is no default spell here: a null or empty name throws ArgumentException, and
            // so does a missing prefab.
            if (string.IsNullOrEmpty(spellController))
            {
                throw new ArgumentException($"[{spellController}] is null or empty");
            }
            
            var res = FindController(spellController);
            if (res == null)
            {
                throw new ArgumentException($"Cannot find controller object for [{spellController}]");
            }
            
            // The spell is instantiated at the prefab's own position and rotation, then network
            // spawned before it is returned.
            var createdSpell = GameObject.Instantiate(res);
            InstanceFinder.ServerManager.Spawn(createdSpell.gameObject);
            return createdSpell;
        }
    }
}
