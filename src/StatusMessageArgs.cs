using System;

namespace UncleGED
{
    /// <summary>
    /// A status message of the GedReader; IsProgress marks one of its per-record progress messages.
    /// </summary>
    public class StatusMessageArgs : EventArgs
    {
        public string Message { get; }
        public bool IsProgress { get; }

        public StatusMessageArgs(string message, bool isProgress)
        {
            Message = message;
            IsProgress = isProgress;
        }
    }
}
