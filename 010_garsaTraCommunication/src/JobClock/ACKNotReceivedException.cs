using System;

namespace garsaTra.Communication.JobClock
{
  /// <summary>
  /// Shares its name with garsaTra.Communication.ACKNotReceivedException, so namespace imports
  /// decide which one is thrown or caught.
  /// </summary>
  public class ACKNotReceivedException : Exception
  {
    public ACKNotReceivedException() : base("ACK Not Received") { }
    public ACKNotReceivedException(string message) : base(message) { }
    public ACKNotReceivedException(string message, Exception innerException) : base(message, innerException) { }
  }
}
