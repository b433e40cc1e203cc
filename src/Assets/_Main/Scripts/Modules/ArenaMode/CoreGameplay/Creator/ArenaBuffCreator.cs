/*
 * Creates buffs by loading an ArenaBuff prefab from the buff Resources folder, instantiating it
 * and spawning it through FishNet's server manager before returning it.
 */
using System;
using FishNet;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class ArenaBuffCreator : IBuffCreator
    {
        private const string BUFF_CONTROLLER_LOAD_PATH = "CoreGameplay/Controllers/BuffControllers";
        
        private ArenaBuff FindBuff(string buffController)
        {
            string path = BUFF_CONTROLLER_LOAD_PATH + "/" + buffController;
            return Resources.Load<ArenaBuff>(path);
        }
        public IArenaBuff CreateBuff(string buffController)
        {
            // A null or empty name falls back to "DefaultBuff", so "" loads
            // CoreGameplay/Controllers/BuffControllers/DefaultBuff.
            string newBuffController =
                string.IsNullOrEmpty(buffController) ? "DefaultBuff" : buffController;
            var res = FindBuff(newBuffController);
            if (res == null)
            {
                // A missing prefab throws ArgumentNullException rather than ArgumentException.
                throw new ArgumentNullException($"Cannot buff controller for [{newBuffController}]");
            }
            
            var createdArenaBuff = GameObject.Instantiate(res);
            InstanceFinder.ServerManager.Spawn(createdArenaBuff.gameObject);
            return createdArenaBuff;
        }
    }
}
