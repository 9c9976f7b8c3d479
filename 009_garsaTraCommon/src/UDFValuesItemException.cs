/*
 * Exception wrapping a message with an inner exception, which the constructor requires to be a
 * RowNotInTableException.
 */
using System;
using System.Data;


namespace garsaTra.Common
{
    public class UDFValuesItemException : Exception
    {
        public UDFValuesItemException(string Message, RowNotInTableException InnerException)
            : base(Message, InnerException)
        { }
    } // UDFValuesItemException
} // garsaTra.Common
