using System;

namespace garsaTra.Communication
{
    /// <summary>
    /// The exception that is thrown when no comm link is found at the specified port.
    /// </summary>
    public class NoConnectionException : SystemException
    {
        /// <summary>
        /// The parameterless form uses the fixed message "No Connection", which every transport in
        /// this component throws.
        /// </summary>
        public NoConnectionException()
            : base("No Connection")
        {

        }
        public NoConnectionException(string message)
            : base(message)
        {

        }
        public NoConnectionException(string message, System.Exception innerException)
            : base (message, innerException)
        {

        }
    }
}
