namespace garsaTra.Common
{
	/// <summary>
	/// Enumeration for Installation Arguments
	/// </summary>
	public enum InstallerArgs
	{
		/// <summary>
		/// No argument given
		/// </summary>
		None,
		/// <summary>
		/// Silent run argument
		/// </summary>
		Silent,
		/// <summary>
		/// Argument for checking for patch automatically 
		/// </summary>
		Auto
	}
}
