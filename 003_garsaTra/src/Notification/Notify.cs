using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace garsaTra.Notification
{
    /// <summary>
    /// Static entry points that show a slide-up notification on a thread-pool thread and return
    /// without waiting for it.
    /// </summary>
    public class Notify
    {
        /// <summary>
        /// Creates a popup notification window
        /// </summary>
        /// <param name="BackgroundImage">The background image for the window</param>
        /// <param name="ForeColor">The color of the font that will be displayed in the notification</param>
        /// <param name="Message">The message to display</param>
        public static void PopUp(Image BackgroundImage, Color ForeColor, string Message)
        {
            // A Delay of 0 keeps the popup's default of 10 seconds.
            StartPopupThread(BackgroundImage, ForeColor, null, (short)0, Message, "");
        }
        /// <summary>
        /// Creates a popup notification window
        /// </summary>
        /// <param name="BackgroundImage">The background image for the window</param>
        /// <param name="ForeColor">The color of the font that will be displayed in the notification</param>
        /// <param name="Delay">Length in seconds to delay before closing the notification</param>
        /// <param name="Message">The message to display</param>
        public static void PopUp(Image BackgroundImage, Color ForeColor, short Delay, string Message)
        {
            StartPopupThread(BackgroundImage, ForeColor, null, Delay, Message, "");
        }
        /// <summary>
        /// Creates a popup notification window
        /// </summary>
        /// <param name="BackgroundImage">The background image for the window</param>
        /// <param name="ForeColor">The color of the font that will be displayed in the notification</param>
        /// <param name="Clicked">A function to invoke when the notification is clicked</param>
        /// <param name="Message">The message to display</param>
        public static void PopUp(Image BackgroundImage, Color ForeColor, NotificationClicked Clicked, string Message)
        {
            StartPopupThread(BackgroundImage, ForeColor, Clicked, (short)0, Message, "");
        }
        /// <summary>
        /// Creates a popup notification window
        /// </summary>
        /// <param name="BackgroundImage">The background image for the window</param>
        /// <param name="ForeColor">The color of the font that will be displayed in the notification</param>
        /// <param name="Clicked">A function to invoke when the notification is clicked</param>
        /// <param name="Delay">Length in seconds to delay before closing the notification</param>
        /// <param name="Message">The message to display</param>
        public static void PopUp(Image BackgroundImage, Color ForeColor, NotificationClicked Clicked, short Delay, string Message)
        {
            // Every public overload passes empty button text, so the popup's button stays hidden.
            StartPopupThread(BackgroundImage, ForeColor, Clicked, Delay, Message, "");
        }

        static void StartPopupThread(Image BackgroundImage, Color ForeColor, NotificationClicked Clicked, short Delay, string Message)
        {
            StartPopupThread(BackgroundImage, ForeColor, Clicked, Delay, Message, "");
        }

        static void StartPopupThread(Image BackgroundImage, Color ForeColor, NotificationClicked Clicked, short Delay, string Message, string ButtonText)
        {
            //Wait untill we are able to create the thread
            int threads = 0, iocmpthreads = 0;
            // Blocks the caller, polling every 10 ms, until at least 5 pool worker threads are
            // free. The counts start at 0, so this always sleeps at least once.
            while (threads < 5)
            {
                ThreadPool.GetAvailableThreads(out threads, out iocmpthreads);
                Thread.Sleep(10);
            }

            // The form runs on the pool thread with its own message loop through ShowDialog, which
            // returns only when the popup closes.
            ThreadPool.QueueUserWorkItem(DisplayPopUp, new PopUpParameters(BackgroundImage, ForeColor, Clicked, Delay, Message, ButtonText));
        }

        static void DisplayPopUp(object popUpParameters)
        {
            // An InvalidOperationException while creating or showing the form drops the
            // notification without notice. Other exception types are not caught here.
            try
            {
                // The form is disposed after ShowDialog returns, once the slide-down has closed
                // it.
                using (PopUp p = new PopUp((PopUpParameters)popUpParameters))
                {
                    p.ShowDialog();
                }
            }
            catch (System.InvalidOperationException)
            {
            }
        }
    }
}
