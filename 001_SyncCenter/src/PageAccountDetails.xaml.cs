/*
 * Edits the gateway login. The email is pre-filled from the settings and the password field starts
 * blank. On save, both fields must be non-blank. A wait overlay covers the page while a background
 * thread asks the gateway server to check the credentials. The result comes back on the UI thread.
 * On success the credentials are stored and the page returns to the settings page once the prompt
 * is acknowledged. On failure an error prompt is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;

using System.Security;
using System.Security.Cryptography;
using Microsoft.Win32;
using Newtonsoft.Json;
using Common;

namespace SyncCenter
{
	/// <summary>
	/// Interaction logic for PageAccountDetails.xaml
	/// </summary>
	public partial class PageAccountDetails : PageBase, INavigatablePage
	{
		public PageAccountDetails(PagesManager pageManager)
			: base(pageManager)
		{
			this.InitializeComponent();
		}

		public void OnNavigatedTo()
		{
			TextBoxGatewayEmail.Text = AppSettings.Instance.GatewayUsername;
			// The password is cleared on every visit, so a save always needs it typed again.
			TextBoxGatewayPassword.Text = string.Empty;
		}

		private void GoBack()
		{
			pageManager.SwitchPage("pageSettings", TransitionKind.Slide, TransitionDirection.LeftToRight);
		}
		private void OnCredentialCheckCompleted(int errorCode)
		{
			// The wait overlay is removed before either prompt is shown.
			pageManager.DismissForeground();
			if (errorCode == Constants.ERROR_NONE)
			{
				AppSettings.Instance.GatewayUsername = TextBoxGatewayEmail.Text;
				AppSettings.Instance.GatewayPassword = TextBoxGatewayPassword.Text;
				pageManager.PresentPrompt("Email address and password accepted!", false, delegate(int response)
				{
					this.GoBack();
				});
			}
			else
				pageManager.PresentPrompt(Misc.ErrorMessageForCode(errorCode), false, null);
		}
		private void OnButtonCancel(object sender, RoutedEventArgs e)
		{
			GoBack();
		}
		private void OnButtonSave(object sender, RoutedEventArgs e)
		{
			// Whitespace-only input counts as empty, but the untrimmed text is what gets sent and
			// stored.
			if (this.TextBoxGatewayEmail.Text == null || this.TextBoxGatewayEmail.Text.Trim().Length == 0)
			{
				pageManager.PresentPrompt("Please enter an email address", false, null);
				return;
			}

			if (this.TextBoxGatewayPassword.Text == null || this.TextBoxGatewayPassword.Text.Trim().Length == 0)
			{
				pageManager.PresentPrompt("Please enter a password", false, null);
				return;
			}

			WaitControl waitControl = new WaitControl();
			waitControl.UpdateMessage("Checking Login");
			pageManager.PresentInForeground(waitControl);

			// The field values are read here on the UI thread, because the worker thread cannot
			// touch the text boxes.
			string email = TextBoxGatewayEmail.Text;
			string password = TextBoxGatewayPassword.Text;
			string nickname = System.Environment.MachineName;

			Thread thread = new Thread(new ThreadStart(() =>
			{
				int errorCode = GatewayClient.CheckLogin(AppSettings.Instance.GatewayServer, email, password, nickname);
				// Invoke marshals the result back to the UI thread and blocks the worker until the
				// handler finishes.
				this.Dispatcher.Invoke(new System.Action(() =>
				{
					OnCredentialCheckCompleted(errorCode);
				}), null);
			}));
			thread.Name = "HttpThread";
			// A background thread does not keep the process alive if the app exits mid-request.
			thread.IsBackground = true;
			thread.Start();
		}
	}


}
