using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using garsaTra.Splash;

namespace SplashRun
{
    /// <summary>
    /// Shows the splash screen as a program's start-up does, steps it and closes it; the step count the
    /// screen shows and whether it closed are left in the AppDomain's data for the test to check.
    /// </summary>
    public static class Program
    {
        private static object Field(object target, string name) =>
            typeof(SplashScreen).GetField(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).GetValue(target);

        public static int Main()
        {
            using (Bitmap background = new Bitmap(320, 200))
            {
                SplashScreen.Display(3, "Business tests", SystemIcons.Application, background, 96f);
                Stopwatch watch = Stopwatch.StartNew();
                SplashScreen shown = (SplashScreen)Field(null, "_SplashScreen");
                while (!(shown.IsHandleCreated && shown.Visible) && watch.ElapsedMilliseconds < 10000) Thread.Sleep(20);
                // Xvfb has no window manager to activate a shown window as a desktop does: the activation
                // it would give is raised here.
                MethodInfo onActivated = typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance);
                shown.Invoke(new MethodInvoker(() => onActivated.Invoke(shown, new object[] { EventArgs.Empty })));
                while (!(bool)Field(null, "_Loaded") && watch.ElapsedMilliseconds < 10000) Thread.Sleep(20);
                if (!(bool)Field(null, "_Loaded")) return 1;
                SplashScreen splash = (SplashScreen)Field(null, "_SplashScreen");
                SplashScreen.UpdateStep("Connecting");
                SplashScreen.UpdateStep("Connecting");
                SplashScreen.UpdateStep("Loading");
                int steps = 0;
                splash.Invoke(new MethodInvoker(() => steps = ((ProgressBar)Field(splash, "progress")).Value));
                AppDomain.CurrentDomain.SetData("steps", steps);
                SplashScreen.CloseSplash();
                watch.Restart();
                while (!splash.IsDisposed && watch.ElapsedMilliseconds < 10000) Thread.Sleep(20);
                AppDomain.CurrentDomain.SetData("closed", splash.IsDisposed);
            }
            return 0;
        }
    }
}
