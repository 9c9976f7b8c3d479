using System;

namespace garsaTra.AddIns
{
    public delegate void AddInsStatusEventHandler(object sender, AddInsStatusEventArgs e);

    /// <summary>
    /// Kind of progress message a data class reports while it processes a packet.
    /// </summary>
    public enum StatusType
    {
        Information,
        Detail,
        Log,
        Processing,
        Progress,
        StartProcessing,
        Update
    }

    /// <summary>
    /// Progress of a long-running job: Current of the range Min..Max, with a message.
    /// </summary>
    public class AddInsStatusEventArgs : EventArgs
    {
        public AddInsStatusEventArgs(int min, int max, int current, StatusType statusType, string message)
        {
            Min = min;
            Max = max;
            Current = current;
            StatusType = statusType;
            Message = message;
        }

        public int Min { get; private set; }
        public int Max { get; private set; }
        public int Current { get; private set; }
        public StatusType StatusType { get; private set; }
        public string Message { get; private set; }
    }
}
