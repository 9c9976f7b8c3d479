/*
 * Shows an available update and, when Install is chosen, downloads the package named by the given
 * VersionInfo into the application's own folder, hands it to the device's CAB installer and exits.
 * The Install handler queues InstallWorker on the thread pool, and every control change goes back
 * to the UI thread through Invoke. DownloadCab streams the file in 1 KB chunks and updates the
 * progress bar from FileSize. Cancel sets _cancel, which the download loop checks after each
 * chunk. Closing the form removes it from FormStack.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using garsaTra.CF.Controls;
using garsaTra.CF.Images;
using garsaTra.CF.Util;

namespace RalsaTix.Forms
{
	public class UpdateForm : Form
	{
		/// <summary>
		/// Parameterless delegate used with Invoke to run anonymous methods on the UI thread.
		/// </summary>
		private delegate void MethodInvoker();
    
		private Version _currentVersion;
		/// <summary>
		/// Written by the Cancel handler on the UI thread and read by the download loop on the
		/// worker thread.
		/// </summary>
		private bool _cancel;
		private VersionInfo _info;
    

		#region UI Code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.MenuItem menuItemInstall;
		private System.Windows.Forms.MenuItem menuItemCancel;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label labelCurrentVersion;
		private System.Windows.Forms.Label labelAvailableVersion;
		private System.Windows.Forms.Panel panelControls;
		private garsaTra.CF.Controls.EPictureBox pictureBoxIcon;
		private System.Windows.Forms.ProgressBar progressBar;
		private EPanel panelContent;
    

		#endregion
    

		/// <summary>
		/// Creates an instance of <see cref="UpdateForm" />.
		/// </summary>
		/// <param name="info">Remote version information.</param>
		public UpdateForm(VersionInfo info)
		{
			// Runs before LoadImages, which draws into pictureBoxIcon and needs it to exist.
			InitializeComponent();
      
			Text = AppSettings.Instance.ApplicationName;

			// Load the images.
			LoadImages();

			_info = info;
			
			_currentVersion = AppSettings.Instance.ApplicationVersion;
		}
    
		private void LoadImages()
		{
			OpenNETCF.Drawing.Imaging.IImage imageDownload = ImageStore.FetchImage("Download.png", Draw.AlphaEnabled);
			pictureBoxIcon.SetIImage(imageDownload, Draw.AlphaEnabled);
		}

		#region Overridden Methods

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Resets _cancel each time the form loads so a download can start.
			_cancel = false;
      
			labelCurrentVersion.Text = _currentVersion.ToString();
			// Requires _info.Version to be non-null.
			labelAvailableVersion.Text = _info.Version.ToString();
		}

		#endregion

		#region UI Methods

		private void DisableUI()
		{      
			menuItemInstall.Enabled = false;
		}
    
		private void EnableUI()
		{      
			menuItemInstall.Enabled = true;
		}

		#endregion
    

		#region Download Methods

		/// <summary>
		/// Returns true only if the whole response was written without cancel or error. Otherwise
		/// it deletes the partial file and returns false. The out filename is the bare local name,
		/// without a directory.
		/// </summary>
		private bool DownloadCab(ref string filename)
		{
			bool result = true;

			filename = GetLocalFileName(_info.Filename);

			// Stores the file next to the executing assembly, taking the local path from its
			// CodeBase URI.
			string path = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath), filename);
      
			FileStream fs = null;
      
			try
			{
				// FileMode.Create overwrites any earlier download with the same name.
				fs = new FileStream(path, FileMode.Create);

				string url = string.Format("{0}/{1}", UpdateChecker.GetUrl(), _info.Filename);

				HttpWebRequest request = (HttpWebRequest) HttpWebRequest.Create(url);
				request.Timeout = 10000;
				request.AllowWriteStreamBuffering = false;

				HttpWebResponse wr = request.GetResponse() as HttpWebResponse;

				try
				{
					Stream responseStream = wr.GetResponseStream();
					byte[] buf = new byte[1024];
					int bytesRead = responseStream.Read(buf, 0, buf.Length);
					MethodInvoker invoker = null;

					int totalRead = 0;
					// Blocks on each Read until data arrives. A read of 0 bytes ends the loop.
					while (bytesRead > 0)
					{
						fs.Write(buf, 0, bytesRead);

						bytesRead = responseStream.Read(buf, 0, buf.Length);
            
						totalRead += bytesRead;

						if (_cancel)
						{
							result = false;
							break;
						}

						// Builds the delegate only once. It captures totalRead, so each Invoke
						// shows the current count.
						if (invoker == null)
						{
							invoker = delegate()
							{
								// Percent of the size given by the server, e.g. 512000 of 1024000
								// bytes gives 50. The result is capped at 100 in case more bytes
								// arrive than expected.
								float progress = ((float) totalRead / (float) _info.FileSize) * 100F;
								progressBar.Value = Math.Min((int) progress, 100);
							};
						}

						Invoke(invoker);
					}

					responseStream.Close();  
					wr.Close();
				}
				finally
				{
					if (wr != null)
						wr.Close();
				}
			}
			catch (Exception ex)
			{
				// A cancel can end the download with an exception. In that case no error is logged
				// or shown.
				if (!_cancel)
				{
					LogFile.Instance.AddException(ex);

					MethodInvoker invoker = delegate()
					{
						MessageBox.Show("An error occurred while downloading the update. Please try again later.", "RalsaTix");
						Close();
					};

					Invoke(invoker);
				}

				result = false;
			}
			finally
			{
				if (fs != null)
					fs.Close();
			}

			if (!result)
			{
				// Delete the file.
				try
				{
					File.Delete(path);
				}
				catch (Exception ex)
				{
					LogFile.Instance.AddException(ex);
				}
			}

			return result;
		}

		/// <summary>
		/// Keeps only the text after the last '\\', '/' or ':', e.g. "cabs/App.cab" becomes
		/// "App.cab". A name with none of these is returned as is, and null stays null.
		/// </summary>
		private static string GetLocalFileName(string name)
		{
			if (name == null)
				return name;

			int index = name.LastIndexOfAny(new char[] { '\\', '/', ':' });
			return index >= 0 ? name.Substring(index + 1) : name;
		}

		/// <summary>
		/// Runs on a thread-pool thread, so the progress bar and menu are changed only through
		/// Invoke.
		/// </summary>
		private void InstallWorker(object state)
		{
			// Change the UI and start the download.
			Invoke(new MethodInvoker(delegate()
			{
				progressBar.Show();
				progressBar.Value = 0;				
				DisableUI();
			}));

			string filename = "";
			bool downloadResult = DownloadCab(ref filename);

			if (!downloadResult)
				return;

			Invoke(new MethodInvoker(delegate()
			{
				EnableUI();
				progressBar.Value = 100;
			}));

			MessageBox.Show("The update was downloaded successfully. Tap OK to exit RalsaTix and install the update.", "RalsaTix");

			ProcessStartInfo psi = new ProcessStartInfo();
			// Quoted so that a path with spaces reaches wceload.exe as one argument. It must name
			// the same path DownloadCab wrote.
			psi.Arguments = string.Format("\"{0}\"", Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath), filename));
			psi.FileName = "\\Windows\\wceload.exe";

			Process.Start(psi);

			// Exits the application after the installer starts.
			Application.Exit();
		}
		#endregion

    
		#region Event Handler

		private void OnMenuItemCancelClick(object sender, EventArgs e)
		{
			_cancel = true;
			Close();
		}
    
		private void OnMenuItemInstallClick(object sender, EventArgs e)
		{
			WaitCallback callback = new WaitCallback(InstallWorker);
			// Runs the download off the UI thread so the form keeps handling Cancel and progress
			// updates.
			ThreadPool.QueueUserWorkItem(callback);
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Removes the form from the shared form stack however it is closed.
			FormStack.Instance.CloseForm(this);

			base.OnClosing (e);
		}

		private void OnPanelContentResize(object sender, EventArgs e)
		{
			// Keeps panelControls centered within panelContent whenever the content area changes
			// size.
			Misc.CenterControl(panelControls, panelContent.Bounds);
		}
		#endregion


		#region UI Resource Cleanup and Initialization

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing) 
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateForm));
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemInstall = new System.Windows.Forms.MenuItem();
			this.menuItemCancel = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.labelCurrentVersion = new System.Windows.Forms.Label();
			this.labelAvailableVersion = new System.Windows.Forms.Label();
			this.panelControls = new System.Windows.Forms.Panel();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.pictureBoxIcon = new garsaTra.CF.Controls.EPictureBox();
			this.panelContent = new garsaTra.CF.Controls.EPanel();
			this.panelControls.SuspendLayout();
			this.panelContent.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.menuItemInstall);
			this.mainMenu.MenuItems.Add(this.menuItemCancel);
			// 
			// menuItemInstall
			// 
			this.menuItemInstall.Text = "Install";
			this.menuItemInstall.Click += new System.EventHandler(this.OnMenuItemInstallClick);
			// 
			// menuItemCancel
			// 
			this.menuItemCancel.Text = "Cancel";
			this.menuItemCancel.Click += new System.EventHandler(this.OnMenuItemCancelClick);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.label1.Location = new System.Drawing.Point(40, 63);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 20);
			this.label1.Text = "Update Available!";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(10, 84);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 18);
			this.label2.Text = "Current Version:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.label2.BackColor = System.Drawing.SystemColors.Window;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(10, 101);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(100, 20);
			this.label3.Text = "New Version:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.label3.BackColor = System.Drawing.SystemColors.Window;
			// 
			// labelCurrentVersion
			// 
			this.labelCurrentVersion.Location = new System.Drawing.Point(115, 84);
			this.labelCurrentVersion.Name = "labelCurrentVersion";
			this.labelCurrentVersion.Size = new System.Drawing.Size(75, 18);
			this.labelCurrentVersion.Text = "0.0.0.0";
			this.labelCurrentVersion.BackColor = System.Drawing.SystemColors.Window;
			// 
			// labelAvailableVersion
			// 
			this.labelAvailableVersion.Location = new System.Drawing.Point(115, 101);
			this.labelAvailableVersion.Name = "labelAvailableVersion";
			this.labelAvailableVersion.Size = new System.Drawing.Size(75, 20);
			this.labelAvailableVersion.Text = "0.0.0.0";
			this.labelAvailableVersion.BackColor = System.Drawing.SystemColors.Window;
			// 
			// panelControls
			// 
			this.panelControls.Controls.Add(this.progressBar);
			this.panelControls.Controls.Add(this.pictureBoxIcon);
			this.panelControls.Controls.Add(this.label1);
			this.panelControls.Controls.Add(this.labelAvailableVersion);
			this.panelControls.Controls.Add(this.label2);
			this.panelControls.Controls.Add(this.label3);
			this.panelControls.Controls.Add(this.labelCurrentVersion);
			this.panelControls.Location = new System.Drawing.Point(23, 53);
			this.panelControls.Name = "panelControls";
			this.panelControls.Size = new System.Drawing.Size(195, 147);
			this.panelControls.BackColor = System.Drawing.SystemColors.Window;
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(10, 123);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(175, 20);
			this.progressBar.Visible = false;
			// 
			// pictureBoxIcon
			// 
			this.pictureBoxIcon.Location = new System.Drawing.Point(75, 6);
			this.pictureBoxIcon.Name = "pictureBoxIcon";
			this.pictureBoxIcon.Size = new System.Drawing.Size(48, 48);
			this.pictureBoxIcon.BackColor = System.Drawing.SystemColors.Window;
			this.pictureBoxIcon.BackColor = System.Drawing.SystemColors.Window;
			// 
			// panelContent
			// 
			this.panelContent.Controls.Add(this.panelControls);
			this.panelContent.Dock = DockStyle.Fill;
			this.panelContent.Location = new System.Drawing.Point(0, 0);
			this.panelContent.Name = "panelContent";
			this.panelContent.Size = new System.Drawing.Size(240, 268);
			this.panelContent.Resize += new System.EventHandler(this.OnPanelContentResize);
			this.panelContent.BackColor = System.Drawing.SystemColors.Window;
			// 
			// AutoUpdateForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.panelContent);
			this.Menu = this.mainMenu;
			this.Name = "AutoUpdateForm";
			this.Text = "Auto-Update";
			this.panelControls.ResumeLayout(false);
			this.panelContent.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
