/*
 * Result byte, where zero means failure and one means success.
 */
namespace garsaTra.CF.JobClock
{
	public enum Status : byte
	{
		Failed = 0x00,
		Successful = 0x01,
	}
}
