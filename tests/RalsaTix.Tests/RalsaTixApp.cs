using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using garsaTra.CF.Util;
using Microsoft.Win32;
using RalsaTix.Forms;
using Xunit;

namespace RalsaTix.Tests
{
    /// <summary>
    /// RalsaTix started as its Main starts it, on a UI thread of its own, in a temp folder (its database
    /// "\Application Data\Mitato\AppData.sdf" lands below the current directory) and with a registry of its
    /// own (MONO_REGISTRY_PATH). The tests drive its forms on that thread through Run.
    /// </summary>
    public sealed class RalsaTixApp : IDisposable
    {
        public const string PrefsKey = "HKEY_LOCAL_MACHINE\\Software\\Mitato\\Mobile\\Prefs";
        public const string GpsKey = "HKEY_LOCAL_MACHINE\\Software\\Mitato\\Mobile\\Gps";

        private readonly string _oldDirectory = Environment.CurrentDirectory;
        private readonly string _oldRegistry = Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH");
        private readonly Thread _ui;

        public RalsaTixApp()
        {
            Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Folder);
            Environment.CurrentDirectory = Folder;
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Folder, "registry"));

            MethodInfo main = typeof(MenuForm).Assembly.GetType("RalsaTix.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            _ui = new Thread(() => main.Invoke(null, null));
            _ui.SetApartmentState(ApartmentState.STA);
            _ui.Start();
            WaitFor(() => Application.OpenForms.OfType<MenuForm>().Any());
            Menu = Application.OpenForms.OfType<MenuForm>().Single();
            WaitFor(() => Run(() => Menu.IsHandleCreated && Menu.Controls.Count > 0));
        }

        public string Folder { get; private set; }
        public MenuForm Menu { get; private set; }

        public void Run(Action action)
        {
            Menu.Invoke(action);
        }

        public T Run<T>(Func<T> func)
        {
            return (T)Menu.Invoke(func);
        }

        /// <summary>Waits (up to 20 s) while the program's threads and message loop work.</summary>
        public static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(50);
            }
        }

        /// <summary>The content control MenuForm shows now.</summary>
        public T Content<T>() where T : Control
        {
            return Run(() => Menu.Controls.OfType<T>().SingleOrDefault());
        }

        public static MenuItem MenuItem(Menu menu, string text)
        {
            foreach (MenuItem item in menu.MenuItems)
            {
                if (item.Text == text)
                    return item;
                MenuItem inner = MenuItem(item, text);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        /// <summary>Clicks the soft key (or menu entry) with that text on the form.</summary>
        public void Click(Form form, string text)
        {
            Run(() => MenuItem(form.Menu, text).PerformClick());
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// The state a synced device with PocketClock licensed is in: warnings acknowledged and the flag the
        /// server's licence data sets, written here into the test's own registry. MenuForm is then told to
        /// update, as it is after a sync, and shows the PIN login.
        /// </summary>
        public void StartPocketClock()
        {
            CloseStackedForms();
            foreach (string name in new[] { "AckedDriveWarning", "AckedDataUsage", "AckedDateTime", "EnablePocketClock" })
                Registry.SetValue(PrefsKey, name, 1, RegistryValueKind.DWord);
            Run(() =>
            {
                AppSettings.Instance.Read();
                Menu.updateDelegateUpdate(null, null);
            });
        }

        public void CloseStackedForms()
        {
            Run(() =>
            {
                for (int i = 0; i < 20 && FormStack.Instance.Peek() != null; i++)
                    FormStack.Instance.Peek().Close();
            });
        }

        public Form Top
        {
            get { return Run(() => FormStack.Instance.Peek()); }
        }

        public void Dispose()
        {
            CloseStackedForms();
            Run(() => Menu.Close());
            _ui.Join(20000);
            Environment.CurrentDirectory = _oldDirectory;
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", _oldRegistry);
            LogFile.Instance.Delete();
            // Mono keeps registry changes in memory until a flush; written now, before the folder goes.
            foreach (string key in new[] { "Software\\Mitato\\Mobile\\Prefs", "Software\\Mitato\\Mobile\\Gps" })
                using (RegistryKey k = Registry.LocalMachine.OpenSubKey(key))
                    if (k != null)
                        k.Flush();
            Directory.Delete(Folder, true);
        }
    }

    [CollectionDefinition("RalsaTix")]
    public class RalsaTixCollection : ICollectionFixture<RalsaTixApp>
    {
    }
}
