/*
 * Defines an exception type with no members of its own; its three constructors hand message and
 * inner exception straight to Exception.
 */
using System;

namespace garsaTra.VKD
{
    public class ACKNotReceivedException : Exception
    {
        public ACKNotReceivedException()
        {
        }
        public ACKNotReceivedException(string message) : base (message)
        {
        }
        public ACKNotReceivedException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
