/*
 * Keeps the last data emitted under each enum key and replaces earlier values. GetData returns
 * that data when it has the requested type, and returns the type's default otherwise, including
 * when nothing was emitted.
 */
using System;
using System.Collections.Generic;

namespace Game.UI
{
    public static class EventManager
    {
        private static readonly Dictionary<Enum, object> eventDatas = new Dictionary<Enum, object>();

        public static void EmitEvent(Enum eventKey, object data)
        {
            eventDatas[eventKey] = data;
        }

        public static T GetData<T>(Enum eventKey)
        {
            if (eventDatas.TryGetValue(eventKey, out var data) && data is T typedData)
            {
                return typedData;
            }
            return default;
        }
    }
}
