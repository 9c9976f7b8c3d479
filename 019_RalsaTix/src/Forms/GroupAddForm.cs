/*
 * Asks for a group name and either starts a new group or renames an existing one. A Guid.Empty
 * group guid marks a new group, and Next hands the trimmed name to GroupDetailForm in this form's
 * place. Otherwise the group is renamed and saved, and the update delegate is told its guid.
 */
namespace RalsaTix.Forms
{
	using System;
	using System.Windows.Forms;

	using garsaTra.CF.Data;
	using garsaTra.CF.Util;

	/// <summary>
	/// The name of a group. For a new group (Guid.Empty) Next goes on to GroupDetailForm, where the
	/// members are ticked and the group is saved; for an existing group Done renames it.
	/// </summary>
	public class GroupAddForm : Form
	{
		private Guid _groupGuid;
		private short _groupKind;
		private UpdateDelegate _updateDelegate;

		private MainMenu mainMenu;
		private MenuItem menuItemCancel;
		private MenuItem menuItemNext;
		private Label labelName;
		private TextBox textBoxName;

		public GroupAddForm(Guid groupGuid, string groupName, short groupKind, UpdateDelegate updateDelegate, string newGroupName)
		{
			_groupGuid = groupGuid;
			_groupKind = groupKind;
			_updateDelegate = updateDelegate;
			InitializeComponent();
			this.Text = AppSettings.Instance.ApplicationName;
			// An existing group shows its own name; newGroupName is only the default when no name
			// is passed.
			textBoxName.Text = groupName != null ? groupName : newGroupName;
			if (_groupGuid != Guid.Empty)
			{
				menuItemNext.Text = "Done";
			}
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			FormStack.Instance.CloseForm(this);
			base.OnClosing(e);
		}

		private void OnMenuItemNextClick(object sender, EventArgs e)
		{
			string name = textBoxName.Text.Trim();
			// A name of only spaces trims to empty and is refused, leaving the form open.
			if (name.Length == 0)
			{
				MessageBox.Show("Please enter a name.", AppSettings.Instance.ApplicationName);
				return;
			}

			if (_groupGuid == Guid.Empty)
			{
				FormStack.Instance.SwitchForm(new GroupDetailForm(_updateDelegate, name, Guid.Empty, _groupKind, true));
				return;
			}

			Group group = DataContext.Instance.FetchGroupWithGuid(_groupGuid);
			if (group != null)
			{
				group.Name = name;
				group.Save(null);
			}
			// The delegate is called with the group guid even when no group with that guid was
			// found to rename.
			if (_updateDelegate != null)
			{
				_updateDelegate.updateDelegateUpdate(this, _groupGuid);
			}
			Close();
		}

		private void OnMenuItemCancelClick(object sender, EventArgs e)
		{
			Close();
		}

		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemCancel = new System.Windows.Forms.MenuItem();
			this.menuItemNext = new System.Windows.Forms.MenuItem();
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			this.mainMenu.MenuItems.Add(this.menuItemCancel);
			this.mainMenu.MenuItems.Add(this.menuItemNext);
			this.menuItemCancel.Text = "Cancel";
			this.menuItemCancel.Click += new System.EventHandler(this.OnMenuItemCancelClick);
			this.menuItemNext.Text = "Next";
			this.menuItemNext.Click += new System.EventHandler(this.OnMenuItemNextClick);
			this.labelName.Location = new System.Drawing.Point(3, 10);
			this.labelName.Size = new System.Drawing.Size(234, 18);
			this.labelName.Text = "Name";
			this.textBoxName.Location = new System.Drawing.Point(3, 30);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(234, 21);
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.textBoxName);
			this.Menu = this.mainMenu;
			this.Name = "GroupAddForm";
			this.ResumeLayout(false);
		}
	}
}
