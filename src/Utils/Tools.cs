using System.Diagnostics;

namespace UncleGED.Utils
{
    public static class Tools
    {
        // writes the line to Trace, which the program points at its log
        public static void Logit(string message)
        {
            Trace.WriteLine(message);
        }
    }
}
