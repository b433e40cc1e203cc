/*
 * A HardProp with nothing added, so it inherits its immovable, undamageable behavior.
 */
using UnityEngine;

namespace ArenaMode
{
    public class LevelBoundary : HardProp
    {
    }
}
