/*
 * Exception type raised for a failed or missing authentication; its constructors only pass their
 * message and inner exception to Exception.
 */
using System;

namespace garsaTra.CF.Communication.JobClock
{
	public class NotAuthenticated : Exception
	{
		public NotAuthenticated( )
		{
		}

		/// <param name="message"></param>
		public NotAuthenticated( string message ) :
			base( message )
		{
		}

		/// <param name="message"></param>
		/// <param name="innerException"></param>
		public NotAuthenticated( string message,
			Exception innerException ) :
				base( message, innerException )
		{
		}
	}
}
