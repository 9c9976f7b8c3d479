/*
 * Captures the static Log output through a TextWriterTraceListener and checks each level's
 * one-letter prefix, a tab and the formatted message. The listener is removed in finally so it
 * stops capturing once the test ends.
 */
using System.Diagnostics;
using System.IO;
using garsaTra.Logging;
using Xunit;

namespace Foundation.Tests
{
    public class LogTests
    {
        [Fact]
        public void EachLevelIsWrittenWithItsPrefix()
        {
            var writer = new StringWriter();
            var listener = new TextWriterTraceListener(writer);
            Trace.Listeners.Add(listener);
            try
            {
                Log.Error("disk {0}", "full");
                Log.Warning("low {0}", 5);
                // "started" has no placeholders, so the extra arguments leave the text unchanged.
                Log.Information("started", false, "x");
                Log.Verbose("step {0} of {1}", 1, 2);
                // An exception argument is expected after a space, in its ToString form.
                Log.Error("sync failed", new System.InvalidOperationException("boom"));
                Trace.Flush();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
            // Carriage returns are stripped so the expected text holds for both Windows and Unix
            // line endings.
            Assert.Equal("[E]\tdisk full\n[W]\tlow 5\n[I]\tstarted\n[V]\tstep 1 of 2\n[E]\tsync failed System.InvalidOperationException: boom\n", writer.ToString().Replace("\r", ""));
        }
    }
}
