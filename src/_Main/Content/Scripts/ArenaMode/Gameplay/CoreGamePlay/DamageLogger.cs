/*
 * Keeps an in-memory list of damage events, stamped via TimeUtil from the current UTC time, that
 * only grows, and lets callers scan it newest to oldest with a predicate.
 */
using System;
using System.Collections.Generic;

namespace ArenaMode.CoreGameplay
{
    public class DamageLogger
    {
        public class DamageLog
        {
            public IArenaEntity from;
            public IArenaEntity target;
            public float damage;
            public long time;
        }

        private readonly List<DamageLog> logs = new List<DamageLog>();

        public void Log(IArenaEntity from, IArenaEntity target, float damage)
        {
            logs.Add(new DamageLog
            {
                from = from,
                target = target,
                damage = damage,
                time = TimeUtil.ToTimestampSeconds(DateTime.UtcNow)
            });
        }

        // Newest first
        public IEnumerable<DamageLog> FilterLog(Predicate<DamageLog> predicate)
        {
            // Lazy: the predicate runs only as the caller enumerates, and a log added
            // mid-enumeration is never visited because the index only decreases.
            for (var i = logs.Count - 1; i >= 0; i--)
            {
                if (predicate(logs[i]))
                {
                    yield return logs[i];
                }
            }
        }
    }
}
