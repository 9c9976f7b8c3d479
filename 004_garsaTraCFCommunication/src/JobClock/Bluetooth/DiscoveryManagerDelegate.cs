namespace garsaTra.CF.Communication.JobClock.Bluetooth
{
	/// <summary>
	/// Summary description for DiscoveryManagerDelegate.
	/// </summary>
	public interface DiscoveryManagerDelegate
	{
		/// <summary>
		/// Notifies the client what job clocks have been discovered
		/// and are ready for user selection
		/// </summary>
		void OnDiscoveryComplete(JobClocks jobClocks);
	}
}
