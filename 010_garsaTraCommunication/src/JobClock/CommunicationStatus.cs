using System;

namespace garsaTra.Communication.JobClock
{
    /// <summary>
    /// Tags each status event with the stage of the session that produced it, so a listener can
    /// route messages.
    /// </summary>
    public enum CommunicationStatusType
    {
        General,
        Record,
        SetTime,
        Configuration,
        ParseTimeRecords,
        Firmware,
        // Communication.AddTimeRecords reports each line it has sent.
        Sending,
    }

    /// <summary>
    /// Carries one progress report; only the percentage is fixed once built, while message and type
    /// can be changed by a handler.
    /// </summary>
    public class CommunicationStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the percentage complete for the communication session.
        /// </summary>
        private int _percentage = 0;
        private string _message = String.Empty;
        private CommunicationStatusType _type = CommunicationStatusType.General;

        /// <summary>
        /// Gets the real-time percentage of records that have been processed during
        /// a communication session.
        /// </summary>
        public int Percentage
        {
            get { return _percentage; }
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        public CommunicationStatusType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Initializes the percentage complete to a specified percentage.
        /// </summary>
        /// <param name="percentage">The current percentage for the communication session.</param>
        public CommunicationStatusEventArgs(CommunicationStatusType type, int percentage, String message)
        {
            // A percentage of -1 means no progress figure applies; the bootloader sends -1 for
            // plain messages.
            _type = type;
            _percentage = percentage;
            _message = message;
        }
    }
}
