namespace ModuleAddIns
{
    /// <summary>
    /// The JobClock reader's log (SyncCenterModuleJobClockReader.log beside the other SyncCenter logs), one instance,
    /// as each add-in has its own.
    /// </summary>
    class LogFile : Common.LogFile
    {
        public static LogFile Instance
        {
            get { return Nested.instance; }
        }

        LogFile()
        {
            Setup("SyncCenterModuleJobClockReader.log");
        }

        class Nested
        {
            internal static readonly LogFile instance = new LogFile();
        }
    }
}
