// Stand-in for the WindowsTaskDialog wrapper of the Vista comctl32 task dialog: a WinForms form with the window
// title, icon, main instruction, content, the custom buttons (as command links or plain buttons) and the common
// buttons. Show returns the id of the button pressed; closing the window returns the Cancel id.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsTaskDialog
{
	public enum TaskDialogIcon
	{
		None,
		Information
	}

	[Flags]
	public enum TaskDialogCommonButtons
	{
		None = 0,
		Cancel = 8
	}

	public class TaskDialogButton
	{
		public TaskDialogButton(int id, string text)
		{
			ButtonId = id;
			ButtonText = text;
		}

		public int ButtonId { get; set; }

		public string ButtonText { get; set; }
	}

	public class TaskDialog
	{
		// The id that Cancel and closing the window return, as Windows' IDCANCEL.
		private const int IdCancel = 2;

		public string WindowTitle { get; set; }
		public TaskDialogIcon MainIcon { get; set; }
		public string MainInstruction { get; set; }
		public string Content { get; set; }
		public bool UseCommandLinks { get; set; }
		public TaskDialogButton[] Buttons { get; set; }
		public TaskDialogCommonButtons CommonButtons { get; set; }
		public int DefaultButton { get; set; }
		/// <summary>Width of the dialog in dialog units, as the comctl32 dialog takes it.</summary>
		public int Width { get; set; }
		public bool PositionRelativeToWindow { get; set; }

		public int Show(IWin32Window owner)
		{
			using (Form form = BuildForm())
			{
				int result = IdCancel;
				foreach (Control c in form.Controls["buttons"].Controls)
				{
					Button b = (Button)c;
					b.Click += (s, e) => { result = (int)b.Tag; form.Close(); };
				}
				if (owner != null) form.ShowDialog(owner);
				else form.ShowDialog();
				return result;
			}
		}

		private Form BuildForm()
		{
			Form form = new Form();
			form.Text = WindowTitle;
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.MinimizeBox = form.MaximizeBox = false;
			form.ShowInTaskbar = false;
			form.StartPosition = PositionRelativeToWindow ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
			// In this stub a Width of 0 gives 360 pixels and each dialog unit counts as two
			// pixels, whereas comctl32 works out an ideal width when given 0.
			int width = Math.Max(Width, 180) * 2;
			form.ClientSize = new Size(width, 10);

			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Name = "buttons";
			buttons.FlowDirection = UseCommandLinks ? FlowDirection.TopDown : FlowDirection.RightToLeft;
			buttons.Dock = DockStyle.Top;
			buttons.AutoSize = true;
			buttons.WrapContents = false;

			Button defaultButton = null;
			foreach (TaskDialogButton tb in Buttons ?? new TaskDialogButton[0])
			{
				// The stub drops single ampersands and turns && into a literal &, so the buttons
				// get no access keys, unlike comctl32, which treats & as a mnemonic.
				Button b = AddButton(buttons, tb.ButtonText.Replace("&&", "\u0001").Replace("&", "").Replace("\u0001", "&"), tb.ButtonId);
				if (UseCommandLinks) b.Width = width - 60;
				if (tb.ButtonId == DefaultButton) defaultButton = b;
			}
			if ((CommonButtons & TaskDialogCommonButtons.Cancel) != 0)
				form.CancelButton = AddButton(buttons, "Cancel", IdCancel);
			// When no button matches DefaultButton this stub sets no default, while comctl32 makes
			// the first button the default.
			if (defaultButton != null) form.AcceptButton = defaultButton;

			Label content = new Label { Text = Content ?? "", Dock = DockStyle.Top, AutoSize = true, MaximumSize = new Size(width - 70, 0), Padding = new Padding(60, 4, 10, 10) };
			Label instruction = new Label { Text = MainInstruction ?? "", Dock = DockStyle.Top, AutoSize = true, MaximumSize = new Size(width - 70, 0), Padding = new Padding(60, 12, 10, 4) };
			instruction.Font = new Font(instruction.Font.FontFamily, instruction.Font.Size * 1.25f, FontStyle.Bold);
			PictureBox icon = new PictureBox { Location = new Point(12, 12), Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.StretchImage, Image = GetIcon() };

			form.Controls.Add(buttons);
			form.Controls.Add(content);
			form.Controls.Add(instruction);
			form.Controls.Add(icon);
			icon.BringToFront();
			form.Load += (s, e) => form.ClientSize = new Size(width, instruction.Height + content.Height + buttons.Height + 8);
			return form;
		}

		private static Button AddButton(FlowLayoutPanel panel, string text, int id)
		{
			Button b = new Button { Text = text, Tag = id, AutoSize = true, Margin = new Padding(8, 4, 8, 4) };
			panel.Controls.Add(b);
			return b;
		}

		private Image GetIcon()
		{
			return MainIcon == TaskDialogIcon.Information ? SystemIcons.Information.ToBitmap() : null;
		}
	}
}
