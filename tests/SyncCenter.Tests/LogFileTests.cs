/*
 * Tests a log writer through a subclass that calls its protected Setup with a rooted path in a
 * per-test temp folder. Each entry is expected on its own line: a timestamp, a tab, a bracketed
 * one-letter kind, a tab, then the text. GetEndOfLog returns the last characters, or "no file"
 * before anything is written. A second test fills the log past ten megabytes and expects the next
 * write to cut it to about its last seven. Dispose removes the temp folder, plus any shared log
 * folders that did not exist before the test.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace SyncCenter.Tests
{
    public class LogFileTests : IDisposable
    {
        // Setup joins the name to %ProgramData%/MitaTo/Logs; a rooted name takes the place of that folder.
        private class TestLog : Common.LogFile
        {
            public TestLog(string path)
            {
                Setup(path);
            }
        }

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "SyncCenterTests-" + Guid.NewGuid().ToString("N"));
        private readonly string _path;
        // Setup also creates %ProgramData%/MitaTo/Logs; the test removes what it made there.
        private static readonly string MitaTo = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MitaTo");
        /// <summary>
        /// These are read when the instance is created, before Setup runs, so Dispose deletes only
        /// folders the test itself made.
        /// </summary>
        private readonly bool _hadMitaTo = Directory.Exists(MitaTo), _hadLogs = Directory.Exists(Path.Combine(MitaTo, "Logs"));

        public LogFileTests()
        {
            Directory.CreateDirectory(_dir);
            _path = Path.Combine(_dir, "test.log");
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
            if (!_hadMitaTo && Directory.Exists(MitaTo)) Directory.Delete(MitaTo, true);
            else if (!_hadLogs && Directory.Exists(Path.Combine(MitaTo, "Logs"))) Directory.Delete(Path.Combine(MitaTo, "Logs"), true);
        }

        [Fact]
        public void EntriesAreAppendedWithTheirKindAndTheTailCanBeRead()
        {
            var log = new TestLog(_path);
            Assert.Equal("no file", new string(log.GetEndOfLog(100)));

            log.Info("first");
            log.Error("second");

            string[] lines = File.ReadAllLines(_path);
            Assert.Equal(2, lines.Length);
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\t\[I\]\tfirst$", lines[0]);
            Assert.EndsWith("\t[E]\tsecond", lines[1]);
            // "[E]\tsecond" is 10 characters; adding the newline's length makes the tail start
            // exactly at the bracket.
            Assert.Equal("[E]\tsecond" + Environment.NewLine, new string(log.GetEndOfLog(10 + Environment.NewLine.Length)));
        }

        [Fact]
        public void ALogOverTenMegabytesIsCutToItsLastSevenBeforeTheNextEntry()
        {
            // Each line is 1024 bytes, and 10 * 1024 + 512 lines make 10.5 MB.
            string line = new string('x', 1023) + "\n";
            using (var writer = new StreamWriter(_path))
            {
                writer.Write("HEAD\n");
                for (int i = 0; i < 10 * 1024 + 512; i++)
                    writer.Write(line);
                writer.Write("TAIL\n");
            }
            // ShrinkFile leaves its copy in the temp folder; the test removes it.
            var tempBefore = Directory.GetFiles(Path.GetTempPath());
            var log = new TestLog(_path);

            log.Warning("after");

            foreach (var file in Directory.GetFiles(Path.GetTempPath()).Except(tempBefore))
                File.Delete(file);
            string text = File.ReadAllText(_path);
            // The range allows for where the cut falls and for the new entry.
            Assert.InRange(text.Length, 7 * 1024 * 1024 - 100 * 1024, 7 * 1024 * 1024 + 100);
            Assert.DoesNotContain("HEAD", text);
            Assert.Contains("TAIL\n", text);
            Assert.EndsWith("\t[W]\tafter" + Environment.NewLine, text);
        }
    }
}
