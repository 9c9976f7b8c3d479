/*
 * Sources of raw clock events, numbered one through nine from JobClock to JobClockHornet.
 */
namespace garsaTra.Common
{
	public enum RawEventType
	{
		JobClock = 1,
		PocketClock,
		ClockPoint,
        PocketClockBlackBerry,
        PocketClockiPhone,
        PocketClockAndroid,
        PocketClockWindowsPhone,
        WebClock,
        JobClockHornet,
        // Names the synchronisation uses; the phone names are the PocketClock ones
        WindowsMobile = PocketClock,
        BlackBerry = PocketClockBlackBerry,
        iPhone = PocketClockiPhone,
        Android = PocketClockAndroid,
        WindowsPhone = PocketClockWindowsPhone,
        /// <summary>
        /// Ten to twelve follow JobClockHornet's nine, while the aliases above only reuse existing
        /// values.
        /// </summary>
        HandheldOld3200 = 10,
        TRocket = 11,
        SmartPhone = 12
    }
}
