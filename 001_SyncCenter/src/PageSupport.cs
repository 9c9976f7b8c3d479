/*
 * Support page where the user enters a five-character code on on-screen keys to reach diagnostic
 * actions. Each key press appends the button's text to labelDisplay; when the text reaches five
 * characters it is logged and matched by CheckCode. A match sends logs on a background thread,
 * navigates to a support sub-page through PagesManager, or toggles activation of one of four fixed
 * modules. Results are reported to the user with PagesManager prompts.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Common;

namespace SyncCenter
{
    public partial class PageSupport : PageBase
    {
         public PageSupport(PagesManager pageManager)
            : base(pageManager)
        {
            InitializeComponent();
        }

        private void OnButtonKey(object sender, RoutedEventArgs e)
        {
            // The button's Content is used as the key's character, so every key wired to this
            // handler needs string content or the cast throws.
            string displayString = (string)((Button)sender).Content;
            labelDisplay.Content += displayString;

            string displayValue = (string)labelDisplay.Content;
            // The check runs when the text is exactly five characters long, that is on the fifth
            // key press after a clear; the matching handlers clear the display.
            if (displayValue.Length == 5)
            {
                LogFile.Instance.Info("SupportCode:" + displayValue);

                CheckCode(displayValue);
            }
        }

        private void OnButtonClear(object sender, RoutedEventArgs e)
        {
            ClearDisplay();
        }

        private void OnButtonBack(object sender, RoutedEventArgs e)
        {
            // Returns to the setup page when PagesManager still has it cached, otherwise to
            // settings; the slide runs left to right, opposite to the forward navigation.
            if (pageManager.PageIsLoaded("pageSetup"))
            {
                pageManager.SwitchPage("pageSetup",
                                       TransitionKind.Slide,
                                       TransitionDirection.LeftToRight);
            }
            else
            {
                pageManager.SwitchPage("pageSettings",
                                       TransitionKind.Slide,
                                       TransitionDirection.LeftToRight);   
            }
        }

        #region Codes

        private void CheckCode(string code)
        {
            // A code that matches no case does nothing and leaves the display as typed.
            switch (code)
            {
                case "11121":
                    HandleSendLogs();
                    break;

                case "11117":
                    HandleNetwork();
                    break;

                case "11142":
                    HandleCollectionDetails();
                    break;

                case "21312":
                    HandleActivateModule(new Guid("8E4BE77A-6986-443D-AB38-468B027C94E3"));
                    break;

                case "21322":
                    HandleActivateModule(new Guid("EF3D7C17-A5D3-4BC9-9BFC-12FDF1311809"));
                    break;

                case "21332":
                    HandleActivateModule(new Guid("3719167F-4936-47A6-B812-541DA8D400D1"));
                    break;

                case "21342":
                    HandleActivateModule(new Guid("7377C95E-96E2-4ED5-A0B9-C84BFC05B919"));
                    break;
            }
        }

        #endregion

        private void ClearDisplay()
        {
            labelDisplay.Content = "";
        }

        /// <summary>
        /// Toggles the module: an inactive module is marked activated and, if installed, enabled
        /// and started; an active one is marked deactivated, disabled and stopped whether or not it
        /// is installed.
        /// </summary>
        private void HandleActivateModule(Guid moduleGuid)
        {
            ClearDisplay();

            if (ActivationSettings.Instance.IsModuleActivated(moduleGuid) == false)
            {
                ActivationSettings.Instance.SetModuleActivation(moduleGuid, true);

                ModuleItem moduleItem = App.ModuleCollection.ItemWithGuid(moduleGuid);

                // A module missing from the collection or not installed is only marked activated
                // here; the prompt tells the user where to get it.
                if (moduleItem != null && moduleItem.IsInstalled)
                {
                    App.ModuleCollection.SetModuleEnabled(moduleGuid, true);
                    App.ModuleCollection.StartModule(moduleGuid);

                    pageManager.PresentPrompt("App is activated", false, null);
                }
                else
                {
                    pageManager.PresentPrompt("App is activated. Check for updates under Apps > Manage.", false, null);   
                }
            }
            else
            {
                ActivationSettings.Instance.SetModuleActivation(moduleGuid, false);

                App.ModuleCollection.SetModuleEnabled(moduleGuid, false);
                App.ModuleCollection.StopModule(moduleGuid);

                pageManager.PresentPrompt("App is deactivated", false, null);
            }
        }

        private void HandleSendLogs()
        {
            ClearDisplay();

            WaitControl wait = new WaitControl();
            wait.UpdateMessage("Sending Logs");
            pageManager.PresentInForeground(wait);

            // Sending runs off the UI thread so the wait overlay keeps rendering; the result is
            // marshalled back with Dispatcher.Invoke because the page manager's controls belong to
            // the UI thread.
            Thread thread = new Thread(delegate()
            {
                LogSender sender = new LogSender();
                string message = sender.Send();

                this.Dispatcher.Invoke(
                    (Action)(() =>
                    {
                        // Removes the newest overlay presented with the default id, which is the
                        // wait control above unless another default-id overlay was presented
                        // meanwhile, before showing the send result.
                        pageManager.DismissForeground();
                        pageManager.PresentPrompt(message, false, null);
                    })
                );
            });
            thread.Name = "HttpThread";
            // A background thread does not keep the process alive if the application exits while
            // logs are being sent.
            thread.IsBackground = true;
            thread.Start();
        }

        private void HandleNetwork()
        {
            ClearDisplay();

            pageManager.SwitchPage("pageSupportNetwork",
                                   TransitionKind.Slide,
                                   TransitionDirection.RightToLeft);
        }

        private void HandleCollectionDetails()
        {
            ClearDisplay();

            pageManager.SwitchPage("pageSupportCollection",
                                   TransitionKind.Slide,
                                   TransitionDirection.RightToLeft);
        }
    }
}
