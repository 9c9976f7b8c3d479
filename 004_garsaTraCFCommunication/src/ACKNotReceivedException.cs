/*
 * Exception type for an acknowledgement that was expected but not received; every constructor only
 * forwards its message and inner exception to Exception.
 */
using System;

namespace garsaTra.CF.Communication
{
	public class ACKNotReceivedException : Exception
	{
		/// <summary>
		/// Leaves the base Exception default message in place.
		/// </summary>
		public ACKNotReceivedException( )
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
