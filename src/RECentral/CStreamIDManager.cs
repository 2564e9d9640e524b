using System.Threading;

namespace RECentral
{
    /// <summary>
    /// Hands out the stream ids that tell the picture-in-picture sources apart in the capture
    /// layer. Ids start at 1 and are never reused while the program runs.
    /// </summary>
    internal static class CStreamIDManager
    {
        private static int s_nLastStreamID = 0;

        public static uint GenerateStreamID()
        {
            return (uint)Interlocked.Increment(ref s_nLastStreamID);
        }
    }
}
