// Stand-in for UnityEngine (Unity engine): Application (log hook for observers).
namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static bool isPlaying => true;

        internal static void RaiseLog(string message, LogType type) => logMessageReceived?.Invoke(message, "", type);
    }
}
