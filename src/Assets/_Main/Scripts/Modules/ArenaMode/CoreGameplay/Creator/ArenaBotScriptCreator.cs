/*
 * Builds a bot script by instantiating a prefab loaded from the bot-script Resources folder and
 * returning its BaseBotScript component. A null or empty name throws ArgumentException, and so
 * does a missing prefab.
 */
using System;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class ArenaBotScriptCreator : IBotScriptCreator
    {
        private const string BOT_SCRIPT_LOAD_PATH = "CoreGameplay/Controllers/BotScripts";
        
        private GameObject FindController(string controllerName)
        {
            string path = BOT_SCRIPT_LOAD_PATH + "/" + controllerName;
            return Resources.Load<GameObject>(path);
        }
        
        public BaseBotScript CreateBotScript(string controller)
        {
            if (string.IsNullOrEmpty(controller))
            {
                throw new ArgumentException($"Cannot create bot script for path [{controller}]");
            }

            var res = FindController(controller);
            if (res == null)
            {
                throw new ArgumentException($"Cannot find handler object for [{controller}]");
            }
            
            // GetComponent returns null if the prefab has no BaseBotScript, and the instance is
            // not network spawned.
            return GameObject.Instantiate(res).GetComponent<BaseBotScript>();
        }
    }
}
