/*
 * Declares shared integer-backed enumerations for activities, stored binary data, break policies,
 * categories, clocks, collectors, contact details, custom rates, data entry screens, devices,
 * employees and keytab status. BreakType and DeviceType give two names to the same number. Those
 * names compare equal and cannot be told apart once stored as numbers.
 */
namespace garsaTra.Common
{
    public enum ActivityType
    {
        Start = 1,
        TimeStamp = 2,
        Stop = 3,
        // Members the other parts use (another version of this enum)
        Standard = 4,
        Work = 5,
        Out = 6,
        Detail = 7,
        Archived = 8
    }

    public enum BlobType
    {
        Image = 1,
        Audio = 2,
        Document = 3
    }

    public enum BreakType
    {
        Cumulative = 0,
        Uninterrupted = 1,
        // Names the policy code uses
        CumulativeTime = Cumulative,
        UninterruptedTime = Uninterrupted,
        RestBreak = 2
    }

    public enum CategoryType
    {
        Employee = 1,
        Site = 2,
        Activity = 3,
        Equipment = 4,
        Material = 5,
        Vendor = 6
    }

    public enum ClockType
    {
        /// <summary>
        /// Unknown is 0, the value a ClockType field holds before anything is assigned.
        /// </summary>
        Unknown = 0,
        JobClock = 1,
        JobClock2 = 2,
        PocketClock = 3,
        ClockPoint = 4,
        WebClock = 5,
        JobClockEX = 6,
        JobClockHornet = 7,
        Time = 8,
        TimeExtended = 9
    }

    public enum CollectorType
    {
        Palm = 1,
        WindowsMobile = 2,
        PC = 3,
        Web = 4,
        JobClock = 5,
        iPhone = 6,
        BlackBerry = 7,
        FastTrakker = 8,
        Android = 9,
        WindowsPhone = 10,
        JobClockHornet = 11,
        NorneRix = 12
    }

    public enum ContactInfoType
    {
        Phone = 1,
        Mobile = 2,
        Email = 3,
        IM = 4,
        Work = 5,
        Fax = 6
    }

    public enum CustomRateAndPriceTypeEnum
    {
        /// <summary>
        /// None is 0, so an unset value of this enum reads as None.
        /// </summary>
        None = 0,
        Price = 1,
        Regular = 2,
        Overtime = 3,
        DoubleTime = 4
    }

    public enum DataEntryType
    {
        None = 0,
        Employees = 1,
        Activities = 2,
        Sites = 3,
        Equipment = 4
    }

    public enum DeviceType
    {
        Clock = 1,
        Keytab = 2,
        // Names the other parts use; the upper-case ones are the same devices
        CLOCK = Clock,
        KEYTAB = Keytab,
        Badge = 3,
        Cards = 4,
        Terminals = 5,
        File = 6
    }

    public enum EmployeeType
    {
        Employee = 1,
        Contractor = 2
    }
}

namespace garsaTra.Common
{
    /// <summary>
    /// Keytab row status; new keytabs are stored active (1), as the XML repository writes them (017).
    /// </summary>
    public enum KeytabStatus
    {
        Active = 1
    }
}
