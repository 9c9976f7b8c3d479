/*
 * Shows a single bitmap in a picture box that keeps a 4:3 shape and is resized each time the form
 * resizes, with a Done menu item that closes the form. Closing also tells FormStack that this form
 * is gone.
 */
namespace RalsaTix.Forms
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using garsaTra.CF.Util;
	
	public class PhotoViewForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		private MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemDone;
		private System.Windows.Forms.PictureBox pictureBox;

		/// <summary>
		/// The caller's bitmap is shown as it is, and the StretchImage mode set in
		/// InitializeComponent scales it to whatever size OnResize gives the box.
		/// </summary>
		public PhotoViewForm(Bitmap bitmap)
		{
			InitializeComponent();

			pictureBox.Image = bitmap;
		}

		//----------------------------------------------------------
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		//----------------------------------------------------------
		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemDone = new System.Windows.Forms.MenuItem();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.menuItemDone);
			// 
			// menuItemDone
			// 
			this.menuItemDone.Text = "Done";
			this.menuItemDone.Click += new System.EventHandler(this.OnMenuItemDoneClick);
			// 
			// pictureBox
			// 
			this.pictureBox.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox.Location = new System.Drawing.Point(0, 3);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(240, 127);
			// 
			// PhotoViewForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.pictureBox);
			this.Menu = this.mainMenu;
			this.Name = "PhotoViewForm";
			this.Resize += new System.EventHandler(this.OnResize);
			this.ResumeLayout(false);

		}

		//----------------------------------------------------------
		private void OnMenuItemDoneClick(object sender, System.EventArgs e)
		{
			Close();
		}
		
		//----------------------------------------------------------
		protected override void OnClosing(CancelEventArgs e)
		{
			// Removes this form from FormStack before the base closing logic runs.
			FormStack.Instance.CloseForm(this);
			base.OnClosing(e);
		}

		//----------------------------------------------------------
		private void OnResize(object sender, System.EventArgs e)
		{
			// Starts from a 320x240 box and shrinks it, keeping the 4:3 ratio, first to fit the
			// width and then to fit the height. For example, a form 240 wide and 268 high gives
			// adjust = 0.75 and a 240x180 box, which already fits the height.
			int w = 320;
			int h = 240;

			if (Width < w)
			{
				double adjust = (double)Width / (double)w;

				w = Width;
				h = (int)(h * adjust);
			}

			if (Height < h)
			{
				double adjust = (double)Height / (double)h;

				h = Height;
				w = (int)(w * adjust);
			}

			pictureBox.Size = new Size(w, h);
			
			// Positions the box within the form's Bounds through Misc.CenterControl, after its
			// final size is set.
			Misc.CenterControl(pictureBox, Bounds);
		}
	}
}
