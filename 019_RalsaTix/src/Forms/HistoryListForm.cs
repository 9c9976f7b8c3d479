/*
 * Shows the stored time records in a scrollable list, either all of them or only those for one
 * employee, location, activity, equipment item or group, and opens a detail form for the row the
 * user enters. On load the filter is reset to all records and ReloadData runs on a background
 * thread, which reruns itself on the UI thread through Invoke before it touches any control. The
 * filter button opens a ChooserForm with this form as its delegate, and OnChooserSelectionComplete
 * stores the choice in the _filter fields, which SetListEmptyText and ReloadData both read. Other
 * forms call updateDelegateUpdate to ask for a reload, and can name a row to make active.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Threading;

using garsaTra.CF.Controls;
using garsaTra.CF.Data;
using garsaTra.CF.Images;
using garsaTra.CF.Util;

using Microsoft.WindowsCE.Forms;

using OpenNETCF.Drawing;
using OpenNETCF.Drawing.Imaging;


namespace RalsaTix.Forms
{
	public class HistoryListForm : Form, UpdateDelegate, ChooserDelegate
	{
		private delegate void MethodInvoker();
		
		/// <summary>
		/// Indexes into both image lists, in the order LoadListImages adds In, InSent, Out and
		/// OutSent; changing either order alone gives rows the wrong icons.
		/// </summary>
		private const int IMAGE_INDEX_GO_UNSENT = 0;
		private const int IMAGE_INDEX_GO_SENT = 1;
		private const int IMAGE_INDEX_STOP_UNSENT = 2;
		private const int IMAGE_INDEX_STOP_SENT = 3;

		private IContainer components;
		private MainMenu mainMenu;
		private EList list;
		private InputPanel inputPanel;
		private EButton buttonFilter;

		/// <summary>
		/// Holds Constants.GUID_ALL when there is no filter, otherwise the guid of the chosen
		/// entity or group; _filterKind is -1 when unfiltered and 1 to 4 otherwise.
		/// </summary>
		private Guid _filterGuid;
		private string _filterName;
		private bool _filterIsGroup;
		private short _filterKind;
		/// <summary>
		/// Set by the first SetupList call so the Back menu item, the row template and the images
		/// are added only once per form.
		/// </summary>
		private bool _listIsSetup;

		/// <summary>
		/// Filter-button icons, each fetched on first use in OnChooserSelectionComplete and reused
		/// on later selections.
		/// </summary>
		private IImage _imageEmployee;
		private IImage _imageJobsite;
		private IImage _imageActivity;
		private IImage _imageEquipment;
		private IImage _imageCrew;
		private IImage _imageJobsiteGroup;
		private IImage _imageActivityGroup;
		private IImage _imageEquipmentGroup;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.mainMenu = new MainMenu();
			this.list = new EList();
			this.inputPanel = new InputPanel(this.components);
			this.buttonFilter = new EButton();
			this.SuspendLayout();

			this.list.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
			this.list.BackColor = Color.White;
			this.list.DataRows.Clear();
			this.list.DrawBottomBorder = false;
			this.list.DrawTopBorder = true;
			this.list.GridColor = Color.WhiteSmoke;
			this.list.Location = new Point(0, 40);
			this.list.Name = "list";
			this.list.NoItemsMessage = "There are no time records";
			this.list.ScrollbarWidth = 32;
			this.list.SelectedTemplateIndex = 1;
			this.list.Size = new Size(240, 228);
			this.list.TabIndex = 0;
			this.list.TouchScrolling = true;
			this.list.KeyNavigation = true;
			this.list.RowEntered += new Resco.Controls.AdvancedList.RowEnteredEventHandler(this.OnListRowEntered);

			this.buttonFilter.BorderColor = SystemColors.WindowFrame;
			this.buttonFilter.DrawBorder = true;
			this.buttonFilter.FillColor = Color.White;
			this.buttonFilter.ImageAlignment = ContentAlignment.TopLeft;
			this.buttonFilter.Location = new Point(2, 2);
			this.buttonFilter.Name = "buttonFilter";
			this.buttonFilter.PushButtonStyle = false;
			this.buttonFilter.Size = new Size(84, 36);
			this.buttonFilter.SquareBorder = false;
			this.buttonFilter.TabIndex = 24;
			this.buttonFilter.TabStop = false;
			this.buttonFilter.Click += new EventHandler(this.OnButtonFilterClick);

			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = SystemColors.Control;
			this.ClientSize = new Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.list);
			this.Controls.Add(this.buttonFilter);
			this.KeyPreview = true;
			this.Menu = this.mainMenu;
			this.MinimizeBox = false;
			this.Name = "HistoryListForm";
			this.Text = "";
			this.ResumeLayout(false);
		}

		public HistoryListForm()
		{
			InitializeComponent();

			Text = AppSettings.Instance.ApplicationName;

			if (components == null) {
				components = new Container();
			}

			components.Add(inputPanel);

			// Initial text on filter button
			this.buttonFilter.UpdateLabel("All Time Records");
		}

		/// <summary>
		/// Builds two image lists, one blended onto template 0's background and one onto template
		/// 1's, so each icon matches the row's normal or selected colour. Both lists must get the
		/// same four images in the same order, because a row's ListImageIndex is used in both. It
		/// reads templates 0 and 1, so SetupList calls it after AddRowTemplate.
		/// </summary>
		private void LoadListImages()
		{
			var imageListNormal = new ImageList();
			imageListNormal.ImageSize = new Size(this.list.ImageSize, this.list.ImageSize);
			this.list.ImageCellNormal.ImageList = imageListNormal;
			var imageListSelected = new ImageList();
			imageListSelected.ImageSize = new Size(this.list.ImageSize, this.list.ImageSize);
			this.list.ImageCellSelected.ImageList = imageListSelected;
			IImage imageIn = ImageStore.FetchImage("In.png", Draw.AlphaEnabled);
			imageListNormal.Images.Add((Image) Draw.CreateBitmap(imageIn, this.list.ImageSize,
				this.list.Templates[0].BackColor, Draw.AlphaEnabled));
			imageListSelected.Images.Add((Image) Draw.CreateBitmap(imageIn, this.list.ImageSize,
				this.list.Templates[1].BackColor, Draw.AlphaEnabled));

			imageIn = ImageStore.FetchImage("InSent.png", Draw.AlphaEnabled);
			imageListNormal.Images.Add((Image) Draw.CreateBitmap(imageIn, this.list.ImageSize,
				this.list.Templates[0].BackColor, Draw.AlphaEnabled));
			imageListSelected.Images.Add((Image) Draw.CreateBitmap(imageIn, this.list.ImageSize,
				this.list.Templates[1].BackColor, Draw.AlphaEnabled));

			IImage imageOut = ImageStore.FetchImage("Out.png", Draw.AlphaEnabled);
			imageListNormal.Images.Add((Image) Draw.CreateBitmap(imageOut, this.list.ImageSize,
				this.list.Templates[0].BackColor, Draw.AlphaEnabled));
			imageListSelected.Images.Add((Image) Draw.CreateBitmap(imageOut, this.list.ImageSize,
				this.list.Templates[1].BackColor, Draw.AlphaEnabled));

			imageOut = ImageStore.FetchImage("OutSent.png", Draw.AlphaEnabled);
			imageListNormal.Images.Add((Image) Draw.CreateBitmap(imageOut, this.list.ImageSize,
				this.list.Templates[0].BackColor, Draw.AlphaEnabled));
			imageListSelected.Images.Add((Image) Draw.CreateBitmap(imageOut, this.list.ImageSize,
				this.list.Templates[1].BackColor, Draw.AlphaEnabled));
		}

		protected override void OnLoad(EventArgs e)
		{
			// The form always opens unfiltered, whatever filter a previous instance used.
			_filterGuid = Constants.GUID_ALL;
			_filterName = "All Time Records";
			_filterIsGroup = false;
			_filterKind = -1;

			// Below-normal priority lets the form appear before the data loads, and IsBackground
			// keeps the thread from holding the process open.
			var backgroundThread = new Thread(ReloadData) { IsBackground = true, Priority = ThreadPriority.BelowNormal };
			backgroundThread.Start();

			base.OnLoad(e);
		}

		/// <summary>
		/// Called by ChooserForm when the user makes a choice. An all-empty selection resets to all
		/// records. Otherwise the first non-empty guid wins in this order: group, employee,
		/// jobsite, activity, equipment. Example: a selection with both JobsiteGuid and
		/// ActivityGuid set filters by jobsite, with _filterKind 2.
		/// </summary>
		public void OnChooserSelectionComplete(ChooserSelection selection)
		{
			IImage filterImage = null;
			if (selection.EmployeeGuid == Guid.Empty &&
				selection.JobsiteGuid == Guid.Empty &&
				selection.ActivityGuid == Guid.Empty &&
				selection.EquipmentGuid == Guid.Empty &&
				selection.GroupGuid == Guid.Empty) {
				_filterGuid = Constants.GUID_ALL;
				_filterName = "All Time Records";
				_filterIsGroup = false;
				_filterKind = -1;
			} else {
				if (selection.GroupGuid != Guid.Empty) {
					_filterGuid = selection.GroupGuid;
					_filterName = selection.GroupName;
					_filterKind = selection.GroupKind;
					_filterIsGroup = true;
					// Group kinds 1 to 4 pick the crew, jobsite group, activity group and
					// equipment group icons; any other kind leaves filterImage null.
					switch (_filterKind) {
						case 1:
							if (_imageCrew == null) {
								_imageCrew = ImageStore.FetchImage("Crew.png", Draw.AlphaEnabled);
							}
							filterImage = _imageCrew;
							break;
						case 2:
							if (_imageJobsiteGroup == null) {
								_imageJobsiteGroup = ImageStore.FetchImage("JobsiteGroup.png", Draw.AlphaEnabled);
							}
							filterImage = _imageJobsiteGroup;
							break;
						case 3:
							if (_imageActivityGroup == null) {
								_imageActivityGroup = ImageStore.FetchImage("ActivityGroup.png", Draw.AlphaEnabled);
							}
							filterImage = _imageActivityGroup;
							break;
						case 4:
							if (_imageEquipmentGroup == null) {
								_imageEquipmentGroup = ImageStore.FetchImage("EquipmentGroup.png", Draw.AlphaEnabled);
							}
							filterImage = _imageEquipmentGroup;
							break;
					}
				} else if (selection.EmployeeGuid != Guid.Empty) {
					_filterKind = 1;
					_filterGuid = selection.EmployeeGuid;
					_filterName = selection.EmployeeName;
					_filterIsGroup = false;
					if (_imageEmployee == null) {
						_imageEmployee = ImageStore.FetchImage("Employee.png", Draw.AlphaEnabled);
					}
					filterImage = _imageEmployee;
				} else if (selection.JobsiteGuid != Guid.Empty) {
					_filterKind = 2;
					_filterGuid = selection.JobsiteGuid;
					_filterName = selection.JobsiteName;
					_filterIsGroup = false;
					if (_imageJobsite == null) {
						_imageJobsite = ImageStore.FetchImage("Jobsite.png", Draw.AlphaEnabled);
					}
					filterImage = _imageJobsite;
				} else if (selection.ActivityGuid != Guid.Empty) {
					_filterKind = 3;
					_filterGuid = selection.ActivityGuid;
					_filterName = selection.ActivityName;
					_filterIsGroup = false;
					if (_imageActivity == null) {
						_imageActivity = ImageStore.FetchImage("Activity.png", Draw.AlphaEnabled);
					}
					filterImage = _imageActivity;
				} else if (selection.EquipmentGuid != Guid.Empty) {
					_filterKind = 4;
					_filterGuid = selection.EquipmentGuid;
					_filterName = selection.EquipmentName;
					_filterIsGroup = false;
					if (_imageEquipment == null) {
						_imageEquipment = ImageStore.FetchImage("Equipment.png", Draw.AlphaEnabled);
					}
					filterImage = _imageEquipment;
				}

			}

			// Refresh repaints the button now, because the ReloadData call below runs on this same
			// thread and would otherwise delay the repaint.
			this.buttonFilter.SetIImage(filterImage, Draw.AlphaEnabled);
			this.buttonFilter.ResetImages();
			this.buttonFilter.UpdateLabel(_filterName);
			this.buttonFilter.Refresh();

			// Guid.Empty asks ReloadData to restore the row that was active before the reload.
			ReloadData(Guid.Empty);
		}

		/// <summary>
		/// A null obj keeps the previously active row; otherwise obj must be a boxed Guid naming
		/// the row to make active, and any other type throws InvalidCastException at the unboxing
		/// cast.
		/// </summary>
		public void updateDelegateUpdate(object sender, object obj)
		{
			if (obj == null) {
				ReloadData(Guid.Empty);
			} else {
				ReloadData((Guid) obj);
			}
		}

		/// <summary>
		/// Example: _filterKind 3 with _filterIsGroup false gives "No time records for this cost
		/// code"; kind -1, or any kind not listed, keeps the generic message.
		/// </summary>
		private void SetListEmptyText()
		{
			string event_name_singular = null;
			switch (_filterKind) {
				case 1:
					if (_filterIsGroup) {
						event_name_singular = "crew";
					} else {
						event_name_singular = "employee";
					}
					break;
				case 2:
					if (_filterIsGroup) {
						event_name_singular = "group";
					} else {
						event_name_singular = "location";
					}
					break;
				case 3:
					if (_filterIsGroup) {
						event_name_singular = "group";
					} else {
						event_name_singular = "cost code";
					}
					break;
				case 4:
					if (_filterIsGroup) {
						event_name_singular = "group";
					} else {
						event_name_singular = "equipment";
					}
					break;
			}
			if (event_name_singular == null) {
				list.NoItemsMessage = "There are no time records";
			} else {
				list.NoItemsMessage = string.Format("No time records for this {0}",
					event_name_singular);
			}
		}

		/// <summary>
		/// An EmployeeShow of 1 or 2 adds an identifying subtitle line, so rows use three lines and
		/// the date moves to the third.
		/// </summary>
		private static bool ShowIdNumber()
		{
			return AppSettings.Instance.EmployeeShow == 2 || AppSettings.Instance.EmployeeShow == 1;
		}

		/// <summary>
		/// Sets "Loading..." at once so the user sees it during the load. SetListEmptyText then
		/// replaces it, and the list shows that message only when no rows are loaded.
		/// </summary>
		private void SetupList()
		{
			list.NoItemsMessage = "Loading...";
			list.Refresh();

			if (!_listIsSetup) {

				var menuItem = new MenuItem();
				menuItem.Text = "Back";
				menuItem.Click += new EventHandler(OnMenuItemBackClick);
				mainMenu.MenuItems.Add(menuItem);

				short listItemLines;
				if (ShowIdNumber()) {
					listItemLines = 3;
				} else {
					listItemLines = 2;
				}
				// The line count is fixed at first setup, so a later change to EmployeeShow
				// changes the row height only in a new form.
				list.AddRowTemplate(1, listItemLines, CurrentAutoScaleDimensions.Height, true);
				LoadListImages();

				_listIsSetup = true;
			}

			SetListEmptyText();
		}

		/// <summary>
		/// Parameterless overload so it can serve as the ThreadStart for the background thread in
		/// OnLoad.
		/// </summary>
		private void ReloadData()
		{
			ReloadData(Guid.Empty);
		}

		private void ReloadData(Guid activeGuid)
		{
			// Controls may only be touched on the UI thread, so a call from another thread reruns
			// itself there through a synchronous Invoke and then returns.
			if (InvokeRequired) {
				MethodInvoker mi_invoke = delegate {
					ReloadData(activeGuid);
				};
				Invoke(mi_invoke);
				return;
			}

			SetupList();

			// Saved before DataSource is replaced so RestoreActiveGuid can reselect the same
			// record afterwards.
			list.RememberActiveGuid();

			// One ListItem is filled for every row; because it is a struct, each Add boxes a
			// separate copy into listItems.
			ListItem item = new ListItem();
			var listItems = new ArrayList();
			Group group = null;
			if (_filterIsGroup) {
				group = DataContext.Instance.FetchGroupWithGuid(_filterGuid);
			}
			ArrayList knownEvents = DataContext.Instance.FetchEntity("KnownEvent");
			for (int i = 0; i < knownEvents.Count; i++) {
				KnownEvent knownEvent = (KnownEvent) knownEvents[i];
				if (group != null) {
					// Group filter: the event's entity for the filter kind must be in the group,
					// or the event is skipped; for kind 4 the event's whole equipment guid
					// collection is passed.
					if ((_filterKind == 1 && !group.HasBasicEntity(knownEvent.EmployeeGuid)) ||
						(_filterKind == 2 && !group.HasBasicEntity(knownEvent.JobsiteGuid)) ||
						(_filterKind == 3 && !group.HasBasicEntity(knownEvent.ActivityGuid)) ||
						(_filterKind == 4 && !group.HasBasicEntity(knownEvent.EquipmentGuids))) {
						continue;
					}
				} else if (_filterGuid != Constants.GUID_ALL) {
					// Single-entity filter: the event's guid for the filter kind must equal
					// _filterGuid. Equipment is tested on its own below because an event holds a
					// collection of equipment guids.
					if ((_filterKind == 1 && _filterGuid != knownEvent.EmployeeGuid) ||
						(_filterKind == 2 && _filterGuid != knownEvent.JobsiteGuid) ||
						(_filterKind == 3 && _filterGuid != knownEvent.ActivityGuid)) {
						continue;
					}
					try {
						if (_filterKind == 4 && !knownEvent.EquipmentGuids.Contains(_filterGuid)) {
							continue;
						}
					} catch (Exception) {
						continue;
					}
				}
				item.Guid = knownEvent.Guid;
				string dateTime = DateTimeHelper.NiceDateTime(knownEvent.TouchDate);
				// Under a single-entity filter each row names the location; unfiltered or
				// group-filtered rows name the employee.
				if (!_filterIsGroup && _filterGuid != Constants.GUID_ALL) {
					Jobsite jobsite = null;
					if (knownEvent.JobsiteGuid != Guid.Empty) {
						jobsite = (Jobsite) DataContext.Instance.FetchEntityWithGuid("Jobsite", knownEvent.JobsiteGuid);
					}
					if (jobsite != null) {
						item.ListTitle = jobsite.ListTitle;
						// With ID display on, the entity's subtitle takes line two and the date
						// moves to line three, matching the three-line template.
						if (ShowIdNumber()) {
							item.ListSubtitle = jobsite.ListSubtitle;
							item.ListDetail1 = dateTime;
						}  else {
							item.ListSubtitle = dateTime;
							item.ListDetail1 = null;
						}
					} else {
						item.ListTitle = "(location not known)";
						item.ListSubtitle = dateTime;
						item.ListDetail1 = null;
					}
				} else {
					Employee employee = null;
					if (knownEvent.EmployeeGuid != Guid.Empty) {
						employee = (Employee) DataContext.Instance.FetchEntityWithGuid("Employee", knownEvent.EmployeeGuid);
					}
					if (employee != null) {
						item.ListTitle = employee.ListTitle;
						if (ShowIdNumber()) {
							item.ListSubtitle = employee.ListSubtitle;
							item.ListDetail1 = dateTime;
						} else {
							item.ListSubtitle = dateTime;
							item.ListDetail1 = null;
						}
					} else {
						item.ListTitle = "(employee not known)";
						item.ListSubtitle = DateTimeHelper.NiceDateTime(knownEvent.TouchDate); ;
						item.ListDetail1 = null;
					}
				}
				// No activity gives -1, meaning no icon. A clock-out gets a stop icon and any
				// other activity a go icon, each in the sent or unsent variant chosen by IsSent.
				if (knownEvent.ActivityGuid == Guid.Empty) {
					item.ListImageIndex = -1;
				}
				else if (knownEvent.ActivityGuid == Constants.GUID_CLOCK_OUT) {
					if (knownEvent.IsSent()) {
						item.ListImageIndex = IMAGE_INDEX_STOP_SENT;
					} else {
						item.ListImageIndex = IMAGE_INDEX_STOP_UNSENT;
					}
				} else {
					if (knownEvent.IsSent()) {
						item.ListImageIndex = IMAGE_INDEX_GO_SENT;
					} else {
						item.ListImageIndex = IMAGE_INDEX_GO_UNSENT;
					}
				}
				listItems.Add(item);
			}
			list.DataSource = listItems;

			// Reset the active guid in the list
			if (activeGuid != Guid.Empty) {
				// A guid passed in by the caller takes priority over the row remembered before the
				// reload.
				list.SetActiveGuid(activeGuid);
			} else {
				list.RestoreActiveGuid();
			}
		}

		/// <summary>
		/// Opens HistoryDetailForm for the active row, and does nothing if no row is active or the
		/// record can no longer be fetched. The row index is used directly in the ArrayList that
		/// ReloadData set as DataSource.
		/// </summary>
		private void SelectItem()
		{
			if (list.ActiveRowIndex < 0) {
				return;
			}
			var listItems = (ArrayList) list.DataSource;
			var item = (ListItem) listItems[list.ActiveRowIndex];
			var guid = item.Guid;

			KnownEvent knownEvent = KnownEvent.Get(guid);
			if (knownEvent == null) {
				return;
			}

			var form = new HistoryDetailForm(knownEvent, this, false);
			FormStack.Instance.ShowForm(form);
		}

		private void OnListRowEntered(object sender, Resco.Controls.AdvancedList.RowEnteredEventArgs e)
		{
			SelectItem();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Removes this form from FormStack whenever it closes, whether through Back or any
			// other way.
			FormStack.Instance.CloseForm(this);
			base.OnClosing(e);
		}

		private void OnMenuItemBackClick(object sender, EventArgs e)
		{
			Close();
		}

		private void OnButtonFilterClick(object sender, EventArgs e)
		{
			// The chooser reports back through OnChooserSelectionComplete because this form is its
			// delegate; AllowChooseGroup lets a group be picked as the filter.
			var form = new ChooserForm();
			form.Delegate = this;
			form.AddStep(10);
			form.AllowChooseGroup = true;
			FormStack.Instance.ShowForm(form);
		}

		/// <summary>
		/// Row data handed to the list through DataSource; ListImageIndex indexes both image lists,
		/// or is -1 for no icon.
		/// </summary>
		private struct ListItem : IGuid
		{
			public Guid Guid { get; set; }
			public int ListImageIndex { get; set; }
			public string ListTitle { get; set; }
			public string ListSubtitle { get; set; }
			public string ListDetail1 { get; set; }
		}
	}
}
