/*
 * Plain Exception subclass that adds no state or behaviour; each constructor passes its arguments
 * straight to the base.
 */
using System;

namespace garsaTra.Communication.JobClock.Bluetooth
{
  public class InvalidJobClockSerialNumber : Exception
  {
    /// <summary>
    /// Passes no text, so Message falls back to the runtime's default, unlike the ACK exceptions.
    /// </summary>
    public InvalidJobClockSerialNumber() : base() { }
    public InvalidJobClockSerialNumber(string message) : base(message) { }
    public InvalidJobClockSerialNumber(string message, Exception innerException) : base(message, innerException) { }
  }
}
