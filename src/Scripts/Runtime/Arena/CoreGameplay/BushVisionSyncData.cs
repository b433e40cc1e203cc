/*
 * Bush concealment flags plus a list of entity ids.
 */
using System.Collections.Generic;

namespace ArenaMode.CoreGameplay
{
    public class BushVisionSyncData
    {
        public bool isInBush;
        public bool isTemporaryReveal;
        public List<int> entityIdCanSee;
    }
}
