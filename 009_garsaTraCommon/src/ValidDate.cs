namespace garsaTra.Common
{
	/// <summary>
	/// Conditions for diplaying dialogs before saving downloaded data.
	/// </summary>
	public enum ValidDate
	{		
		///Normal condition.
		Valid = 0,
		/// Data changed.
		DataChange,
		/// Disallowed and saved.
		Disallowed
	}
}
