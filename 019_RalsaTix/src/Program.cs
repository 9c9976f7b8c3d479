/*
 * Fills the shared settings with the name, the assembly version and the screen DPI (read from a
 * graphics object for the desktop handle), then verifies them and starts the data context, so both
 * see those values. Then it runs the menu form and writes the settings back once that form closes.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using garsaTra.CF.Data;
using RalsaTix.Forms;

namespace RalsaTix
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            AppSettings.Instance.ApplicationName = "RalsaTix";
            AppSettings.Instance.ApplicationVersion = Assembly.GetExecutingAssembly().GetName().Version;
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                AppSettings.Instance.ApplicationDpi = (int)g.DpiX;
            }
            AppSettings.Instance.Verify();
            DataContext.Instance.Start(AppSettings.Instance);
            Application.Run(new MenuForm());
            // What the screens changed (acknowledgements, mode, defaults) is kept for the next start.
            AppSettings.Instance.Write();
        }
    }
}
