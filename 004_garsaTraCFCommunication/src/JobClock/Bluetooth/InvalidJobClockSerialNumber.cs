/*
 * Exception for a job clock serial number problem. Its constructors only pass a message and an
 * inner exception through to Exception.
 */
using System;

namespace garsaTra.CF.Communication.JobClock.Bluetooth
{
	/// <summary>
	/// Summary description for InvalidJobClockSerialNumber.
	/// </summary>
	public class InvalidJobClockSerialNumber:Exception
	{
		public InvalidJobClockSerialNumber()
		{
		}

		public InvalidJobClockSerialNumber(string message):base(message)
		{
		}

		public InvalidJobClockSerialNumber(string message, Exception innerException):base(message, innerException)
		{
		}
	}
}
