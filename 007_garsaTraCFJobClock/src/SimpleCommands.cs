/*
 * Command codes, each stored as a single byte.
 */
namespace garsaTra.CF.JobClock
{
	public enum SimpleCommands : byte
	{
		MarkDataCollected = 0x05,
		SetSleepState = 0x07,
		CleaAuthorizedDownloadiButtonList = 0x09,
		FactoryDefaults = 0x0B,
		InvokeBootloader = 0x0C,
	}
}
