namespace garsaTra.SMO
{
    using System;
    
    #region StatusEventArgs class

    /// <summary>
    /// Arguments for status events
    /// </summary>
    public class StatusEventArgs : System.EventArgs
    {
        // Create private variables for the properties
        private string _status = string.Empty;
        private string _description = string.Empty;

        public StatusEventArgs()
        {
            // Default constructor
        }

        public StatusEventArgs(string Status, string Description)
        {
            _status = Status;
            // Strips the type prefix that SqlError text carries, so listeners get the bare
            // message. Description must not be null, because Replace is called on it.
            _description = Description.Replace("System.Data.SqlClient.SqlError: ", "");
        }

        /// <summary>
        /// Status of the connection
        /// </summary>
        public string Status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// Description of the connection
        /// </summary>
        public string Description
        {
            get { return _description; }
            // The setter strips the same prefix so both paths store the same form. A null value
            // throws.
            set { _description = value.Replace("System.Data.SqlClient.SqlError: ", ""); }
        }
    }

    #endregion

    #region ErrorEventArgs class

    /// <summary>
    /// Arguments for error events
    /// </summary>
    public class ErrorEventArgs : System.EventArgs
    {
        // Create private variables for the properties
        private System.Exception _error = null;

        private string _errorDescription = string.Empty;

        public ErrorEventArgs()
        {
            // Default constructor
        }

        public ErrorEventArgs(System.Exception Error, string ErrorDescription)
        {
            _error = Error;
            // The stored description is the one the caller passed.
            _errorDescription = ErrorDescription;
        }

        /// <summary>
        /// System Exception
        /// </summary>
        public System.Exception Error
        {
            get { return _error; }
            set { _error = value; }
        }

        /// <summary>
        /// Description of the SqlException, if any
        /// </summary>
        public string ErrorDescription
        {
            get { return _errorDescription; }
            set { _errorDescription = value; }
        }
    }

    #endregion

    #region ProgressEventArgs class

    /// <summary>
    /// Arguments for progress events
    /// </summary>
    public class ProgressEventArgs : System.EventArgs
    {
        // Create private variables for the properties
        private int _percent = 0;

        private string _message = string.Empty;

        public ProgressEventArgs()
        {
            // Default constructor
        }

        public ProgressEventArgs(int PercentCompleted, string Message)
        {
            // The percentage is stored as given, with no range check.
            _percent = PercentCompleted;
            _message = Message;
        }

        /// <summary>
        /// Percent complete
        /// </summary>
        public int PercentCompleted
        {
            get { return _percent; }
            set { _percent = value; }
        }

        /// <summary>
        /// Description of the event
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }
    }

    #endregion
}
