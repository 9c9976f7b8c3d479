/*
 * Lists the groups of one kind (crews, location, cost code or equipment groups) and opens forms to
 * view, add or reorder them. The constructor picks the wording for the kind. On load, and whenever
 * another form calls back through the update delegate, a background thread starts ReloadData.
 * ReloadData marshals to the UI thread, builds the menus and row template once, then binds the
 * groups fetched for that kind.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

using garsaTra.CF.Data;
using garsaTra.CF.Util;

using Microsoft.WindowsCE.Forms; // for InputPanel

namespace RalsaTix.Forms 
{
	public class GroupListForm : System.Windows.Forms.Form, garsaTra.CF.Util.UpdateDelegate 
	{
		private short _groupKind;

		private MenuItem _menuItemMenu;

		private string _groupText;
		private string _entityText;

		private bool _listIsSetup = false;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mainMenu;
		private garsaTra.CF.Controls.EList list;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		private System.Windows.Forms.Label labelTitle;

		public GroupListForm( short groupKind )
		{
			_groupKind = groupKind;
			InitializeComponent();

			this.Text = AppSettings.Instance.ApplicationName;
			if (components == null) 
            {
                components = new System.ComponentModel.Container();
            }
            components.Add(inputPanel);

			// A kind not listed here leaves both texts null, so the empty-list and order messages
			// format them as blanks and the title stays "Items".
			switch (_groupKind)
			{
				case Group.CrewGroupKind:
					_groupText = "crew";
					_entityText = "employee";
					labelTitle.Text = "Crews";
					break;
				case Group.JobsiteGroupKind:
					_groupText = "group";
					_entityText = "jobsite";
					labelTitle.Text = "Location Groups";
					break;
				case Group.CostCodeGroupKind:
					_groupText = "group";
					_entityText = "cost code";
					labelTitle.Text = "Cost Code Groups";
					break;
				case Group.EquipmentGroupKind:
					_groupText = "group";
					_entityText = "equipment";
					labelTitle.Text = "Equipment Groups";
					break;
			}
		}

		private void SelectItem()
		{
			// A negative index means no row is active, as right after ReloadData resets it to -1,
			// so nothing opens.
			int rowIdx = list.ActiveRowIndex;
			if (rowIdx < 0)
			{
				return;
			}
			
			list.Refresh(); // start rendering new row/bold item right away

			// get group
			ArrayList groups = (ArrayList)list.DataSource;
			// DataSource holds the ArrayList bound in ReloadData, so the active row index maps
			// straight to a Group.
			Group group = (Group)groups[rowIdx];

			// show group detail form
			FormStack.Instance. ShowForm( new GroupDetailForm( this, group.ListTitle, group.Guid, _groupKind, false ) );
		}

		private void OnListRowEntered( object sender, Resco.Controls.AdvancedList.RowEnteredEventArgs e )
		{
			SelectItem();
		}

		/// <summary>
		/// With no rows, the message depends on whether any group of this kind exists: none gives
		/// "Tap Menu, New to create a crew" for crews, otherwise "This crew has no employees". When
		/// there are rows, the message is cleared.
		/// </summary>
		private void SetListEmptyText()
		{
			if (list.DataRows.Count == 0)
			{
				if (GetGroupCount() == 0)
				{
					list.NoItemsMessage = string.Format("Tap Menu, New to create a {0}", _groupText);
				}
				else
				{
					list.NoItemsMessage = string.Format("This {0} has no {1}s", _groupText, _entityText);
				}
			}
			else
			{
				list.NoItemsMessage = "";
			}
		}

		/// <summary>
		/// Starts the reload on a low-priority background thread so this call returns at once;
		/// ReloadData then hands its work back to the UI thread.
		/// </summary>
		private void UpdateForm()
		{
			Thread postResultThread = new Thread( new ThreadStart( ReloadData ) );
			postResultThread.IsBackground = true;
			postResultThread.Priority = ThreadPriority.BelowNormal;
			postResultThread.Start();
		}

		protected override void OnLoad(EventArgs e )
		{
			base.OnLoad(e);

			UpdateForm();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			FormStack.Instance.CloseForm(this);
			base.OnClosing(e);
		}

		public void updateDelegateUpdate(object sender, object obj)
		{
			UpdateForm();
		}

		private delegate void MethodInvoker();
		private void ReloadData()
		{
			// Off the UI thread, the whole method re-runs through Invoke, so the controls and the
			// data fetch below are touched only on the UI thread.
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(delegate
				{
					ReloadData();
				}));
			}
			else
			{
                list.NoItemsMessage = "Loading...";
                list.Refresh();

				// Every reload passes here, but the flag adds the Back and Menu items and the row
				// template just once; without it, each update would duplicate them.
				if (!_listIsSetup)
				{
					MenuItem menuItemBack = new MenuItem();
					menuItemBack.Text = "Back";
					menuItemBack.Click += new EventHandler(OnMenuItemBackClick);
					mainMenu.MenuItems.Add(menuItemBack);

					_menuItemMenu = new MenuItem();
					_menuItemMenu.Text = "Menu";
					mainMenu.MenuItems.Add(_menuItemMenu);

					MenuItem menuItemNew = new MenuItem();
					menuItemNew.Text = "New";
					menuItemNew.Click += new EventHandler(OnMenuItemNewClick);
					_menuItemMenu.MenuItems.Add(menuItemNew);

					MenuItem menuItemOrder = new MenuItem();
					menuItemOrder.Text = "Change Order";
					menuItemOrder.Click += new EventHandler(OnMenuItemChangeOrderClick);
					_menuItemMenu.MenuItems.Add(menuItemOrder);

					// add primary template
					list.AddRowTemplate((short)Resco.Controls.AdvancedList.RowTemplates.eSingleLine,
							(short)Resco.Controls.AdvancedList.RowBoundAttributes.eButton,
							CurrentAutoScaleDimensions.Height, true);

					_listIsSetup = true;
				}

				// set content
				list.DataSource = DataContext.Instance.FetchGroupsWithKind((int)_groupKind);
				list.ActiveRowIndex = -1;

				SetListEmptyText();
			}
		}

		/// <summary>
		/// Fetches the groups of this form's kind again just to count them; a kind outside the four
		/// cases counts as 0.
		/// </summary>
		private int GetGroupCount()
		{
			int count = 0;
			switch (_groupKind)
			{
				case Group.CrewGroupKind:
					count = DataContext.Instance.FetchGroupsWithKind(Group.CrewGroupKind).Count;
					break;
				case Group.JobsiteGroupKind:
					count = DataContext.Instance.FetchGroupsWithKind(Group.JobsiteGroupKind).Count;
					break;
				case Group.CostCodeGroupKind:
					count = DataContext.Instance.FetchGroupsWithKind(Group.CostCodeGroupKind).Count;
					break;
				case Group.EquipmentGroupKind:
					count = DataContext.Instance.FetchGroupsWithKind(Group.EquipmentGroupKind).Count;
					break;
			}
			return count;
		}

		private void OnMenuItemChangeOrderClick(object sender, EventArgs e)
		{
			int count = GetGroupCount();
			// With 0 or 1 group there is nothing to reorder, so a message is shown instead; 2 or
			// more opens the order form.
			if (count <= 1)
			{
				MessageBox.Show(string.Format("Changing the order requires more than one {0}.", _groupText), AppSettings.Instance.ApplicationName);
				return;
			}
			FormStack.Instance.ShowForm( new GroupOrderForm( _groupKind, this ) );
		}

		private void OnMenuItemNewClick(object sender, EventArgs e)
		{
			// When the last sync brought groups, the user is warned that a new one may be
			// overwritten. No aborts, while Yes, the default button, continues.
			if (AppSettings.Instance.LastSyncWithGroups == true)
			{
				DialogResult result = MessageBox.Show( string.Format("This {0} may be overwritten on the next sync. Do you still want to add a {0}?", _groupText),
						AppSettings.Instance.ApplicationName,
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question,
						MessageBoxDefaultButton.Button1 );
				if (result == DialogResult.No)
				{
					return;
				}
			}
		    // The add form gets an empty Guid, the group kind and this form as its update
		    // delegate.
		    FormStack.Instance.ShowForm( new GroupAddForm( Guid.Empty, null, _groupKind, this, null ) );
		}

		private void OnMenuItemBackClick(object sender, EventArgs e)
		{
			Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.list = new garsaTra.CF.Controls.EList();
			this.labelTitle = new System.Windows.Forms.Label();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.labelTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelTitle.Location = new System.Drawing.Point(3, 6);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(236, 18);
			this.labelTitle.Text = "Items";
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// list
			// 
			this.list.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.list.BackColor = System.Drawing.Color.White;
			this.list.DataRows.Clear();
			this.list.DrawTopBorder = true;
			this.list.GridColor = System.Drawing.Color.WhiteSmoke;
			this.list.Location = new System.Drawing.Point(0, 27);
			this.list.Name = "list";
			this.list.NoItemsMessage = "Tap Menu, New to create a group";
			this.list.ScrollbarWidth = 32;
			this.list.Size = new System.Drawing.Size(240, 241);
			this.list.TabIndex = 5;
			this.list.TouchScrolling = true;
			this.list.KeyNavigation = true;
			this.list.RowEntered += new Resco.Controls.AdvancedList.RowEnteredEventHandler(this.OnListRowEntered);
			// 
			// GroupListForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.list);
			this.KeyPreview = true;
			this.Menu = this.mainMenu;
			this.MinimizeBox = false;
			this.Name = "GroupListForm";
			this.Text = "";
			this.ResumeLayout(false);
		}
	}
}
