/*
 * Exception type in the JobClock namespace that reports a missing acknowledgement and otherwise
 * just passes its arguments to Exception.
 */
using System;

namespace garsaTra.CF.Communication.JobClock
{
	public class ACKNotReceivedException : Exception
	{
		/// <summary>
		/// Gives a fixed "ACK Not Received" message when no text is supplied.
		/// </summary>
		public ACKNotReceivedException( ) :
			base( "ACK Not Received" )
		{
		}

		/// <param name="message"></param>
		public ACKNotReceivedException( string message ) :
			base( message )
		{
		}

		/// <param name="message"></param>
		/// <param name="innerException"></param>
		public ACKNotReceivedException( string message,
			Exception innerException ) :
				base( message, innerException )
		{
		}
	}
}
