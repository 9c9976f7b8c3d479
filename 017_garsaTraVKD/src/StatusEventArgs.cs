/*
 * Event data carrying a VKDStatus, a text message and an integer progress value, each readable and
 * writable after construction.
 */
using System;

namespace garsaTra.VKD
{
    public class StatusEventArgs : EventArgs
    {
        /// <summary>
        /// The parameterless constructor keeps these defaults: Idle status, empty message, zero
        /// progress.
        /// </summary>
        private VKDStatus _status = VKDStatus.Idle;
        private string _message = string.Empty;
        private int _progress = 0;
        public StatusEventArgs()
        {
        }
        public StatusEventArgs(VKDStatus status, string message)
        {
            _status = status;
            // Stored as passed, so a null message replaces the empty default.
            _message = message;
        }

        /// <summary>
        /// Chains to the two-argument constructor first, then stores progress as given with no
        /// range check.
        /// </summary>
        public StatusEventArgs(VKDStatus status, string message, int progress) : this(status, message)
        {
            _progress = progress;
        }
        public int Progress
        {
            get { return _progress; }
            set { _progress = value; }
        }

        public VKDStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }


        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

    }
}
