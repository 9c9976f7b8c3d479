/*
 * Settings page that shows the stored gateway account, lets the user toggle automatic sync, and
 * navigates to the support, account-details and home pages through the shared PagesManager. Its
 * labels, checkbox and panel visibility are refreshed from AppSettings.Instance in OnNavigatedTo,
 * which PagesManager.SwitchPage calls each time this page becomes current, so values changed
 * elsewhere appear when the user comes back.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;
using Utils = Common.Utils;

namespace SyncCenter
{
    public partial class PageSettings : PageBase, INavigatablePage
    {
        public PageSettings(PagesManager pageManager)
            : base(pageManager)
        {
            InitializeComponent();

            // The version comes from the running assembly's metadata, so it is set once at
            // construction and not on each navigation.
            textBlockVersion.Text = "Version " + Utils.FormatNiceVersion(Assembly.GetExecutingAssembly().GetName().Version);
        }

        #region INavigatablePage Members

        public void OnNavigatedTo()
        {
            LabelGatewayEmail.Content = AppSettings.Instance.GatewayUsername;
            LabelGatewayNickname.Content = AppSettings.Instance.GatewayNickname;
            CheckBoxSyncAutomatically.IsChecked = AppSettings.Instance.GatewaySyncAuto;

            // A non-null ConnectToken shows the connect panel and hides the cloud-service panel; a
            // null token does the reverse, so exactly one of the two is visible.
            if (AppSettings.Instance.ConnectToken != null)
            {
                gridCloudService.Visibility = Visibility.Collapsed;
                gridConnect.Visibility = Visibility.Visible;
            }
            else
            {
                gridCloudService.Visibility = Visibility.Visible;
                gridConnect.Visibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region Event Handlers

        private void OnButtonSupport(object sender, RoutedEventArgs e)
        {
            pageManager.SwitchPage("pageSupport",
                                   TransitionKind.Slide,
                                   TransitionDirection.RightToLeft);
        }

        private void OnButtonChange(object sender, RoutedEventArgs e)
        {
            // The prompt has Yes/No buttons; PresentPrompt dismisses it before invoking this
            // callback, and any response other than YES leaves the user on this page.
            pageManager.PresentPrompt("Are you sure you want to change your account information?", true, (response) =>
            {
                if (response == Common.PromptControl.YES)
                {
                    pageManager.SwitchPage("pageAccountDetails",
                                           TransitionKind.Slide,
                                           TransitionDirection.RightToLeft);
                }
            });
        }

        private void OnButtonBack(object sender, RoutedEventArgs e)
        {
            pageManager.SwitchPage("pageHome",
                                   TransitionKind.Slide,
                                   TransitionDirection.LeftToRight);
        }

        private void OnCheckBoxSyncAutomaticallyClick(object sender, RoutedEventArgs e)
        {
            // Writes straight to the settings singleton on each click, so there is no separate
            // save step.
            AppSettings.Instance.GatewaySyncAuto = CheckBoxSyncAutomatically.IsChecked.Value;
        }
        #endregion
    }
}
