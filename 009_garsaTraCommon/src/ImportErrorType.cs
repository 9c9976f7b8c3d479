using System;
namespace garsaTra.Common
{
	/// <summary>
	/// Enumeration for the Import Manager errors
	/// </summary>
	[Flags]
	public enum ImportErrorType
	{
		/// <summary>
		/// PocketClock errors
		/// </summary>
		PocketClock = 1,
		/// <summary>
		/// JobClock errors
		/// </summary>
		JobClock = 2,
		/// <summary>
		/// Keytab errors
		/// </summary>
		Keytab = 4,
		/// <summary>
		/// Date errors
		/// </summary>
		Date = 8,
	}
}
