/*
 * Static profiling hooks for starting and ending a sample. Both bodies are empty, so calls do
 * nothing.
 */
namespace ArenaMode.CoreGameplay
{
    public static class RunProfiler
    {
        public static void StartSample(int sampleId)
        {
        }

        public static void EndSample()
        {
        }
    }
}
