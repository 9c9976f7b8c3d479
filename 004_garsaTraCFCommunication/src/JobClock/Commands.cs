using System;

namespace garsaTra.CF.Communication.JobClock
{
	/// <summary>
	/// Holds all the supported commands for the iButton.
	/// </summary>
	public enum Commands : byte
	{
        /// <summary>
        /// Only GetSpecificData is used by name here. Other commands write their numbers directly,
        /// such as 9, 10, 13, 19 and 20.
        /// </summary>
        SetTime = 0x01,

		GetConfiguration=0x03,

		GetUncollectedData=0x04,

		GetSpecificData=0x06,

		/// <summary>
		/// Same value as SimpleCommands.InvokeBootloader.
		/// </summary>
		Bootloader=0x0C
	}

	/// <summary>
	/// Holds the pending status responses the server can send back
	/// </summary>
	public enum Status : byte
	{
		Failed=0x00,
		
		Successful=0x01
	}


	/// <summary>
	/// These are commands that only respond with a status, this is not the whole list, just the most basic ones
	/// </summary>
	public enum SimpleCommands : byte
	{
		MarkDataCollected=0x05,

		SetSleepState=0x07,

		CleaAuthorizedDownloadiButtonList=0x09,

		FactoryDefaults=0x0B,
 
		InvokeBootloader=0x0C
	}

	/// <summary>
	/// Device status entries
	/// </summary>
	[Flags]
	public enum DeviceStatus : byte
	{
		/// <summary>
		/// Zero means no bits are set, so it cannot be tested with a bitwise AND.
		/// </summary>
		NotAuthenticated=0x00,

		Authenticated=0x01,

		NotUsed=0x02,

		Error=0x04,

		DeviceReset=0x08,

		ClockReset=0x10
	}


	[Flags]
	public enum DeviceConfiguration : byte
	{
    	NotConfigured=0x00,
		LowBatteryIndicationEnabled=0x01,
		IdleIndicationEnabled=0x02,
		ReadIndicationEnabled=0x04,
		DownloadIndicationEnabled=0x08,
	}

    /// <summary>
    /// Sent as one byte at index 19 of the set configuration frame; values can be combined.
    /// </summary>
    [Flags]
    public enum DeviceConfiguration2 : byte
    {
        NotConfigured = 0x00,
        CompatibilityMode = 0x01,
        UseUTC = 0x02,
        RealTimeiButtonEventsOverSerial = 0x04
    }
}
