/*
 * Wraps a labelled combo box with optional Add and Edit buttons. The combo lists rows of an
 * ISelectionList entity's DataTable and tracks the selected row by GUID. DataBind or the Entity
 * setter stores the display and value columns, then LoadEntityList binds the combo to the table's
 * default view and reapplies the remembered GUID through SetSelectedEntityType. The _changeFire
 * flag gates SelectedItemChanged and the Changed flag, and code that selects without wanting the
 * event lowers it for the call and restores it afterwards. Layout properties move the label
 * between above and left and show or hide the button panel.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using garsaTra.Common;

namespace garsaTra.Controls
{
    public partial class SelectionList : UserControl
    {
        #region Constructors...
        /// <summary>
        /// Handlers are wired after InitializeComponent because the child controls exist only from
        /// then on; the two layout calls then apply the current label position and button set.
        /// </summary>
        public SelectionList()
        {
            InitializeComponent();
            cbExpenseType.KeyDown += new KeyEventHandler(cbExpenseType_KeyDown);
            cbExpenseType.DropDown += new EventHandler(cbExpenseType_DropDown);
            cbExpenseType.DropDownClosed += new EventHandler(cbExpenseType_DropDownClosed);
            cbExpenseType.SelectedIndexChanged += new EventHandler(cbEntityType_SelectedIndexChanged);
            this.btnAdd.Click += new EventHandler(btnAdd_Click);
            this.btnEdit.Click += new EventHandler(btnEdit_Click);
            // Adjust the layout of the control initially as per the state
            SetLabelPosition();
            SetVisibleButtons();
        }

        
        #endregion

        #region Members...
        /// <summary>
        /// Default width of the left label panel when the label sits to the left; LabelWidth
        /// overrides it.
        /// </summary>
        private int _labelWidth = 40;
        private ISelectionList _entity;
        /// <summary>
        /// The GUID the caller asked to select; it is reapplied after every reload of the list, and
        /// Guid.Empty means select the first item.
        /// </summary>
        private Guid _selectedEntityGUID = Guid.Empty;
        private string _valueMember = string.Empty;
        private string _displayMember = string.Empty;
        private SelectionListLabelPosition _labelPosition;
        /// <summary>
        /// When false, SelectedIndexChanged neither marks the control changed nor raises
        /// SelectedItemChanged; every method that lowers it saves and restores the earlier value.
        /// </summary>
        private bool _changeFire = true;
        private ISelectionListEditAddForm _selListForm;
        private Image _addImage;
        private Image _editImage;
        private string _addTooltip = string.Empty;
        private string _editTooltip = string.Empty;
        private SelectionListButtons _visibleButtons;

        /// <summary>
        /// True while the drop-down list is open, so that typing can close it.
        /// </summary>
        private bool _dropped = false;
        /// <summary>
        /// Set when a selection change passes the _changeFire gate, cleared on each load and
        /// DataBind, and exposed through Changed.
        /// </summary>
        private bool _changed = false;
        #endregion

        #region Events...
        public event EventHandler SelectedItemChanged;
        public event EventHandler AddClicked;
        public event EventHandler EditClicked;
        #endregion

        #region Methods...
        /// <summary>
        /// Reloads the entity's data and rebinds the combo to it; with no entity nothing is bound,
        /// but the Changed flag is still reset.
        /// </summary>
        public void LoadEntityList()
        {
            if (!this.DesignMode)
            {
                if (_entity != null)
                {
                    _entity.Dispose();
                    _entity.LoadSelectionList();
                    // Binding to the DefaultView means a RowFilter set by SetSelectedEntityGUID
                    // also limits the items shown here.
                    cbExpenseType.DataSource = _entity.DataTable.DefaultView;
                    cbExpenseType.ValueMember = _valueMember;
                    cbExpenseType.DisplayMember = _displayMember;
                    DataTable dt = _entity.DataTable;
                    // Expects a row whose value column equals the empty GUID, otherwise indexing
                    // the result throws; that row's display text becomes <None>, so Guid.Empty
                    // appears as a selectable no-selection entry.
                    dt.Select(string.Format("{0} = '{1}'", _valueMember, Guid.Empty.ToString()))[0][_displayMember] = "<None>";
                    // Reapplies the remembered GUID to the freshly bound list.
                    SetSelectedEntityType();
                }
                this._changed = false;
            }
        }

        /// <summary>
        /// True when a list item is selected or the text is empty; false when the user typed text
        /// that matches no item, e.g. "Fod" with no such entry leaves SelectedItem null while the
        /// text is non-empty.
        /// </summary>
        public bool ValidSelection
        {
            get
            {
                return cbExpenseType.SelectedItem != null || cbExpenseType.Text.Length <= 0;
            }
        }
        #endregion

        #region Properties...

        #region Data Binding Properties...

        [Browsable(false)]
        public Object LastAddedItem { get; set; }

        [Browsable(false)]
        public Guid SelectedEntityGUID
        {
            // Reads the value column of the selected row and parses it as a GUID; with no
            // selection, or if the value cannot be read or parsed, the empty catch leaves the
            // result as Guid.Empty.
            get
            {
                Guid id = Guid.Empty;
                try
                {
                    if (cbExpenseType.SelectedItem != null)
                    {
                        DataRow r = ((DataRowView)cbExpenseType.SelectedItem).Row;
                        id = new Guid(r[_valueMember].ToString());
                    }
                }
                catch
                {
                }
                return id;
            }
            // Setting selects without raising SelectedItemChanged and without applying a
            // visibility filter.
            set
            {
                this.SetSelectedEntityGUID(value, false, string.Empty);
            }
        }

        public void SetSelectedEntityGUID(Guid EntityGUID)
        {
            this.SetSelectedEntityGUID(EntityGUID, false, string.Empty);
        }

        public void SetSelectedEntityGUID(Guid EntityGUID, string visibleColumn)
        {
            this.SetSelectedEntityGUID(EntityGUID, false, visibleColumn);
        }

        public void SetSelectedEntityGUID(Guid EntityGUID, bool FireChangedEvent)
        {
            this.SetSelectedEntityGUID(EntityGUID, FireChangedEvent, string.Empty);
        }

        /// <summary>
        /// Selects the row with the given GUID, optionally raising SelectedItemChanged, and
        /// optionally limits the list to rows whose visibleColumn equals 1.
        /// </summary>
        public void SetSelectedEntityGUID(Guid EntityGUID, bool FireChangedEvent, string visibleColumn)
        {
            bool changeFireSave = _changeFire;
            // Overrides the event gate only for the duration of this call; the saved value is
            // restored at the end.
            _changeFire = FireChangedEvent;
            // visibleColumn must not be null because Trim is called on it; the overloads pass
            // string.Empty when no column is wanted.
            visibleColumn = visibleColumn.Trim();
            if (this._entity != null && this._entity.DataTable != null && visibleColumn.Length > 0)
            {
                // Only rows with visibleColumn = 1 stay in the default view that feeds the combo,
                // and the filter remains in place after this call.
                _entity.DataTable.DefaultView.RowFilter = string.Format("{0}=1", visibleColumn);
                if (EntityGUID != Guid.Empty)
                {
                    // Marks the target row visible so it passes the filter: with visibleColumn
                    // "Active", a target row whose Active is 0 becomes 1 and can then be selected.
                    DataRow[] rows = _entity.DataTable.Select(string.Format("{0} = '{1}'", _valueMember, EntityGUID));
                    if (rows.Length > 0) rows[0][visibleColumn] = 1;
                }
            }
            _selectedEntityGUID = EntityGUID;
            SetSelectedEntityType();
            _changeFire = changeFireSave;
        }

        private void SetSelectedEntityType()
        {
            // Guid.Empty chooses the first item, if there is one, instead of looking up a value.
            if (_selectedEntityGUID == Guid.Empty)
            {
                if (cbExpenseType.Items.Count > 0)
                {
                    cbExpenseType.SelectedIndex = 0;
                }
            }
            else
            {
                cbExpenseType.SelectedValue = _selectedEntityGUID;
            }

        }

        /// <summary>
        /// Resets to the first item and leaves an empty list untouched; this can raise
        /// SelectedItemChanged while the gate is open.
        /// </summary>
        public void Clear()
        {
            if (cbExpenseType.Items.Count > 0)
            {
                cbExpenseType.SelectedIndex = 0;
            }
        }
        #endregion
        #endregion

        #region Event Handlers...
        // If the dropdown is open and the key pressed is not a navigation key close the dropdown
        private void cbExpenseType_KeyDown(object sender, KeyEventArgs e)
        {
            // Validation.IsNavigationKey decides which keys keep the list open.
            if (_dropped && !Validation.IsNavigationKey(e))
            {
                cbExpenseType.DroppedDown = false;
            }
        }

        // Track the fact that the dropdown is open
        private void cbExpenseType_DropDown(object sender, EventArgs e)
        {
            _dropped = true;
        }

        // Track the fact that the dropdown has closed
        private void cbExpenseType_DropDownClosed(object sender, EventArgs e)
        {
            _dropped = false;
        }

        /// <summary>
        /// Marks the control changed and raises SelectedItemChanged with this control as sender,
        /// but only while _changeFire is true.
        /// </summary>
        private void cbEntityType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_changeFire)
            {
                _changed = true;
                if (this.SelectedItemChanged != null) this.SelectedItemChanged(this, e);
            }
        }

        /// <summary>
        /// Does nothing unless AddClicked has a handler; that handler may add an item and put its
        /// GUID in LastAddedItem.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (AddClicked != null)
            {
                // Processes pending window messages before the handler runs.
                Application.DoEvents();
                // The sender is the Add button itself, not this control.
                AddClicked(btnAdd, e);
                if (LastAddedItem != null)
                {
                    // LastAddedItem must hold a boxed Guid or the cast throws; it is not cleared
                    // here, so a later click reselects the same value unless the handler replaces
                    // it.
                    cbExpenseType.SelectedValue = (Guid)LastAddedItem;
                }
                // Falls back to the first item when the lookup left nothing selected.
                if (cbExpenseType.SelectedIndex == -1) cbExpenseType.SelectedIndex = 0;
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            // As with AddClicked, the sender is the Edit button.
            if (EditClicked != null) EditClicked(btnEdit, e);
        }
        #endregion

        #region Layout Methods...
        /// <summary>
        /// Height changes are relative: each call with Above adds 15 pixels and each call with Left
        /// removes 15, so applying Above twice to a 39-pixel control gives 69. Any other value
        /// leaves the layout as it is.
        /// </summary>
        private void SetLabelPosition()
        {
            switch (_labelPosition)
            {
                case SelectionListLabelPosition.Above:
                    pnlBottomLeft.Visible = false;
                    pnlBottomLeft.Width = 0;
                    pnlTop.Visible = true;
                    pnlTop.Height = 15;
                    this.Height += 15;
                    break;
                case SelectionListLabelPosition.Left:
                    pnlTop.Visible = false;
                    pnlTop.Height = 0;
                    pnlBottomLeft.Visible = true;
                    pnlBottomLeft.Width = _labelWidth;
                    this.Height -= 15;
                    break;
                default:
                    break;
            }
            this.Refresh();
        }

        /// <summary>
        /// One visible button gets a 32-pixel panel with that button moved to x 7; both buttons get
        /// 58 pixels with Add at 7 and Edit at 32, matching the designer layout. None collapses the
        /// panel to zero width.
        /// </summary>
        private void SetVisibleButtons()
        {
            switch (_visibleButtons)
            {
                case SelectionListButtons.None:
                    pnlBottomRight.Visible = false;
                    pnlBottomRight.Width = 0;
                    break;
                case SelectionListButtons.Edit:
                    btnAdd.Visible = false;
                    btnEdit.Location = new Point(7, 1);
                    btnEdit.Visible = true;
                    pnlBottomRight.Width = 32;
                    pnlBottomRight.Visible = true;
                    break;
                case SelectionListButtons.Add:
                    btnEdit.Visible = false;
                    btnAdd.Location = new Point(7, 1);
                    btnAdd.Visible = true;
                    pnlBottomRight.Width = 32;
                    pnlBottomRight.Visible = true;
                    break;
                case SelectionListButtons.AddAndEdit:
                    btnEdit.Visible = true;
                    btnAdd.Visible = true;
                    btnAdd.Location = new Point(7, 1);
                    btnEdit.Location = new Point(32, 1);
                    pnlBottomRight.Width = 58;
                    pnlBottomRight.Visible = true;
                    break;
                default:
                    break;
            }
            this.Refresh();
        }

        private void SetImages()
        {
            btnAdd.Image = _addImage;
            btnEdit.Image = _editImage;
        }
        #endregion

        #region Public Methods...
        /// <summary>
        /// Called by the Data Binder, to bind the selection list to a particular entity and its DataTable.
        /// </summary>
        public void DataBind(ISelectionList Entity, string DisplayMember, string ValueMember, bool FireChangedEvent)
        {
            // Allows or suppresses change events during the bind as requested, then restores the
            // earlier setting.
            bool changeFireSave = _changeFire;
            _changeFire = FireChangedEvent;
            // The display and value columns are set first because assigning Entity immediately
            // calls LoadEntityList, which needs them to bind the combo and to find the <None> row.
            this.DisplayMember = DisplayMember;
            this.ValueMember = ValueMember;
            this.Entity = Entity;
            // Binding is not counted as a user change.
            _changed = false;
            _changeFire = changeFireSave;
        }
        #endregion

        #region Properties...

        #region Data Binding Properties...
        [Browsable(false)]
        public ISelectionListEditAddForm EditAddForm
        {
            set
            {
                _selListForm = value;
            }
        }

        public string DisplayMember
        {
            get
            {
                return cbExpenseType.DisplayMember;
            }
            set
            {
                // Empty names are ignored and keep the previous column; a null value throws when
                // Length is read.
                if (value.Length != 0)
                {
                    _displayMember = value;
                    cbExpenseType.DisplayMember = _displayMember;
                }
            }
        }

        public string ValueMember
        {
            get
            {
                return cbExpenseType.ValueMember;
            }
            set
            {
                // Same rule as DisplayMember: an empty name is ignored and null throws.
                if (value.Length != 0)
                {
                    _valueMember = value;
                    cbExpenseType.ValueMember = _valueMember;
                }
            }
        }

        [Browsable(false)]
        public ISelectionList Entity
        {
            //Has a getter and a setter
            get
            {
                return _entity;
            }
            set
            {
                // Assigning reloads the list at once, so ValueMember and DisplayMember should
                // already be set.
                _entity = value;
                LoadEntityList();
            }
        }

        /// <summary>
        /// True once a gated selection change has happened since the last load or DataBind.
        /// </summary>
        [Browsable(false)]
        public bool Changed
        {
            get
            {
                return _changed;
            }
        }
        #endregion

        #region Layout Properties...
        [Browsable(true), Description("Combobox label width"), Category("Layout")]
        public int LabelWidth
        {
            get { return _labelWidth; }
            set
            {
                // The panel is one pixel wider than the label, e.g. a width of 40 gives a 41-pixel
                // panel.
                _labelWidth = value;
                lblLeftLabel.Width = _labelWidth;
                pnlBottomLeft.Width = _labelWidth + 1;
            }
        }

        [Browsable(true), Description("Description Label location"), Category("Layout")]
        public SelectionListLabelPosition LabelPosition
        {
            get { return _labelPosition; }
            set
            {
                _labelPosition = value;
                SetLabelPosition();
            }
        }

        [Browsable(true), Description("Description Label Text"), Category("Layout")]
        public string LabelText
        {
            get { return lblLeftLabel.Text; }
            // Writes both captions so the text shows in whichever position is active; the getter
            // reads only the left label.
            set { hdrTopLabel.Heading = value; lblLeftLabel.Text = value; }
        }

        [Browsable(true), Description("Autosize Description Label"), Category("Layout")]
        public bool AutoSizeDescription
        {
            get { return lblLeftLabel.AutoSize; }
            set { lblLeftLabel.AutoSize = value; }
        }

        [Browsable(true), Description("Visible buttons"), Category("Layout")]
        public SelectionListButtons VisibleButtons
        {
            get { return _visibleButtons; }
            set { _visibleButtons = value; SetVisibleButtons(); }
        }

        [Browsable(true), Description("Add button image"), Category("Layout")]
        public Image AddImage
        {
            get { return _addImage; }
            // Both images are pushed onto their buttons whenever either one changes.
            set { _addImage = value; SetImages(); }
        }

        [Browsable(true), Description("Edit button image"), Category("Layout")]
        public Image EditImage
        {
            get { return _editImage; }
            set { _editImage = value; SetImages(); }
        }

        [Browsable(true), Description("Add button tag"), Category("Layout")]
        public object AddTag
        {
            get { return btnAdd.Tag; }
            set { btnAdd.Tag = value; }
        }

        [Browsable(true), Description("Edit button tag"), Category("Layout")]
        public object EditTag
        {
            get { return btnEdit.Tag; }
            set { btnEdit.Tag = value; }
        }

        [Browsable(true), Description("Add button tooltip"), Category("Layout")]
        public string AddTooltip
        {
            get { return _addTooltip; }
            // Replaces the tooltip text the designer gave the Add button.
            set { _addTooltip = value; ttTooltip.SetToolTip(btnAdd, _addTooltip); }
        }

        [Browsable(true), Description("Edit button tooltip"), Category("Layout")]
        public string EditTooltip
        {
            get { return _editTooltip; }
            set { _editTooltip = value; ttTooltip.SetToolTip(btnEdit, _editTooltip); }
        }
        #endregion
        #endregion
    }
}
