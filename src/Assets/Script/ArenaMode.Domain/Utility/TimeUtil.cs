/*
 * Converts a DateTime to whole Unix seconds, normalising to UTC first and truncating any fraction
 * toward zero.
 */
using System;

namespace ArenaMode
{
    public static class TimeUtil
    {
        public static long ToTimestampSeconds(DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - DateTime.UnixEpoch).TotalSeconds;
        }
    }
}
