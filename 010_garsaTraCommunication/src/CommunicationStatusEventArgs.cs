/*
 * Carries a transport's progress report for the Status event: the kind of transfer, a progress
 * value that the transports here set to 1 when starting and 100 when finished, and a text message.
 */
using System;

namespace garsaTra.Communication
{
    public class CommunicationStatusEventArgs : EventArgs
    {
        private CommunicationStatusType _type;
        private int _progress;
        /// <summary>
        /// Starts empty when the parameterless constructor is used.
        /// </summary>
        private string _message = string.Empty;

        public CommunicationStatusEventArgs()
        {
        }

        public CommunicationStatusEventArgs(CommunicationStatusType type, int progress, string message)
        {
            _type = type;
            _progress = progress;
            _message = message;
        }

        public CommunicationStatusType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public int Progress
        {
            get { return _progress; }
            set { _progress = value; }
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }
    }
}
