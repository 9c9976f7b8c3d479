/*
 * Event data for synchronization: CompleteEventArgs carries the SynchronizeResults of a finished
 * run, and StatusEventArgs carries a progress message with current and total counts. Every value
 * has a public setter, so it can be filled in after construction.
 */
using System;
using garsaTra.Logging;
using System.Net.NetworkInformation;

namespace garsaTra.Synchronize
{
    public class CompleteEventArgs : EventArgs
    {
        private SynchronizeResults _Result;

        public CompleteEventArgs()
        {
        }

        public CompleteEventArgs(SynchronizeResults Result)
        {
            _Result = Result;
        }

        public SynchronizeResults Result
        {
            get { return _Result; }
            set { _Result = value; }
        }

    }

    public class StatusEventArgs : EventArgs
    {
        private int _Total;
        private int _Current;
        private string _Message = string.Empty;

        public StatusEventArgs()
        {
        }

        public StatusEventArgs(string Message)
        {
            _Message = Message;
        }

        /// <summary>
        /// With the other constructors, Message stays empty and both counts stay 0.
        /// </summary>
        public StatusEventArgs(string Message, int Current, int Total)
            : this(Message)
        {
            _Total = Total;
            _Current = Current;
        }

        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }

        public int Total
        {
            get { return _Total; }
            set { _Total = value; }
        }

        public int Current
        {
            get { return _Current; }
            set { _Current = value; }
        }
    }
}
