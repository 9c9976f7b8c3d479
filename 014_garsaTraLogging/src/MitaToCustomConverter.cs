using System.IO;
using log4net.Core;
using log4net.Layout.Pattern;

namespace garsaTra.Logging
{
    /// <summary>
    /// log4net pattern converter behind the %MitaToDesktopLogEvent token: writes the event's message,
    /// with its exception when it has one.
    /// </summary>
    public class MitaToCustomConverter : PatternLayoutConverter
    {
        public MitaToCustomConverter()
        {
            IgnoresException = false;
        }

        protected override void Convert(TextWriter writer, LoggingEvent loggingEvent)
        {
            writer.Write(loggingEvent.RenderedMessage);
            if (!string.IsNullOrEmpty(loggingEvent.GetExceptionString()))
            {
                writer.Write(" ");
                writer.Write(loggingEvent.GetExceptionString());
            }
        }
    }
}
