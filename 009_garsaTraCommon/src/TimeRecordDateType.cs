/*
 * Origins of a time record's date, numbered from zero (no data) to thirteen.
 */
namespace garsaTra.Common
{
	public enum TimeRecordDateType
	{
		NoData = 0,
		Original,
		Computer,
		Manual,
		Policy,
        PocketClock,
        ClockPoint,
        WebClock,
        JobClockHornet,
        /// <summary>
        /// Undefined shares zero with NoData.
        /// </summary>
        Undefined = NoData,
        Local = 9,
        LocalChk = 10,
        Server = 11,
        Device = 12,
        Calculated = 13
    }
}
