/*
 * Declares another exception type with no added state; its constructors forward message and inner
 * exception unchanged to the Exception base.
 */
using System;

namespace garsaTra.VKD
{
    public class VKDNotFoundException : Exception
    {
        public VKDNotFoundException()
        {
        }
        public VKDNotFoundException(string message) : base(message)
        {
        }
        public VKDNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
