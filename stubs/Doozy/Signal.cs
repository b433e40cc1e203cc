// Stand-in for Doozy UI Manager (Doozy.Runtime.Signals): a signal sent through a stream.
namespace Doozy.Runtime.Signals
{
    public class Signal
    {
        public SignalStream sourceStream { get; }
        public string message { get; }

        public Signal(SignalStream sourceStream, string message)
        {
            this.sourceStream = sourceStream;
            this.message = message;
        }

        public static bool Send(SignalStream stream, string message = "")
        {
            if (stream == null)
            {
                return false;
            }
            stream.SendSignal(message);
            return true;
        }

        public static bool Send(string streamCategory, string streamName, string message = "")
        {
            return Send(SignalsService.GetStream(streamCategory, streamName), message);
        }
    }
}
