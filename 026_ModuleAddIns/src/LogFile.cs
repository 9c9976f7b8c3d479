/*
 * A lazily created single log instance writing to SyncCenterModuleFastTrakker.log, plus a
 * TraceListener that forwards every Trace write to it at Info level.
 */
namespace ModuleAddIns
{
    using System.Diagnostics;

    using log4net;
    using log4net.Core;
    using log4net.Appender;
    using log4net.Layout;
    using log4net.Repository.Hierarchy;

    class LogFile : Common.LogFile
    {
        public static LogFile Instance
        {
            get { return Nested.instance; }
        }

        LogFile()
        {
            Setup("SyncCenterModuleFastTrakker.log");
        }

        class Nested
        {
            /// <summary>
            /// The field is initialised on first access to Instance, so Setup runs once.
            /// </summary>
            internal static readonly LogFile instance = new LogFile();
        }
    }

    class LogFileTraceListener : TraceListener
    {
        public override void Write(string message)
        {
            LogFile.Instance.Info(message);
        }

        public override void WriteLine(string message)
        {
            LogFile.Instance.Info(message);
        }
    }
}
