/*
 * Gives the window signal streams as properties. Each one fetches its stream from category
 * "Window" under its own name on every access.
 */
namespace Doozy.Runtime.Signals
{
    public static class StreamId
    {
        public static class Window
        {
            public static SignalStream Start => SignalsService.GetStream(nameof(Window), nameof(Start));
            public static SignalStream ActionPhase => SignalsService.GetStream(nameof(Window), nameof(ActionPhase));
            public static SignalStream End => SignalsService.GetStream(nameof(Window), nameof(End));
        }
    }
}
