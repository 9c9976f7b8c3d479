/*
 * Lets the user pick the gateway server and the security mode, mapping each stored setting to a
 * combo box index and back. The constructor selects index 1 when a setting is 1 and index 0
 * otherwise. Leaving through the back button writes both selections to AppSettings before
 * returning to the support page.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyncCenter
{
    public partial class PageSupportNetwork : PageBase
    {
        private PagesManager _pagesManager;

        public PageSupportNetwork(PagesManager pagesManager)
        {
            _pagesManager = pagesManager;
            InitializeComponent();

            // select the current server setting
            if (AppSettings.Instance.GatewayServer == 1)
            {
                comboxBoxServer.SelectedIndex = 1;
            }
            else
            {
                comboxBoxServer.SelectedIndex = 0;
            }

            //  select the current security setting
            if (AppSettings.Instance.GatewaySecurity == 1)
            {
                comboBoxSecure.SelectedIndex = 1;
            }
            else
            {
                comboBoxSecure.SelectedIndex = 0;
            }
        }

        private void OnButtonBack(object sender, RoutedEventArgs e)
        {
            // Settings are saved only here, so changes apply when the page is left through the
            // back button.
            if (comboxBoxServer.SelectedIndex == 1)
            {
                AppSettings.Instance.GatewayServer = 1;
            }
            else
            {
                AppSettings.Instance.GatewayServer = 0;
            }

            if (comboBoxSecure.SelectedIndex == 1)
            {
                AppSettings.Instance.GatewaySecurity = 1;
            }
            else
            {
                AppSettings.Instance.GatewaySecurity = 0;
            }

            // go back to the support page
            _pagesManager.SwitchPage("pageSupport", TransitionKind.Slide, TransitionDirection.LeftToRight);
        }
    }
}
