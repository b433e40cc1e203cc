// Stand-in for Doozy UI Manager (Doozy.Runtime.Signals): a receiver that runs its callback for each signal.
using System;

namespace Doozy.Runtime.Signals
{
    public class SignalReceiver
    {
        private Action<Signal> onSignal;

        public SignalReceiver SetOnSignalCallback(Action<Signal> callback)
        {
            onSignal = callback;
            return this;
        }

        public void Execute(Signal signal)
        {
            onSignal?.Invoke(signal);
        }
    }
}
