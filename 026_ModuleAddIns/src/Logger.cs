/*
 * Configures the log4net root logger in code: a size-based rolling file under the common
 * application data folder plus an in-memory appender, with the root level set to All.
 * CustomLayoutPattern registers a converter so the layout can use the custom event token. Setup
 * creates the log directory, builds and activates the layout and appenders, attaches them to the
 * root, and then marks the repository as configured.
 */
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using System;
using System.IO;

namespace ModuleAddIns
{
    /// <summary>
    /// Pattern layout that also understands the %MitaToDesktopLogEvent token used by
    /// Logger.Setup.
    /// </summary>
    public class CustomLayoutPattern : PatternLayout
    {
        public CustomLayoutPattern()
        {
            // Registering the converter in the constructor makes the token available before
            // ConversionPattern is set and parsed.
            AddConverter(new log4net.Util.ConverterInfo
            {
                Name = "MitaToDesktopLogEvent",
                Type = typeof(garsaTra.Logging.MitaToCustomConverter)
            });
        }
    }

    public class Logger
    {
        public static void Setup()
        {
            var LogPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "MitaTo", "Logs");
            // CreateDirectory makes any missing folders and does nothing if the path already
            // exists.
            Directory.CreateDirectory(LogPath);
            var LogFile = Path.Combine(LogPath, "SyncCenterModuleFastTrakkerGarsaTra.txt");

            Hierarchy log4Hierarchy = (Hierarchy)LogManager.GetRepository();

            var patternLayout = new CustomLayoutPattern();
            patternLayout.ConversionPattern = "%date [%-5level] [%MitaToDesktopLogEvent]%newline";
            // log4net applies layout and appender options only after ActivateOptions, so this call
            // must follow the property settings.
            patternLayout.ActivateOptions();

            var rollingFile = new RollingFileAppender();
            rollingFile.AppendToFile = true;
            rollingFile.File = LogFile;
            rollingFile.Layout = patternLayout;
            // Keeps the active file plus up to five backups of 5120KB each, about 30MB at most.
            rollingFile.MaxSizeRollBackups = 5;
            rollingFile.MaximumFileSize = "5120KB";
            rollingFile.RollingStyle = RollingFileAppender.RollingMode.Size;
            // The active file keeps the same name, and older content moves to numbered backups.
            rollingFile.StaticLogFileName = true;

            rollingFile.ActivateOptions();
            log4Hierarchy.Root.AddAppender(rollingFile);

            var memoryAppender = new MemoryAppender();
            memoryAppender.ActivateOptions();
            log4Hierarchy.Root.AddAppender(memoryAppender);

            log4Hierarchy.Root.Level = Level.All;
            log4Hierarchy.Configured = true;
        }
    }
}
