using System;

namespace garsaTra.CF.Communication
{
	/// <summary>
	/// The exception that is thrown when no link to a clock is open.
	/// </summary>
	public class NoConnectionException : SystemException
	{
		public NoConnectionException()
			: base("No Connection")
		{
		}
	}
}
