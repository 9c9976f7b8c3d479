/*
 * Exception that only wraps a message and an inner exception; it adds no fields.
 */
using System;
using System.Web; 


namespace garsaTra.Common
{
    public class UDFDataItemsExistException : Exception
    {
        public UDFDataItemsExistException(string Message, System.Exception InnerException)
            : base(Message, InnerException)
        { }
    } // UDFDataItemsExistException
} // garsaTra.Common
