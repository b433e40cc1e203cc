/*
 * Marker component that carries a prop id string and a skin id, which defaults to 1.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class PropPlaceHolder :MonoBehaviour
    {
        public string shouldReplacePropId;
        public int propSkinId = 1;
    }
}
