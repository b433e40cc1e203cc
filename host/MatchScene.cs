using FishNet.Managing;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ArenaMode.Host
{
    // The scene's root objects, as Unity would load them: the scene prefab plus the UI windows/panels and map content kept as prefabs in folders.
    public static class MatchScene
    {
        private const string ScenePath = "SolePvpGameplay/Scenes/SoleSurvivalScene";

        // Builds the scene and starts host-mode networking (server and the local client)
        public static GameObject Build()
        {
            var scene = Object.Instantiate(Resources.Load<GameObject>(ScenePath));
            scene.name = "SoleSurvivalScene";
            AddChildren(scene.transform.Find("UI/Windows"), "SolePvpGameplay/UI/Windows");
            AddChildren(scene.transform.Find("UI/Panels"), "SolePvpGameplay/UI/Panels");
            AddChildren(scene.transform.Find("Map/MapObject"), "SolePvpGameplay/Map");

            var networkManager = scene.GetComponentInChildren<NetworkManager>();
            networkManager.ServerManager.StartConnection();
            networkManager.ClientManager.StartConnection();
            PlayerLoop.Tick(0f);
            return scene;
        }

        private static void AddChildren(Transform parent, string path)
        {
            foreach (var prefab in Resources.LoadAll<GameObject>(path))
            {
                Object.Instantiate(prefab, parent).name = prefab.name;
            }
        }
    }
}
