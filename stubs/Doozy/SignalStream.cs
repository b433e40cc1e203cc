// Stand-in for Doozy UI Manager (Doozy.Runtime.Signals): a named stream that hands its signals to its receivers.
using System.Collections.Generic;

namespace Doozy.Runtime.Signals
{
    public class SignalStream
    {
        private readonly List<SignalReceiver> receivers = new List<SignalReceiver>();

        public string category { get; }
        public string name { get; }

        public SignalStream(string category, string name)
        {
            this.category = category;
            this.name = name;
        }

        public SignalStream ConnectReceiver(SignalReceiver receiver)
        {
            if (receiver != null && !receivers.Contains(receiver))
            {
                receivers.Add(receiver);
            }
            return this;
        }

        public SignalStream DisconnectReceiver(SignalReceiver receiver)
        {
            receivers.Remove(receiver);
            return this;
        }

        public void SendSignal(string message = "")
        {
            var signal = new Signal(this, message);
            foreach (var receiver in receivers.ToArray())
            {
                receiver.Execute(signal);
            }
        }
    }
}
