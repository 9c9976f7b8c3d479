/*
 * Runs the built desktop executable under mono as a separate process after pointing its registry
 * Server setting at a loopback port with nothing listening. While the program runs, the test uses
 * WindowManager to find each window it shows and activate it. It polls the program's log for the
 * connection-failure line and then answers the last window with Return. It expects the program to
 * exit within 90 seconds after showing exactly two windows. The finally block puts the registry,
 * the data folder and the log back as they were before the test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace Desktop.Tests
{
    /// <summary>
    /// The desktop program run as a process on the test's X display, with its database settings pointing at
    /// 127.0.0.1 where nothing listens.
    /// </summary>
    public class StartTests
    {
        private const string Application = "garsaTra.Desktop";
        /// <summary>
        /// 0xFF0D is the X keysym for Return, which PressKey turns into a keycode.
        /// </summary>
        private const int Return = 0xFF0D;

        [Fact]
        public void Start_FindsNoServerAtTheConfiguredAddress_ShowsTheConnectionMessageAndEnds()
        {
            // These reads record which registry keys, which Server value, which data folder and
            // which log existed before the run, so the finally block can restore each one exactly.
            string applicationKey = $@"Software\MitaTo\{Application}";
            string settingsKey = applicationKey + @"\Database Settings";
            bool hadMitaTo = Registry.LocalMachine.OpenSubKey(@"Software\MitaTo") != null;
            bool hadApplicationKey = Registry.LocalMachine.OpenSubKey(applicationKey) != null;
            object oldServer = Registry.LocalMachine.OpenSubKey(settingsKey)?.GetValue("Server");
            string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MitaTo", Application);
            bool hadDataFolder = Directory.Exists(dataFolder);
            string logFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MitaTo", "Logs", Application + ".LOG");
            byte[] oldLog = File.Exists(logFile) ? File.ReadAllBytes(logFile) : null;

            // The port comes from the system and is released before the program starts, so the
            // connection fails because nothing is listening.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string server = "127.0.0.1," + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            SetServer(settingsKey, server);
            try
            {
                string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Application + ".exe");
                var shown = new List<IntPtr>();
                bool failureLogged = false;
                using (WindowManager windows = new WindowManager())
                using (Process program = Process.Start(new ProcessStartInfo("mono", $"--debug \"{exe}\"") { UseShellExecute = false }))
                {
                    Stopwatch watch = Stopwatch.StartNew();
                    while (!program.HasExited && watch.Elapsed < TimeSpan.FromSeconds(90))
                    {
                        // Each window the program shows is activated, as a window manager does: the splash
                        // steps on only once it is active.
                        foreach (var window in windows.ShownWindows().Where(w => w.Value == Application && !shown.Contains(w.Key)))
                        {
                            shown.Add(window.Key);
                            windows.Activate(window.Key);
                        }
                        // The flag stays true once set. ReadShared is used because the program
                        // keeps its log file open while it runs.
                        failureLogged = failureLogged || (File.Exists(logFile) && ReadShared(logFile).Contains($"Connection to {server} failed"));
                        // After the splash, the message: answered with Return.
                        if (failureLogged && shown.Count > 1 && windows.ShownWindows().ContainsKey(shown.Last()))
                        {
                            windows.PressKey(shown.Last(), Return);
                        }
                        Thread.Sleep(200);
                    }
                    // A program still running after 90 seconds is killed. The assertion then fails
                    // on the elapsed time and includes the log text.
                    if (!program.HasExited) program.Kill();
                    Assert.True(program.WaitForExit(5000) && watch.Elapsed < TimeSpan.FromSeconds(90), $"The program did not end; its log: {(File.Exists(logFile) ? ReadShared(logFile) : "")}");
                }
                Assert.True(failureLogged);
                // The splash, then the connection message.
                Assert.Equal(2, shown.Count);
            }
            finally
            {
                // There are three cases: restore the old Server value, delete only the value when
                // the key existed, or delete the tree from the highest key this test created.
                if (oldServer != null) SetServer(settingsKey, oldServer);
                else if (hadApplicationKey) using (RegistryKey key = Registry.LocalMachine.OpenSubKey(settingsKey, true)) key.DeleteValue("Server", false);
                else Registry.LocalMachine.DeleteSubKeyTree(hadMitaTo ? applicationKey : @"Software\MitaTo", false);
                if (!hadDataFolder && Directory.Exists(dataFolder)) Directory.Delete(dataFolder, true);
                if (oldLog != null) File.WriteAllBytes(logFile, oldLog);
                else if (File.Exists(logFile)) File.Delete(logFile);
                string logs = Path.GetDirectoryName(logFile);
                // The Logs folder is removed only when it is empty, so other programs' logs are
                // kept.
                if (Directory.Exists(logs) && Directory.GetFileSystemEntries(logs).Length == 0) Directory.Delete(logs);
            }
        }

        // Mono's registry reaches its file, where the program reads it, when the key is closed.
        private static void SetServer(string settingsKey, object server)
        {
            // Disposing the key at the end of the using block closes it, and the value is written
            // to the registry then.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(settingsKey))
            {
                key.SetValue("Server", server);
            }
        }

        private static string ReadShared(string file)
        {
            // FileShare ReadWrite and Delete let this reader open a file that another process
            // holds open for writing.
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
