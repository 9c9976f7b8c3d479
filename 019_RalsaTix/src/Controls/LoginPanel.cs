/*
 * A PIN login screen for a Windows CE device. Digits come from the on-screen keypad or hardware
 * keys, are collected in _pin (at most 10) and shown masked. Enter disables the panel and queues
 * CheckPin on the thread pool. CheckPin passes its result back to the UI thread through Invoke to
 * HandlePinResult, which opens the next form, reports that no PINs exist, or shakes the keypad,
 * and then re-enables the panel. Start must run before anything else, because it stores the menu
 * and delegate that SetMenus and the menu handlers use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using OpenNETCF.Net.NetworkInformation;
using OpenNETCF.Net;
using OpenNETCF.WindowsCE;
using garsaTra.CF.Data;
using garsaTra.CF.Communication;
using garsaTra.CF.Controls;
using garsaTra.CF.Util;
using RalsaTix.Forms;
using garsaTra.CF.Images;
using garsaTra.CF.Gps;
using Microsoft.WindowsCE.Forms;
using System.Threading;

namespace RalsaTix.Controls
{
	public class LoginPanel : ContentControl
	{

		#region Events
		/// <summary>
		/// Carries the lookup result from the worker thread to the UI thread. A null employee means
		/// no match, and haveAnyPins decides between the "no PINs set up" message and the shake
		/// animation.
		/// </summary>
		private class CheckPinEventArgs : EventArgs
		{
			public Employee employee;
			public bool haveAnyPins;
			public CheckPinEventArgs(Employee e, bool haveAnyPins)
			{
				employee = e;
				this.haveAnyPins = haveAnyPins;
			}
		}

		private delegate void MethodInvoker();
		#endregion

		#region Private Fields

		public override string GetId()
		{
			return Id;
		}

		// The guid identifying this content control.
		public const string Id = "B2FDC40E-ED3C-4a97-86F9-A5C928F26768";
		// A flag to indicate if the content control has been activated or deactivated.
		private bool _isActivated = false;
		// A flag to indicate if the content control is closed.
		private bool _isClosed = false;
		// The pin typed.
		private string _pin = "";
		// Menu menu item.
		private MenuItem menuItemMenu;
		// GPS Status menu item.
		private MenuItem menuItemGPSStatus;
		// Content control delegate.
		private ContentControlDelegate _delegate;
		// Main menu.
		private MainMenu _mainMenu;

		// Designer components.
		private System.ComponentModel.IContainer components;
		private Keypad keypad;
		private MaskLabel maskLabel;
		private GpsIndicator gpsIndicator;
		/// <summary>
		/// Drives the gradual erasing of the mask. ResetMask enables it, and OnTimerEraseMaskTick
		/// disables it once _pin is empty.
		/// </summary>
		private System.Windows.Forms.Timer timerEraseMask;

		#endregion

		#region Construction

		// Constructor.
		public LoginPanel()
		{
			// The InitializeComponent() call is required for Windows Forms designer support.
			InitializeComponent();

			// Add any initialize after the InitializeComponent()
			this.Dock = DockStyle.Fill;

			// create the mask control
			maskLabel.Initialize();
		}

		#endregion

		#region Public Methods
		/// <summary>
		/// Stores the menu and delegate first, because SetMenus and the Exit and Back handlers use
		/// them. The GPS driver is opened only when UseGps is set, but OnClosing closes it either
		/// way.
		/// </summary>
		public override void Start(MainMenu mainMenu, ContentControlDelegate contentDelegate)
		{
			_mainMenu = mainMenu;
			_delegate = contentDelegate;
			OnResize();
            AppSettings.Instance.ApplicationName = "PocketClock/GPS";
            AppSettings.Instance.ApplicationId = 1;
            UsageStat.Instance.AppCode = "PCKG";
			if (AppSettings.Instance.UseGps)
			{
				GpsIntermediateDriver.Instance.Open();
			}
			SetMenus();
			Show();
		}

		/// <summary>
		/// Rebuilds the soft-key menus from scratch. When EnableJobClockReader is 0, the left key
		/// is a blank placeholder and Menu contains Exit. Otherwise the left key is Back and Menu
		/// has no Exit item.
		/// </summary>
		private void SetMenus()
		{
			_mainMenu.MenuItems.Clear();

			if (AppSettings.Instance.EnableJobClockReader == 0)
			{
				MenuItem empty = new MenuItem();
				empty.Text = "";
				_mainMenu.MenuItems.Add(empty);

				menuItemMenu = new MenuItem();
				menuItemMenu.Text = "Menu";
				menuItemMenu.Popup += new EventHandler(OnMenuPopup);
				_mainMenu.MenuItems.Add(menuItemMenu);

				MenuItem menuItemExit = new MenuItem();
				menuItemExit.Text = "Exit";
				menuItemExit.Click += new System.EventHandler(this.OnMenuItemExitClick);
				menuItemMenu.MenuItems.Add(menuItemExit);

				MenuItem menuItemAbout = new MenuItem();
				menuItemAbout.Text = "About";
				menuItemAbout.Click += new System.EventHandler(this.OnMenuItemAboutClick);
				menuItemMenu.MenuItems.Add(menuItemAbout);

				menuItemGPSStatus = new MenuItem();
				menuItemGPSStatus.Text = "GPS Status";
				menuItemGPSStatus.Click += new System.EventHandler(this.OnMenuItemGPSStatusClick);
				menuItemMenu.MenuItems.Add(menuItemGPSStatus);

				MenuItem menuItemCheckForUpdate = new MenuItem();
				menuItemCheckForUpdate.Text = "Check For Update";
				menuItemCheckForUpdate.Click += new System.EventHandler(this.OnMenuItemCheckForUpdateClick);
				menuItemMenu.MenuItems.Add(menuItemCheckForUpdate);
			}
			else // AppSettings.Instance.EnableJobClockReader != 0
			{
				MenuItem menuItemBack = new MenuItem();
				menuItemBack.Text = "Back";
				menuItemBack.Click += new System.EventHandler(this.OnMenuItemBackClick);
				_mainMenu.MenuItems.Add(menuItemBack);
				menuItemMenu = new MenuItem();
				menuItemMenu.Text = "Menu";
				menuItemMenu.Popup += new EventHandler(OnMenuPopup);
				_mainMenu.MenuItems.Add(menuItemMenu);
				
				MenuItem menuItemAbout = new MenuItem();
				menuItemAbout.Text = "About";
				menuItemAbout.Click += new System.EventHandler(this.OnMenuItemAboutClick);
				menuItemMenu.MenuItems.Add(menuItemAbout);

				menuItemGPSStatus = new MenuItem();
				menuItemGPSStatus.Text = "GPS Status";
				menuItemGPSStatus.Click += new System.EventHandler(this.OnMenuItemGPSStatusClick);
				menuItemMenu.MenuItems.Add(menuItemGPSStatus);

				MenuItem menuItemCheckForUpdate = new MenuItem();
				menuItemCheckForUpdate.Text = "Check For Update";
				menuItemCheckForUpdate.Click += new System.EventHandler(this.OnMenuItemCheckForUpdateClick);
				menuItemMenu.MenuItems.Add(menuItemCheckForUpdate);
			}
		}

		// Override OnActivated method to receive the activated event.
		public override void OnActivated()
		{
			// Runs before the _isActivated guard, so every activation clears the active employee,
			// even when the panel is already active.
			AppSettings.Instance.SetActiveEmployee(null);

			if (_isActivated)
				return;

			// Show GPS indicator, if GPS enabled, and start listening.
			if (AppSettings.Instance.UseGps && !gpsIndicator.Visible)
				gpsIndicator.Show();
			if (!AppSettings.Instance.UseGps && gpsIndicator.Visible)
				gpsIndicator.Hide();

			// Start listening
			gpsIndicator.DrawAndRefresh();
			// Listening starts whether or not the indicator is visible.
			gpsIndicator.StartListening();

			_isActivated = true;
		}

		// Override OnDeactivated method to receive the deactivated event.
		public override void OnDeactivated()
		{
			if (!_isActivated)
				return;

			gpsIndicator.StopListening();

			_isActivated = false;
		}

		// Override OnClosing method to receive the closing event.
		public override void OnClosing()
		{
			// Makes repeated calls a no-op, because the Exit and Back handlers call this
			// themselves. The driver is therefore closed only once.
			if (_isClosed)
				return;

			gpsIndicator.StopListening();
			GpsIntermediateDriver.Instance.Close();
			_isClosed = true;
		}

		public override void HandleKeyDown(KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Back:
				case Keys.Clear:
					ResetMask();
					break;
				case Keys.Return:
					// When the keypad's Enter key is selected, logging in is started directly
					// instead of pressing that key.
					if (keypad.SelectedKey == NumKey.Enter)
						LogIn();
					else
						keypad.PressSelectedKey();
					break;
				case Keys.Up:
					keypad.SelectKeyInDirection(Keys.Up);
					break;
				case Keys.Down:
					keypad.SelectKeyInDirection(Keys.Down);
					break;
				case Keys.Left:
					keypad.SelectKeyInDirection(Keys.Left);
					break;
				case Keys.Right:
					keypad.SelectKeyInDirection(Keys.Right);
					break;
				case Keys.D0:
				case Keys.NumPad0:
					keypad.PressKey(NumKey.Zero);
					break;
				case Keys.D1:
				case Keys.NumPad1:
					keypad.PressKey(NumKey.One);
					break;
				case Keys.D2:
				case Keys.NumPad2:
					keypad.PressKey(NumKey.Two);
					break;
				case Keys.D3:
				case Keys.NumPad3:
					keypad.PressKey(NumKey.Three);
					break;
				case Keys.D4:
				case Keys.NumPad4:
					keypad.PressKey(NumKey.Four);
					break;
				case Keys.D5:
				case Keys.NumPad5:
					keypad.PressKey(NumKey.Five);
					break;
				case Keys.D6:
				case Keys.NumPad6:
					keypad.PressKey(NumKey.Six);
					break;
				case Keys.D7:
				case Keys.NumPad7:
					keypad.PressKey(NumKey.Seven);
					break;
				case Keys.D8:
				case Keys.NumPad8:
					keypad.PressKey(NumKey.Eight);
					break;
				case Keys.D9:
				case Keys.NumPad9:
					keypad.PressKey(NumKey.Nine);
					break;
				default:
					base.OnKeyDown(e);
					break;
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread queued by LogIn. A SqlCeException is logged and employee
		/// stays null, so the result is still posted and the panel is re-enabled.
		/// </summary>
		private void CheckPin(object state)
		{
			bool haveAnyPins = false;
			Employee employee = null;
			try
			{
				employee = Employee.FetchWithPin(this._pin, out haveAnyPins);
			}
			catch (SqlCeException ex)
			{
				LogFile.Instance.AddException(ex);
			}
			// HandlePinResult touches controls, so it must run on the UI thread. Invoke blocks
			// this worker until the handler returns.
			Invoke(new EventHandler<CheckPinEventArgs>(this.HandlePinResult), new object[] { this, new CheckPinEventArgs(employee, haveAnyPins) });
		}

		private void HandlePinResult(object sender, CheckPinEventArgs e)
		{
			// LastLaunchTime only moves forward. A clock set back leaves it unchanged.
			if (DateTime.Now > AppSettings.Instance.LastLaunchTime)
				AppSettings.Instance.LastLaunchTime = DateTime.Now;

			// Replaces any lookup result with a built-in Admin employee whose mask and permissions
			// have all 16 low bits set. The login therefore succeeds whatever PIN was typed.
			if (AppSettings.Instance.GodMode)
			{
				Employee god = new Employee();
				god.FirstName = "Admin";
				god.LastName = "Admin";
				god.Guid = Guid.Empty;
				god.Language = 0;
				god.ApplicationMask = 0xffff;
				god.Permissions = 0xffff;
				e.employee = god;
			}
			// The active employee is set before the form is chosen. HomePkForm opens when
			// ShowManageForm is true, and the ClockMeInForm singleton opens otherwise.
			if (e.employee != null)
			{
				AppSettings.Instance.SetActiveEmployee(e.employee);
				ClockMeInForm.Instance.UpdateEmployeeSpecifics();
				Form form = null;
				if ((SecurityOption.ShowManageForm()))
					form = new HomePkForm();
				else
					form = ClockMeInForm.Instance;
				// Activities are re-sorted only when the employee's language differs from the last
				// one used, and that language is then recorded.
				if (AppSettings.Instance.EmployeeLanguage != AppSettings.Instance.MostRecentLanguageID)
				{
					// the employee's language differs from the last one used, resort the activities
					DataContext.Instance.SortEntity("Activity");
					AppSettings.Instance.MostRecentLanguageID = AppSettings.Instance.EmployeeLanguage;
				}

				// The form is pushed here only when CheckForTimeChange returns false.
				if (!ClockMeInForm.CheckForTimeChange(form))
					FormStack.Instance.ShowForm(form);

				// reset the pin string and the keypad
				keypad.Reset();
				// On success the PIN is cleared at once instead of through the erase timer, so the
				// next user starts with an empty mask.
				_pin = "";
				maskLabel.Update(_pin);
			}
			else if (!e.haveAnyPins)
			{
				ResetMask();
				MessageBox.Show("Your office has not set up any PocketClock PINs. Contact your office for further instructions.", "PocketClock/GPS");
			}
			else
			{
				// failure
				ResetMask();
				// The shake offsets are +6, -20, +20, -20, +20 and -6 pixels, which sum to 0, so
				// the keypad returns to where it started. The 26 steps of 50 ms block the UI
				// thread for about 1.3 s. The Forms timer cannot tick during this, so the mask
				// erasing started just above visibly runs afterwards.
				keypad.Animating = true;
				for (int i = 0; i <= 4; i += 2)
				{
					keypad.Location = new Point(keypad.Location.X + i, keypad.Location.Y); keypad.Refresh(); Thread.Sleep(50);
				}
				for (int i = 0; i <= 8; i += 2)
				{
					keypad.Location = new Point(keypad.Location.X - i, keypad.Location.Y); keypad.Refresh(); Thread.Sleep(50);
				}
				for (int i = 0; i <= 8; i += 2)
				{
					keypad.Location = new Point(keypad.Location.X + i, keypad.Location.Y); keypad.Refresh(); Thread.Sleep(50);
				}
				for (int i = 0; i <= 8; i += 2)
				{
					keypad.Location = new Point(keypad.Location.X - i, keypad.Location.Y); keypad.Refresh(); Thread.Sleep(50);
				}
				for (int i = 0; i <= 8; i += 2)
				{
					keypad.Location = new Point(keypad.Location.X + i, keypad.Location.Y); keypad.Refresh(); Thread.Sleep(50);
				}
				for (int i = 0; i <= 4; i += 2)
				{
					keypad.Location = new Point(keypad.Location.X - i, keypad.Location.Y); keypad.Refresh(); Thread.Sleep(50);
				}
				keypad.Animating = false;
			}
			// Re-enables the panel after every outcome, pairing with the disable in LogIn.
			Enabled = true;
		}


		

		/// <summary>
		/// The panel is disabled before the work item is queued, so keypad taps cannot change _pin
		/// or start a second lookup while CheckPin reads it.
		/// </summary>
		private void LogIn()
		{
			// disable form while login is attempted
			Enabled = false;
			// queue up the work item
			WaitCallback callback = new WaitCallback(this.CheckPin);
			System.Threading.ThreadPool.QueueUserWorkItem(callback);
		}

		#endregion

		#region Memeber Functions


		/// <summary>
		/// Does not clear at once. The timer removes one character every 75 ms, so a 4-digit PIN is
		/// gone after 4 ticks and the fifth tick stops the timer. Digits typed in the meantime are
		/// erased too.
		/// </summary>
		public void ResetMask()
		{
			timerEraseMask.Enabled = true;
		}

		#endregion

		#region EventHandlers

		// External menu: Exit
		private void OnMenuItemExitClick(object sender, System.EventArgs e)
		{
			// Closing first stops GPS listening and closes the driver before the delegate exits.
			OnClosing();
			_delegate.ContentControlExit();
		}

		private void OnMenuItemBackClick(object sender, System.EventArgs e)
		{
			OnClosing();
			// ApplicationMode is reset before the delegate is told that this control closed.
			AppSettings.Instance.ApplicationMode = 0;
			_delegate.ContentControlClosed(this);
		}

		// External menu: Check for Update
		private void OnMenuItemCheckForUpdateClick(object sender, System.EventArgs e)
		{
			_delegate.ContentControlCheckForUpdate();
		}

		// External menu: About
		private void OnMenuItemAboutClick(object sender, System.EventArgs e)
		{
			AboutForm.ShowAboutBox();
		}

		//External Menu: GPS Status
		private void OnMenuItemGPSStatusClick(object sender, System.EventArgs e)
		{
			FormStack.Instance.ShowForm(new GpsForm());
		}

		// Time to erase the leftmost mask character.
		private void OnTimerEraseMaskTick(object sender, EventArgs e)
		{
			// The timer stops itself once nothing is left, so ResetMask only needs to enable it.
			if (_pin.Length == 0)
			{
				// no chars left, stop the timer
				timerEraseMask.Enabled = false;
				return;
			}
			// remove the leftmost char
			_pin = _pin.Remove(0, 1);
			maskLabel.Update(_pin);
		}

		private void OnMenuPopup(object sender, EventArgs e)
		{
			// Removing and then re-adding the item keeps GPS Status present only when UseGps is
			// set, and never twice. Because Add appends, the item ends up last in the menu after
			// the first popup.
			menuItemMenu.MenuItems.Remove(menuItemGPSStatus);
			if (AppSettings.Instance.UseGps)
				menuItemMenu.MenuItems.Add(menuItemGPSStatus);
		}

		#endregion
		#region overrides
		/// <summary>
		/// Enter and Clear act without touching _pin. Any other key appends its digit only while
		/// fewer than 10 are stored, and the mask is refreshed either way.
		/// </summary>
		private void OnKeyPressed(object sender, KeyPressedArgs e)
		{
			if (e.key == NumKey.Enter)
			{
				LogIn();
				return;
			}
			else if (e.key == NumKey.Clear)
			{
				ResetMask();
				return;
			}

			// 10 digits
			if (_pin.Length >= 10)
				return;

			if (e.key == NumKey.One) _pin += "1";
			if (e.key == NumKey.Two) _pin += "2";
			if (e.key == NumKey.Three) _pin += "3";
			if (e.key == NumKey.Four) _pin += "4";
			if (e.key == NumKey.Five) _pin += "5";
			if (e.key == NumKey.Six) _pin += "6"; 
			if (e.key == NumKey.Seven) _pin += "7";
			if (e.key == NumKey.Eight) _pin += "8";
			if (e.key == NumKey.Nine) _pin += "9";
			if (e.key == NumKey.Zero) _pin += "0";
			maskLabel.Update(_pin);
		}
		/// <summary>
		/// Centers the keypad and places the mask in the space before it. With the designer sizes
		/// (panel 240x257, keypad 210x176), x = 120 - 105 = 15 and y = 128 - 88 = 40, which matches
		/// the designer location. Since 40 is not below the indicator's 24 pixels, no shift
		/// happens.
		/// </summary>
		public override void OnResize()
		{
			int x, y;
			// center the keypad
			x = Bounds.Width / 2 - keypad.Width / 2;
			y = Bounds.Height / 2 - keypad.Height / 2;
			// keep the keypad clear of the GPS indicator
			if ((x < gpsIndicator.Width) && (y < gpsIndicator.Height))
			{
				x = gpsIndicator.Width;
			}
			keypad.Location = new Point(x, y);
			// bound the mask label height
			int hMax = (int)((CurrentAutoScaleDimensions.Height / 96) * 16);
			// we're in landscape mode
			if (Bounds.Height < Bounds.Width)
			{
				// In landscape, the mask is a vertical strip hMax wide and as tall as the keypad,
				// centered in the space to the keypad's left. It is shortened by the indicator's
				// height if it would reach the indicator.
				maskLabel.Width = hMax;
				maskLabel.Height = keypad.Height;
				// vertical centering above gps label
				x = keypad.Location.X / 2 - maskLabel.Width / 2;
				y = keypad.Location.Y;
				if (gpsIndicator.Location.Y < y + maskLabel.Height) // collision
					maskLabel.Height = keypad.Height - gpsIndicator.Height;
				maskLabel.Location = new Point(x, y);
			}
			else
			{
				// as wide as the keypad, centered vertically above it
				maskLabel.Height = hMax;
				maskLabel.Width = keypad.Width;
				// In portrait at 96 dpi, hMax is 16, so with the keypad at y = 40 the mask sits at
				// 40/2 - 16/2 = 12. At 192 dpi hMax becomes 32.
				y = keypad.Location.Y / 2 - maskLabel.Height / 2;
				maskLabel.Location = new Point(keypad.Location.X, y);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}



		#endregion

		#region Component Designer generated code

		/// <summary>
		/// The positions set here are recomputed by OnResize when Start runs. The 75 ms interval
		/// sets the erase speed, and the keypad's KeyPressed event feeds OnKeyPressed.
		/// </summary>
		private void InitializeComponent()
		{
			this.keypad = new Keypad();
			this.maskLabel = new MaskLabel();
			this.gpsIndicator = new GpsIndicator();
			this.timerEraseMask = new System.Windows.Forms.Timer();
			this.SuspendLayout();
			// 
			// keypad
			// 
			this.keypad.BackColor = System.Drawing.SystemColors.Window;
			this.keypad.Location = new System.Drawing.Point(15, 40);
			this.keypad.Name = "keypad";
			this.keypad.Size = new System.Drawing.Size(210, 176);
			this.keypad.TabIndex = 0;
			this.keypad.KeyPressed += new KeyPressedHandler(this.OnKeyPressed);
			// 
			// maskLabel
			// 
			this.maskLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.maskLabel.BackColor = System.Drawing.SystemColors.Window;
			this.maskLabel.Location = new System.Drawing.Point(46, 6);
			this.maskLabel.Name = "maskLabel";
			this.maskLabel.Size = new System.Drawing.Size(150, 25);
			this.maskLabel.TabIndex = 0;
			// 
			// gpsIndicator
			// 
			this.gpsIndicator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.gpsIndicator.BackColor = System.Drawing.SystemColors.Window;
			this.gpsIndicator.Location = new System.Drawing.Point(0, 231);
			this.gpsIndicator.Name = "gpsIndicator";
			this.gpsIndicator.Size = new System.Drawing.Size(24, 24);
			this.gpsIndicator.TabIndex = 0;
			// 
			// timerEraseMask
			// 
			this.timerEraseMask.Interval = 75;
			this.timerEraseMask.Tick += new System.EventHandler(this.OnTimerEraseMaskTick);
			// 
			// LoginPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.maskLabel);
			this.Controls.Add(this.gpsIndicator);
			this.Controls.Add(this.keypad);
			this.Name = "LoginPanel";
			this.Size = new System.Drawing.Size(240, 257);
			this.ResumeLayout(false);
		}

		#endregion
	}

}
