// Stand-in for Doozy UI Manager (Doozy.Runtime.Signals): the registry of streams by category and name.
using System.Collections.Generic;

namespace Doozy.Runtime.Signals
{
    public static class SignalsService
    {
        private static readonly Dictionary<(string, string), SignalStream> streams = new Dictionary<(string, string), SignalStream>();

        public static SignalStream GetStream(string streamCategory, string streamName)
        {
            var key = (streamCategory ?? "", streamName ?? "");
            if (!streams.TryGetValue(key, out var stream))
            {
                stream = new SignalStream(key.Item1, key.Item2);
                streams.Add(key, stream);
            }
            return stream;
        }
    }
}
