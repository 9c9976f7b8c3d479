/*
 * Hosts the page manager and keeps the application running in the tray. Construction starts the
 * automatic sync, and closing the window or ending the Windows session stops every loaded module.
 * While the window is hidden, the tray icon shows, and clicking it restores the window. A hook on
 * the window's message loop lets any process that registers the same message string bring the
 * window forward.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Automation.Peers;
using FluidKit.Controls;
using System.Runtime.InteropServices;
using Common;

namespace SyncCenter
{
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Created in SetupNotifyIcon and disposed and nulled in OnClosed. ShowTrayIcon checks for
		/// null, so visibility changes after close are ignored.
		/// </summary>
		private System.Windows.Forms.NotifyIcon _notifyIcon;
		private WindowState m_storedWindowState;

		const string UNIQUE_MUTEX_NAME = "MITATOSYNCCENTER";
		/// <summary>
		/// RegisterWindowMessage returns the same id to every process in the session that registers
		/// the same string, so another process can post this id to restore the window.
		/// </summary>
		static readonly int WM_MOVE_TO_TOP = RegisterWindowMessage("WM_MOVE_TO_TOP"+ UNIQUE_MUTEX_NAME);
		[DllImport("user32")]
		private static extern int RegisterWindowMessage(string message);

		public MainWindow()
		{
			this.InitializeComponent();
			this.Closing += (s1, e1) =>
			{
				StopModules();
			};
			Application.Current.SessionEnding += this.Current_SessionEnding;
			// If creating the tray icon or starting the automatic sync throws, the exception is
			// only logged and the window still finishes constructing.
			try
			{
				this.SetupNotifyIcon();
				AutoSync.Instance.Start();
			}
			catch (Exception ex)
			{
				LogFile.Instance.Exception(ex);
			}
		}

		/// <summary>
		/// Stops the modules at logoff or shutdown as well as on a normal window close.
		/// </summary>
		void Current_SessionEnding(object sender, SessionEndingCancelEventArgs e)
		{
			StopModules();
		}

		void StopModules ()
		{
			App.ModuleCollection.StopAll ();
		}

		public PagesManager GetPagesManager()
		{
			return this.MainPageManager;
		}

		private void SetupNotifyIcon()
		{
			// setup notification icon
			this._notifyIcon = new System.Windows.Forms.NotifyIcon();
			// The tooltip and the balloon text get the same string.
			this._notifyIcon.Icon = Properties.Resources.AppIcon;
			this._notifyIcon.Visible = true;
			this._notifyIcon.Text = this._notifyIcon.BalloonTipText = "MitaTo SyncCenter";
			this._notifyIcon.DoubleClick += (object sender, EventArgs args) =>
			{
				this.Show();
				this.WindowState = WindowState.Normal;
			};
			this._notifyIcon.Click += (object sender, EventArgs args) =>
			{
				this.Show();
				this.WindowState = WindowState.Normal;
			};
		}

		protected override void OnClosed(EventArgs e)
		{
			// Disposing removes the icon from the tray. Nulling it makes ShowTrayIcon skip later
			// visibility changes.
			_notifyIcon.Dispose();
			_notifyIcon = null;
			base.OnClosed(e);
		}

		private void OnStateChanged(object sender, EventArgs args)
		{

			// Minimizing hides the window entirely. Any other state is remembered as the one to
			// restore.
			if (this.WindowState == WindowState.Minimized)
			{
				this.Hide();
			}
			else
				m_storedWindowState = WindowState;
		}


		private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs args)
		{
			this.CheckTrayIcon();
		}

		void m_notifyIcon_Click(object sender, EventArgs e)
		{
			Show();
			WindowState = m_storedWindowState;
		}

		private void CheckTrayIcon()
		{
			// The tray icon is visible exactly when the window is not, so the user always has one
			// way back to the window.
			ShowTrayIcon(!this.IsVisible);
		}

		private void ShowTrayIcon(bool show)
		{
			if (_notifyIcon != null)
				this._notifyIcon.Visible = show;
		}
		private void UpdateNotifyText(string s)
		{
		}

		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);
			var source = PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;
			source.AddHook(WndProc);
		}
		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			const int WM_USER = 0x0400;

			// A message of WM_USER + 1 is only logged.
			if (msg == WM_USER + 1)
			{
				LogFile.Instance.Info("Got an exit request windows message");
			}
			else if (msg == WM_MOVE_TO_TOP)
			{
				Show();
				this.WindowState = (System.Windows.WindowState.Normal);
			}
			// handled is never set, so every message also goes on to WPF's normal processing.
			return IntPtr.Zero;
		}


		/// <summary>
		/// Converts device pixels to device-independent units. For example, at a 1.5 scale factor a
		/// point at (150, 300) becomes (100, 200). The window must already have a presentation
		/// source.
		/// </summary>
		static Point RealPixelsToWpf(Window w, Point p)
		{
			PresentationSource source = PresentationSource.FromVisual(w);
			return source.CompositionTarget.TransformFromDevice.Transform(p);
		}

		/// <summary>
		/// Resizes while keeping the centre fixed. For example, going from 400 to 600 wide gives a
		/// delta of 100, so Left moves 100 left and the window grows 100 on each side. Widths are
		/// truncated to int first, so an odd difference loses half a pixel.
		/// </summary>
		public void AnimateWindowSize(double newWidth, double newHeight)
		{
			int deltaWidth = ((int)newWidth - (int)Width) / 2;
			int deltaHeight = ((int)newHeight - (int)Height) / 2;
			Width = newWidth;
			Height = newHeight;
			Left -= deltaWidth;
			Top -= deltaHeight;
		}


	}
}
