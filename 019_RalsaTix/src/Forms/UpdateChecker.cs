using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using garsaTra.CF.Images;
using garsaTra.CF.Util;

namespace RalsaTix.Forms
{
	/// <summary>
	/// Looks for updates.
	/// </summary>
	public class UpdateChecker
	{
		private bool _silent;
		private WaitForm _waitForm;
		private Form _requestingForm;
    
		/// <summary>
		/// Create an instance of <see cref="UpdateChecker" />.
		/// </summary>
		public UpdateChecker(bool silent, Form requestingForm)
		{
			_silent = silent;
			_requestingForm = requestingForm;
		}
		


		/// <summary>
		/// Gets the URL to the XML file containing the latest version.
		/// </summary>
		public static string GetUrl()
		{
			switch (AppSettings.Instance.ServerKind)
			{
				case ServerKind.Test:
					return "http://downloads.example/WMTest/";
          
				case ServerKind.Development:
					return "http://downloads.example/WMDev/";

				case ServerKind.Custom:
					// The folder of the custom sync server's URL.
					return new Uri(new Uri(AppSettings.Instance.ServerCustomUrl), ".").ToString();

				case ServerKind.Release:
				default:
					return "http://downloads.example/WM/";
			}
		}

				
		/// <summary>
		/// Checks for the latest version of RalsaTix and displays a form
		/// if the latest version is time stamped higher than the current version.
		/// </summary>
		public void Go()
		{
			// Show the wait form.
			if (!_silent)
			{
				_waitForm = new WaitForm("Checking for update...", AppSettings.Instance.ApplicationName);
				FormStack.Instance.ShowForm(_waitForm);
			}
        
			// The check runs off the UI thread. As a background thread it does not keep the
			// process alive if the app exits first.
			Thread thread = new Thread(new ThreadStart(CheckForUpdate));
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// Runs on the worker thread. It always ends in OnUpdateCheckComplete, even when offline or
		/// when the request fails.
		/// </summary>
		private void CheckForUpdate()
		{
			string message = "";
      
			VersionInfo versionInfo = new VersionInfo();
			versionInfo.Silent = _silent;

			if (!Misc.HasNetworkConnection())
			{
				message = Misc.GetErrorMessage(106);
				versionInfo.Error = true;
			}
			else
			{
				try
				{
					string url = string.Format("{0}/Version.xml", GetUrl());
					HttpWebRequest request = (HttpWebRequest) HttpWebRequest.Create(url);
					// The timeout is in milliseconds, so this is 10 seconds.
					request.Timeout = 10000;
					request.AllowWriteStreamBuffering = false;

					HttpWebResponse wr = request.GetResponse() as HttpWebResponse;
					try
					{
						Stream responseStream = wr.GetResponseStream();
						StreamReader reader = new StreamReader(responseStream);
					
						string xml = reader.ReadToEnd();
						responseStream.Close();
						wr.Close();

						ParseXml(xml, ref versionInfo);
					}
					finally
					{
						if (wr != null)
							wr.Close();
					}
				}
				catch (WebException exc)
				{
					LogFile.Instance.AddException(exc);

					message = "Unable to check for an update at this time, try again later";
					versionInfo.Error = true;
				}
				catch (Exception exc)
				{
					LogFile.Instance.AddException(exc);

					message = "Unable to check for an update at this time, try again later";
					// ParseXml may have set Version before it threw. Clearing it skips the version
					// comparison below.
					versionInfo.Version = null;
					versionInfo.Error = true;
				}
			}
      
			// Version is null when offline, on any failure, or when the document has no release
			// element.
			if (versionInfo.Version != null)
			{
				// Semantics:
				// newer version
				// my version >= minimum to run new version
				// my version <= maximum applicable version

				// This determines if a new version is available.

				// Assume false
				bool newerVersion = false;
				// Assume false
				bool isRunnableVersion = false;
				// Assume false
				bool isCurrentVersion = false;
      
				// New version condition
				if (versionInfo.Version > AppSettings.Instance.ApplicationVersion)
					newerVersion = true;

				// Is a valid version to run the new version.
				if (AppSettings.Instance.ApplicationVersion >= versionInfo.MinVersion)
					isRunnableVersion = true;

				// Is a current version if my version isn't too advanced.
				if (AppSettings.Instance.ApplicationVersion <= versionInfo.MaxVersion)
					isCurrentVersion = true;
      
				// If these three conditions pass, display the form.
				if (newerVersion && isRunnableVersion && isCurrentVersion)
				{
					versionInfo.UpdateAvailable = true;
					message = "There is an update available";
				}
				else
					message = "There are no updates available";
			}
      
			// This is called from the worker thread, and the method marshals itself onto the UI
			// thread.
			OnUpdateCheckComplete(versionInfo, message);
		}

		private delegate void MethodInvoker();

		private void OnUpdateCheckComplete(VersionInfo versionInfo, string message)
		{
			// On the worker thread, Invoke re-enters this method on the UI thread. The worker
			// blocks until the UI work finishes.
			if (_requestingForm.InvokeRequired)
			{
				MethodInvoker invoker = delegate()
				{
					OnUpdateCheckComplete(versionInfo, message);
				};

				_requestingForm.Invoke(invoker);
				return;
			}

			// Close the wait form.
			if (_waitForm != null)
				_waitForm.CloseNow();

			// Display the results.
			if (versionInfo.UpdateAvailable)
			{
				UpdateForm form = new UpdateForm(versionInfo);
				FormStack.Instance.ShowForm(form);
			}
			else
			{
				// Only display something if it's not silent.
				if (!versionInfo.Silent)
					MessageBox.Show(message, "RalsaTix");
			}
		}
    
		/// <summary>
		/// The first Read consumes the document's first node. The loop then scans the rest, and a
		/// later release element overwrites an earlier one. A missing version attribute makes the
		/// Version constructor throw, which the caller's general catch handles.
		/// </summary>
		private static void ParseXml(string xml, ref VersionInfo info)
		{
			XmlTextReader reader = new XmlTextReader(new StringReader(xml));
			// With no resolver, external DTDs and entities are never fetched.
			reader.XmlResolver = null;

			if (reader.Read())
			{
				while (reader.Read())
				{
					if (reader.NodeType != XmlNodeType.Element)
						continue;

					switch (reader.Name)
					{
						case "release":
							info.Version = new Version(reader.GetAttribute("version", ""));
							info.MinVersion = new Version(reader.GetAttribute("minversion", ""));
							info.MaxVersion = new Version(reader.GetAttribute("maxversion", ""));
							info.FileSize = int.Parse(reader.GetAttribute("filesize", ""));
							info.Filename = reader.GetAttribute("filename", "");
							break;
					}
				}
			}
		}
	}
}
