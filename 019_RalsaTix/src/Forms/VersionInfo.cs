using System;

namespace RalsaTix.Forms
{
	/// <summary>
	/// Carries one VersionInfo to event handlers. The public field is set only by the constructor.
	/// </summary>
	public class CheckUpdateEventArgs : EventArgs
	{
		public VersionInfo info;

		public CheckUpdateEventArgs(VersionInfo i)
		{
			info = i;
		}
	}
  
	/// <summary>
	/// Represents version information on a product.
	/// </summary>
	public class VersionInfo
	{
		/// <summary>
		/// Gets or sets a value indicating if a new version is available.
		/// </summary>
		public bool UpdateAvailable { get; set; }
    
		/// <summary>
		/// Gets or sets a value indicating if there was an error retrieving the update.
		/// </summary>
		public bool Error { get; set; }
    
		/// <summary>
		/// Gets or sets the latest available version.
		/// </summary>
		public Version Version { get; set; }
    
		/// <summary>
		/// Gets or sets the minimum applicable version.
		/// </summary>
		public Version MinVersion { get; set; }
    
		/// <summary>
		/// Gets or sets the maximum applicable version.
		/// </summary>
		public Version MaxVersion { get; set; }
    
		/// <summary>
		/// Gets or sets the size of the CAB file.
		/// </summary>
		public int FileSize { get; set; }
    
		/// <summary>
		/// Gets or sets the name of the version cab file.
		/// </summary>
		public string Filename { get; set; }
    
		/// <summary>
		/// Gets or sets a value indicating if the UI should be hidden during the check.
		/// </summary>
		public bool Silent { get; set; }
	}
}
