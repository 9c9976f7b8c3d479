using System;

namespace garsaTra.DataLayer
{
	/// <summary>
	/// Keeps the calendar Dates table filled.
	/// </summary>
	public static class AddDates
	{
		/// <summary>
		/// Ensure's the database has a complete set of dates in the Dates table
		//  but ONLY If necessary
		/// </summary>
		public static void IfNecessary()
		{
			// Errors are logged and swallowed so that startup continues when dates cannot be
			// added.
			try
			{
				garsaTra.DataLayer.DataHelper.ExecuteStoredProc("usp_DatesInsert", null);
			}
			catch (Exception ex)
			{
                Logging.Log.Error("Unable to add dates to the database", ex);
			}
		}
	}
}
