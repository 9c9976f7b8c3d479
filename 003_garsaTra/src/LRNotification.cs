/*
 * Exception types that signal registration outcomes, web service failures and test conditions.
 * TestException requires a message, WebServiceException offers both forms, and the four
 * registration exceptions take none.
 */
using System;

namespace garsaTra
{
    #region Exceptions

    public class TestException : System.Exception
    {
        public TestException(String message) : base(message)
        {

        }
    }

    public class RegistrationUnknown : System.Exception
    {
        /// <summary>
        /// Takes no message, so Message falls back to the default text that System.Exception
        /// supplies.
        /// </summary>
        public RegistrationUnknown()
        {    
        }
    }

    public class RegistrationEmailInUse : System.Exception
    {
        public RegistrationEmailInUse()
        {
        }
    }

    public class RegistrationSerialNumberAlreadyAssigned : System.Exception
    {
        public RegistrationSerialNumberAlreadyAssigned()
        {
        }
    }

    public class RegistrationInvalidSerialNumber : System.Exception
    {
        public RegistrationInvalidSerialNumber()
        {
        }
    }

    public class WebServiceException : System.Exception
    {
        public WebServiceException()
        {
        }

        public WebServiceException(String Message) : base(Message)
        {
        }
    }

    #endregion
}
