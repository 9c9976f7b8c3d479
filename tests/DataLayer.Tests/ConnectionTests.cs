/*
 * Tests how Connections builds the connection string from settings kept in the registry or in a
 * DatabaseSettings.xml file, stored under a per-application name. Each test uses a new
 * GUID-suffixed application name, so its settings sit apart from any others. A finally block
 * removes what the test wrote, plus any parent key or folder left empty. Connections holds static
 * state, so each test sets ConnectionType and Application itself; the first two reset or reload
 * before reading CurrentConnection, and the XML tests set ConnectionType back to Registry
 * afterwards.
 */
using System;
using System.IO;
using garsaTra.DataLayer;
using Microsoft.Win32;
using MitaTo.DependencyResolution;
using MitaTo.SaaS.Common;
using Xunit;

namespace DataLayer.Tests
{
    /// <summary>
    /// The connection string that every data class opens: built from the stored database settings
    /// and handed out through IoC once the desktop start-up has registered the data module.
    /// </summary>
    public class ConnectionTests
    {
        [Fact]
        public void RegistrySettingsGiveTheConnectionStringThroughIoC()
        {
            string application = "DataLayerTests" + Guid.NewGuid().ToString("N");
            // ConnectionType and Application together choose where the values below are stored;
            // the finally block deletes the registry key under that application name.
            Connections.ConnectionType = ConnectionType.Registry;
            Connections.Application = application;
            try
            {
                Connections.Server = @"127.0.0.1\MitaTo";
                Connections.UID = "timeuser";
                Connections.Password = "secret";
                Connections.Database = "garsaTraTest";
                // Clears the held connection string, so the next read is built from the values
                // just set.
                Connections.ResetCurrentConnection();

                // With the adapter binding removed, reading CurrentConnection throws
                // MissingObjectBindingException: the string is handed out only through IoC.
                IoC.Remove<IDbConnectionAdapter>();
                Assert.Throws<MissingObjectBindingException>(() => Connections.CurrentConnection);

                // Registering the data module restores the binding. The string then carries the
                // server, database, user and password, plus a fixed application name and timeout.
                IoC.AddModule<TimeSummitDataDependencyModule>();
                Assert.Equal(@"Server=127.0.0.1\MitaTo;Database=garsaTraTest;UID=timeuser;PWD=secret;Application Name=garsaTra;Connection Timeout=60",
                    Connections.CurrentConnection);

                // Integrated drops UID and PWD and adds Trusted_Connection=true. The reset is
                // needed again, or the earlier string would be read back.
                Connections.Integrated = true;
                Connections.ResetCurrentConnection();
                Assert.Equal(@"Server=127.0.0.1\MitaTo;Database=garsaTraTest;Application Name=garsaTra;Trusted_Connection=true;Connection Timeout=60",
                    Connections.CurrentConnection);
            }
            finally
            {
                // The false argument means no exception is thrown if the key was never created.
                Registry.LocalMachine.DeleteSubKeyTree($@"Software\MitaTo\{application}", false);
                using (RegistryKey mitaTo = Registry.LocalMachine.OpenSubKey(@"Software\MitaTo"))
                {
                    // The shared parent key is removed only when nothing else is left in it, so
                    // other applications' settings survive.
                    if (mitaTo != null && mitaTo.SubKeyCount == 0 && mitaTo.ValueCount == 0) Registry.LocalMachine.DeleteSubKey(@"Software\MitaTo");
                }
            }
        }

        [Fact]
        public void DatabaseSettingsXmlGivesTheConnectionString()
        {
            string application = "DataLayerTests" + Guid.NewGuid().ToString("N");
            // The settings folder is the one ConnectionsXML reads: CommonApplicationData/MitaTo/<application>.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MitaTo", application);
            Directory.CreateDirectory(folder);
            try
            {
                // Integrated is False here, so the expected string has UID and PWD, as in the
                // registry case.
                File.WriteAllText(Path.Combine(folder, "DatabaseSettings.xml"),
                    "<?xml version=\"1.0\" encoding=\"utf-8\" ?><databaseSettings><Server>127.0.0.1,14330</Server><UID>xmluser</UID>" +
                    "<Password>xmlsecret</Password><Database>garsaTraXml</Database><Integrated>False</Integrated></databaseSettings>");
                Connections.ConnectionType = ConnectionType.XML;
                Connections.Application = application;
                // Reload makes Connections read the file just written rather than values left from
                // an earlier test.
                Connections.Reload();
                IoC.AddModule<TimeSummitDataDependencyModule>();

                Assert.Equal("Server=127.0.0.1,14330;Database=garsaTraXml;UID=xmluser;PWD=xmlsecret;Application Name=garsaTra;Connection Timeout=60",
                    Connections.CurrentConnection);
                Assert.True(Connections.IsNetworkServer());
            }
            finally
            {
                Connections.ConnectionType = ConnectionType.Registry;
                Directory.Delete(folder, true);
                string parent = Path.GetDirectoryName(folder);
                // The shared MitaTo folder is deleted only if this test's folder was the last
                // entry in it.
                if (Directory.GetFileSystemEntries(parent).Length == 0) Directory.Delete(parent);
            }
        }

        /// <summary>
        /// Each application reads its own DatabaseSettings.xml, and a save writes that application's
        /// settings to its own file, not another's.
        /// </summary>
        [Fact]
        public void EachApplicationReadsAndSavesItsOwnSettingsXml()
        {
            string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MitaTo");
            string first = "DataLayerTests" + Guid.NewGuid().ToString("N"), second = "DataLayerTests" + Guid.NewGuid().ToString("N");
            try
            {
                foreach (string application in new[] { first, second })
                {
                    Directory.CreateDirectory(Path.Combine(root, application));
                    // Each file names its own application as Server, so reading Server shows which
                    // file was read.
                    File.WriteAllText(Path.Combine(root, application, "DatabaseSettings.xml"),
                        "<?xml version=\"1.0\" encoding=\"utf-8\" ?><databaseSettings><Server>" + application + "</Server><UID /><Password /><Database /><Integrated /></databaseSettings>");
                }
                Connections.ConnectionType = ConnectionType.XML;
                Connections.Application = first;
                Assert.Equal(first, Connections.Server);

                // Changing Application alone, with no Reload, is enough for Server to come from
                // the second file.
                Connections.Application = second;
                Assert.Equal(second, Connections.Server);
                // Save writes to the current application's file, which the next assertion reads
                // back.
                Connections.Save();
                Assert.Contains("<Server>" + second + "</Server>", File.ReadAllText(Path.Combine(root, second, "DatabaseSettings.xml")));
            }
            finally
            {
                Connections.ConnectionType = ConnectionType.Registry;
                foreach (string application in new[] { first, second })
                {
                    // The Exists check covers a failure before the folder was created, so the
                    // cleanup itself does not throw.
                    if (Directory.Exists(Path.Combine(root, application))) Directory.Delete(Path.Combine(root, application), true);
                }
                if (Directory.Exists(root) && Directory.GetFileSystemEntries(root).Length == 0) Directory.Delete(root);
            }
        }
    }
}
