/*
 * Another bare Exception subclass whose three constructors only forward to the base.
 */
using System;

namespace garsaTra.Communication.JobClock
{
  public class NotAuthenticated : Exception
  {
    /// <summary>
    /// Sets no message of its own, so Message is the runtime default.
    /// </summary>
    public NotAuthenticated() : base() { }
    public NotAuthenticated(string message) : base(message) { }
    public NotAuthenticated(string message, Exception innerException) : base(message, innerException) { }
  }
}
