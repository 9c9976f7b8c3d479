using System;

namespace garsaTra.Communication
{
  /// <summary>
  /// Distinct from garsaTra.Communication.JobClock.ACKNotReceivedException; catching one type never
  /// catches the other.
  /// </summary>
  public class ACKNotReceivedException : Exception
  {
    public ACKNotReceivedException() : base("ACK Not Received") { }
    public ACKNotReceivedException(string message) : base(message) { }
    public ACKNotReceivedException(string message, Exception innerException) : base(message, innerException) { }
  }
}
