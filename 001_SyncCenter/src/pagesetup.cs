/*
 * Runs a first-run setup wizard. A welcome grid leads to a steps grid. From there the user either
 * activates with a twelve-character setup code or signs in with an email and password, then runs
 * an initial sync and finally leaves for the home page. Each network call follows the same
 * pattern: show a WaitControl in the foreground, run the call on a background thread, then pass
 * the integer result back through the Dispatcher to a completion handler. That handler dismisses
 * the wait control and updates the grids, buttons and the two status ellipses. The activation code
 * lives in _code, which the TextChanged handler rebuilds on every edit as the typed characters
 * padded with a grey mask.
 */
using System;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using Newtonsoft.Json;
using Common;

namespace SyncCenter
{
    /// <summary>
    /// This page is visible when the app launches, and only is shown if legacy sync hasn't been setup/completed
    /// </summary>
    public partial class PageSetup : PageBase, INavigatablePage
    {
        /// <summary>
        /// Guard for TextBoxActivationCode_TextChanged. It is false while the handler rewrites the
        /// document itself, so the change events that rewrite raises are ignored. It starts false,
        /// so the placeholder inserted by the constructor is not processed.
        /// </summary>
        private bool _activationCodeActive;
        /// <summary>
        /// Holds the full text as shown in the box, dashes and any remaining uppercase X mask
        /// characters included, e.g. "ab13-XXXX-XXXX". ActivateConnect filters it back down to the
        /// typed characters before checking the length.
        /// </summary>
        private string _code = string.Empty;

        public PageSetup(PagesManager pageManager) : base(pageManager)
        {
            InitializeComponent();

            // Setup status indicator
            SolidColorBrush brushYellow = new SolidColorBrush(Color.FromArgb(0xFF, 0xFF, 0xC1, 0x07));
            // The stroke is the same colour darkened by 20 per channel. For this yellow that gives
            // red 0xEB, green 0xAD and blue 0x00, with blue clamped at zero.
            EllipseStatusStep1.Fill = brushYellow;
            EllipseStatusStep1.Stroke = GetDarkerBrush(brushYellow);
            SolidColorBrush brushYellow2 = new SolidColorBrush(Color.FromArgb(0xFF, 0xFF, 0xC1, 0x07));
            EllipseStatusStep2.Fill = brushYellow2;
            EllipseStatusStep2.Stroke = GetDarkerBrush(brushYellow2);

            // Hide all grids except for the first (which is just welcome screen)
            ButtonComplete.Visibility = Visibility.Hidden;
            GridWelcome.Visibility = Visibility.Visible;
            GridSteps.Visibility = Visibility.Hidden;
            GridActivateConnect.Visibility = Visibility.Hidden;
            GridActivateCloudService.Visibility = Visibility.Hidden;

            // Unfortunately this RichTextBox is hard to work with. Changing the format to use a System.Window.Forms.TextBox
            // would be much simpler, but there's problems with that control and wait controls that use opacity. So instead we
            // use a modified RichTextBox. This will cleanup the text/format for that control
            _code = "XXXX-XXXX-XXXX";
            // Clearing and re-adding the paragraph leaves exactly one paragraph holding one grey
            // run of the mask, matching the value just stored in _code.
            TextBoxActivationCode.Document.Blocks.Clear();
            Paragraph p = new Paragraph();
            p.Inlines.Add(new Run(_code) { Foreground = Brushes.LightGray });
            TextBoxActivationCode.Document.Blocks.Add(p);
            // Enabled only after the placeholder is in place, so from here on each user edit goes
            // through the TextChanged handler.
            _activationCodeActive = true;
        }

        /// <summary>
        /// GatewayServer 0 hides the test-server notices on both login grids. Any non-zero value
        /// shows them.
        /// </summary>
        public void OnNavigatedTo()
        {
            // If the user is in test server, we mention that to make sure they know what server the data is getting synced to. Helps them realize
            // that they shouldn't enter production codes on a test server
            if (AppSettings.Instance.GatewayServer == 0)
            {
                TextBlockTestServerConnect.Visibility = Visibility.Hidden;
                TextBlockTestServerCloudService.Visibility = Visibility.Hidden;
            }
            else
            {
                TextBlockTestServerConnect.Visibility = Visibility.Visible;
                TextBlockTestServerCloudService.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Subtracts 20 from each channel on the int value and clamps at zero with Math.Max before
        /// the byte cast. Alpha is not carried over, so the result is opaque. Example: green
        /// 0x4C,0xAF,0x50 becomes 0x38,0x9B,0x3C.
        /// </summary>
        private SolidColorBrush GetDarkerBrush(SolidColorBrush brush) { Color baseColor = brush.Color; byte r = (byte)Math.Max(baseColor.R - 20, 0); byte g = (byte)Math.Max(baseColor.G - 20, 0); byte b = (byte)Math.Max(baseColor.B - 20, 0); return new SolidColorBrush(Color.FromRgb(r, g, b)); }

        /// <summary>
        /// Moves from the welcome grid to the steps grid with only ButtonGoStep1 offered, since
        /// neither login path has succeeded yet.
        /// </summary>
        private void OnButtonSetupClick(object sender, RoutedEventArgs e)
        {
            // Welcome screen, so show the first step page
            GridWelcome.Visibility = Visibility.Hidden;
            GridSteps.Visibility = Visibility.Visible;
            ButtonGoStep1.Visibility = Visibility.Visible;
            ButtonGoStep2.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Focus goes to the code box so typing lands directly in the masked RichTextBox.
        /// </summary>
        private void OnButtonGoStep1Click(object sender, RoutedEventArgs e)
        {
            // Show the activate connect step
            GridSteps.Visibility = Visibility.Hidden;
            GridActivateConnect.Visibility = Visibility.Visible;
            TextBoxActivationCode.Focus();
        }

        /// <summary>
        /// Reachable only after a completion handler has swapped ButtonGoStep1 for ButtonGoStep2.
        /// </summary>
        private void OnButtonGoStep2Click(object sender, RoutedEventArgs e)
        {
            BeginSync();
        }

        /// <summary>
        /// Switches to the home page first and then unloads this page from the manager once the
        /// wizard is finished.
        /// </summary>
        private void OnButtonCompleteClick(object sender, RoutedEventArgs e)
        {
            // Switch to the app's home page
            pageManager.SwitchPage("pageHome", TransitionKind.Slide, TransitionDirection.RightToLeft);
            pageManager.UnloadPage("pageSetup");
        }

        private void OnButtonSupportClick(object sender, RoutedEventArgs e)
        {
            pageManager.SwitchPage("pageSupport", TransitionKind.Slide, TransitionDirection.RightToLeft);
        }

        /// <summary>
        /// The two login grids toggle against each other; the steps grid stays hidden while either
        /// one is shown.
        /// </summary>
        private void OnButtonCloudServiceClick(object sender, RoutedEventArgs e)
        {
            // Show the 'use cloud service' step
            GridActivateConnect.Visibility = Visibility.Hidden;
            GridActivateCloudService.Visibility = Visibility.Visible;
        }

        private void OnButtonConnectClick(object sender, RoutedEventArgs e)
        {
            // Show the 'connect' step
            GridActivateConnect.Visibility = Visibility.Visible;
            GridActivateCloudService.Visibility = Visibility.Hidden;
        }

        private void OnButtonActivateConnectClick(object sender, RoutedEventArgs e)
        {
            ActivateConnect();
        }

        private void OnButtonVerifyLoginClick(object sender, RoutedEventArgs e)
        {
            VerifyCloudServiceCredentials();
        }

        private void ActivateConnect()
        {
            // The code must contain exactly 12 alphabet characters after filtering. An untouched
            // box holds "XXXX-XXXX-XXXX", which filters to an empty string because uppercase X and
            // dashes are not in the set, so it always gets this prompt. A partly typed
            // "ab13-XXXX-XXXX" filters to 4 characters and is rejected too.
            if ((_code == null) || (_code.Trim().Length == 0) || removeInvalidBase32Characters(_code).Length != 12)
            {
                pageManager.PresentPrompt("Please enter a company setup code", false, null);
                return;
            }

            // Display wait dialog
            WaitControl wc = new WaitControl();
            // Shown before the thread starts; ActivationCodeCheckCompleted is what dismisses it
            // for this call.
            wc.UpdateMessage("Setting Up");
            pageManager.PresentInForeground(wc);

            // The JSON body carries _code as it stands, dashes included. The request URL below
            // uses the URL-encoded form.
            string json = getJsonForActivation(_code);
            int server = AppSettings.Instance.GatewayServer;

            string code = null;
            try
            {
                code = HttpUtil.UrlEncode(_code);
            }
            catch (Exception e)
            {
                LogFile.Instance.Exception(e);
            }

            // The base address comes from the API server table, which is separate from the SOAP
            // table in WebService.GetUrlForServer.
            string url = GetUrlForApiServer(server);
            url += "/devices/activate/" + code;

            // The HTTP call runs off the UI thread, and Dispatcher.Invoke brings the result back
            // to the UI thread, where the completion handler may touch controls. IsBackground lets
            // the process exit without waiting on a pending request.
            Thread httpThread = new Thread(delegate() { int errorCode = WebService.CallApi(url, json); Dispatcher.Invoke(new Action(delegate() { ActivationCodeCheckCompleted(errorCode); })); });
            httpThread.Name = "HttpThread";
            httpThread.IsBackground = true;
            httpThread.Start();
        }

        /// <summary>
        /// Result codes come from WebService.CallApi. 0 means success, and the token is already
        /// stored. 404 stands for an HTTP error response. Anything else is turned into text by
        /// Misc.ErrorMessageForCode. On success the grids change only in the prompt's callback,
        /// after the user dismisses the message.
        /// </summary>
        private void ActivationCodeCheckCompleted(int errorCode)
        {
            pageManager.DismissForeground();
            if (errorCode == 0)
            {
                // Go to step 2 of the setup process

                AppSettings.Instance.GatewayUsername = TextBoxGatewayEmail.Text;
                AppSettings.Instance.GatewayPassword = TextBoxGatewayPassword.Text;
                pageManager.PresentPrompt("Company setup code accepted!", false, delegate (int response)
                {
                    GridActivateConnect.Visibility = Visibility.Hidden;
                    GridSteps.Visibility = Visibility.Visible;
                    ButtonGoStep1.Visibility = Visibility.Hidden;
                    ButtonGoStep2.Visibility = Visibility.Visible;

                    // Step 1's ellipse turns green with a darker stroke; step 2 stays yellow until
                    // OnSyncCompleted succeeds.
                    SolidColorBrush brushGreen = new SolidColorBrush(Color.FromArgb(0xFF, 0x4C, 0xAF, 0x50));
                    EllipseStatusStep1.Fill = brushGreen;
                    EllipseStatusStep1.Stroke = GetDarkerBrush(brushGreen);
                });
            }
            else if (errorCode == 404)
            {
                pageManager.PresentPrompt("Company setup code not found, please make sure you've entered it correctly", false, null);
            }
            else
            {
                pageManager.PresentPrompt(Misc.ErrorMessageForCode(errorCode), false, null);
            }
        }

        /// <summary>
        /// Maps the GatewayServer setting to an API base address. 1 and 2 are separate hosts, while
        /// 3, 0 and any other value all share the last address.
        /// </summary>
        public static string GetUrlForApiServer(int server)
        {
            switch (server)
            {
                case 1:
                    return "https://api.qafenvilix.net";
                case 2:
                    return "https://api.qa2fenvilix.net";
                case 3:
                    return "https://api.mitato.com";
                default:
                    return "https://api.mitato.com";
            }
        }

        /// <summary>
        /// Json.NET serializes the property names unchanged, so these lowercase names are the JSON
        /// keys the activation endpoint receives.
        /// </summary>
        private class ActivationRequest
        {
            public string activationCode { get; set; }
            public string deviceId { get; set; }
            public string apiKey { get; set; }
            public string mobileDeviceType { get; set; }
            public string deviceVersion { get; set; }
            public string deviceName { get; set; }
            public string url { get; set; }
        }

        /// <summary>
        /// Fills the request from settings: device name from GatewayNickname, device id from
        /// InstallId, and version from the executing assembly. The url field repeats the request
        /// path using the raw code.
        /// </summary>
        public static string getJsonForActivation(string code)
        {
            string activationCode = code;
            string deviceName = AppSettings.Instance.GatewayNickname;
            string apiKey = "YOUR_API_KEY";
            string deviceId = AppSettings.Instance.InstallId;
            string mobileDeviceType = "Android";
            string deviceVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            PageSetup.ActivationRequest ar = new PageSetup.ActivationRequest();
            ar.activationCode = activationCode;
            ar.deviceId = deviceId;
            ar.apiKey = apiKey;
            ar.mobileDeviceType = mobileDeviceType;
            ar.deviceVersion = deviceVersion;
            ar.deviceName = deviceName;
            ar.url = "/devices/activate/" + activationCode;

            string json = JsonConvert.SerializeObject(ar);
            return json;
        }

        /// <summary>
        /// Each field must hold something other than whitespace. The values are sent untrimmed,
        /// together with the machine name as nickname.
        /// </summary>
        private void VerifyCloudServiceCredentials()
        {
            if ((TextBoxGatewayEmail.Text == null) || (TextBoxGatewayEmail.Text.Trim().Length == 0))
            {
                pageManager.PresentPrompt("Please enter an email address", false, null);
                return;
            }
            if ((TextBoxGatewayPassword.Text == null) || (TextBoxGatewayPassword.Text.Trim().Length == 0))
            {
                pageManager.PresentPrompt("Please enter a password", false, null);
                return;
            }

            // Display wait dialog
            WaitControl wc = new WaitControl();
            wc.UpdateMessage("Checking Login");
            pageManager.PresentInForeground(wc);

            string email = TextBoxGatewayEmail.Text;
            string password = TextBoxGatewayPassword.Text;
            string nickname = System.Environment.MachineName;

            // Same thread-and-Dispatcher pattern as ActivateConnect;
            // CloudServiceCredentialCheckCompleted dismisses the wait control.
            Thread httpThread = new Thread(delegate () { int errorCode = GatewayClient.CheckLogin(AppSettings.Instance.GatewayServer, email, password, nickname); Dispatcher.Invoke(new Action(delegate () { CloudServiceCredentialCheckCompleted(errorCode); })); });
            httpThread.Name = "HttpThread";
            httpThread.IsBackground = true;
            httpThread.Start();
        }

        /// <summary>
        /// Follows ActivationCodeCheckCompleted but compares against Constants.ERROR_NONE and has
        /// no 404 case. On success the entered email and password are stored in AppSettings before
        /// the prompt appears.
        /// </summary>
        private void CloudServiceCredentialCheckCompleted(int errorCode)
        {
            pageManager.DismissForeground();
            if (errorCode == Constants.ERROR_NONE)
            {
                // Go to step 2 of the setup process

                AppSettings.Instance.GatewayUsername = TextBoxGatewayEmail.Text;
                AppSettings.Instance.GatewayPassword = TextBoxGatewayPassword.Text;
                pageManager.PresentPrompt("Email address and password accepted!", false, delegate (int response)
                {
                    GridActivateCloudService.Visibility = Visibility.Hidden;
                    GridSteps.Visibility = Visibility.Visible;
                    ButtonGoStep1.Visibility = Visibility.Hidden;
                    ButtonGoStep2.Visibility = Visibility.Visible;

                    SolidColorBrush brushGreen = new SolidColorBrush(Color.FromArgb(0xFF, 0x4C, 0xAF, 0x50));
                    EllipseStatusStep1.Fill = brushGreen;
                    EllipseStatusStep1.Stroke = GetDarkerBrush(brushGreen);
                });
            }
            else
            {
                pageManager.PresentPrompt(Misc.ErrorMessageForCode(errorCode), false, null);
            }
        }

        /// <summary>
        /// Runs the initial sync for step 2; OnSyncCompleted dismisses the wait control.
        /// </summary>
        private void BeginSync()
        {
            // Display wait dialog
            WaitControl wc = new WaitControl();
            wc.UpdateMessage("Syncing");
            pageManager.PresentInForeground(wc);

            Thread httpThread = new Thread(delegate() { int errorCode = GatewayClient.SyncWithGateway(); Dispatcher.Invoke(new Action(delegate() { OnSyncCompleted(errorCode); })); });
            httpThread.Name = "HttpThread";
            httpThread.IsBackground = true;
            httpThread.Start();
        }

        /// <summary>
        /// On failure only the wait control goes away: no prompt appears and ButtonGoStep2 stays
        /// visible, so the user can try again. On success the step 2 ellipse turns green and
        /// ButtonComplete replaces both step buttons.
        /// </summary>
        private void OnSyncCompleted(int errorCode)
        {
            pageManager.DismissForeground();

            if (errorCode == Constants.ERROR_NONE)
            {
                SolidColorBrush brushGreen = new SolidColorBrush(Color.FromArgb(0xFF, 0x4C, 0xAF, 0x50));
                EllipseStatusStep2.Fill = brushGreen;
                EllipseStatusStep2.Stroke = GetDarkerBrush(brushGreen);

                // Display 'completed' button
                ButtonComplete.Visibility = Visibility.Visible;
                ButtonGoStep1.Visibility = Visibility.Hidden;
                ButtonGoStep2.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Rebuilds the whole box on each edit. It extracts the typed characters, filters them and
        /// cuts them to 12, inserts the dashes, then pads the rest with the grey mask.
        /// </summary>
        private void TextBoxActivationCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only process text change events when we're in control of the insertions. This avoids processing
            // the changes caused by inserting our own text, which would cause a loop
            if (_activationCodeActive)
            {
                _activationCodeActive = false;

                // Mask removal runs before lowercasing, so only uppercase X is stripped here; an
                // uppercase X the user types is removed together with the mask.
                string s = removeMaskCharacters(GetString(TextBoxActivationCode));
                s = removeInvalidBase32Characters(s.ToLower());
                // For example, pasting 15 valid characters keeps the first 12.
                if (s.Length > 12)
                    s = s.Substring(0, 12);

                // A single removed symbol reported at offset 6 or 11 trims one more character from
                // the end. Deleting only a dash leaves the filtered string unchanged, and the dash
                // would otherwise just be put back below.
                foreach (TextChange tc in e.Changes)
                {
                    if (s.Length > 0 && tc.RemovedLength == 1 && tc.Offset == 6)
                        s = s.Substring(0, s.Length - 1);

                    if (s.Length > 0 && tc.RemovedLength == 1 && tc.Offset == 11)
                        s = s.Substring(0, s.Length - 1);
                }

                // Dashes go in at indexes 4 and 9 once there are enough characters. Twelve
                // characters "abcdefghijkm" become "abcd-efgh-ijkm". Exactly four give "abcd-", so
                // the dash appears as soon as the fourth character is typed.
                StringBuilder sb = new StringBuilder(s);
                if (sb.Length >= 4)
                    sb.Insert(4, "-");
                if (sb.Length >= 9)
                    sb.Insert(9, "-");

                // caretOffset is the length of the typed part with dashes. s1 is that part and s2
                // the remaining mask. For "abcd-", s2 is "XXXX-XXXX" and _code becomes
                // "abcd-XXXX-XXXX".
                int caretOffset = sb.Length;
                string s1 = sb.ToString();
                if (sb.Length < 14)
                    sb.Append("XXXX-XXXX-XXXX".Substring(sb.Length));

                _code = sb.ToString();

                string s2 = "XXXX-XXXX-XXXX".Substring(s1.Length);

                // Replaces the document with one paragraph: a default-coloured run for the typed
                // part followed by a light grey run for the mask.
                TextBoxActivationCode.Document.Blocks.Clear();
                Paragraph p = new Paragraph();
                p.Inlines.Add(new Run(s1));
                p.Inlines.Add(new Run(s2) { Foreground = Brushes.LightGray });
                TextBoxActivationCode.Document.Blocks.Add(p);

                // Setting CaretPosition will put the cursor where you want it.
                TextBoxActivationCode.CaretPosition = TextBoxActivationCode.CaretPosition.GetPositionAtOffset(caretOffset, LogicalDirection.Forward);

                // Re-enabled only after the rewrite and caret move, so the events those raised
                // were skipped.
                _activationCodeActive = true;
            }
        }

        /// <summary>
        /// Reads all text in the document. Trim removes the line break that TextRange reports at
        /// the end of the paragraph.
        /// </summary>
        private string GetString(RichTextBox rtb)
        {
            TextRange tr = new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd);
            return tr.Text.Trim();
        }

        /// <summary>
        /// Strips the mask's uppercase X and the dashes, leaving only what was typed.
        /// </summary>
        private static String removeMaskCharacters(String s)
        {
            s = s.Replace("X", "");
            s = s.Replace("-", "");
            return s;
        }

        /// <summary>
        /// Filters against a 32-character lowercase alphabet. The match is case-sensitive, so
        /// uppercase input is dropped unless lowercased first.
        /// </summary>
        public static string removeInvalidBase32Characters(string s)
        {
            // Keep only the symbols of the base32 alphabet
            return removeCharactersInSet(s, "ybndrfg8ejkmcpqxot1uwisza345h769");
        }

        /// <summary>
        /// Keeps the characters of s that appear in charSet, in their original order, duplicates
        /// included. An empty s gives an empty string.
        /// </summary>
        private static String removeCharactersInSet(String s, String charSet)
        {
            char[] charSetChars = charSet.ToCharArray();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; ++i)
            {
                bool found = false;

                for (int j = 0; j < charSetChars.Length; ++j)
                {
                    if (charSetChars[j] == s[i])
                    {
                        found = true;
                    }
                }

                if (found)
                    sb.Append(s[i]);
            }
            return sb.ToString();
        }
    }
}
