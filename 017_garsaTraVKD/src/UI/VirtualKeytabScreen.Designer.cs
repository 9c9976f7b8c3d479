using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using garsaTra.AddIns;
using garsaTra.Common;
using garsaTra.DataLayer;
using garsaTra.EntityFramework;
using garsaTra.Resources;
using garsaTra.Resources.Icons;
using DevExpress.XtraGrid.Views.Base;
using System.Xml;

namespace garsaTra.VKD.UI
{
    partial class VirtualKeytabScreen
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public VirtualKeytabScreen()
        {
            InitializeComponent();

            _images.Images.Add(Resources.Resource.GetIcon(Resources.Icons.Icon.VKD_Folder, Resources.IconSizes._016).ToBitmap(), "VKD");
            _images.Images.Add(Resources.Resource.GetIcon(Resources.Icons.Icon.VKD_Folder_Pro, Resources.IconSizes._016).ToBitmap(), "VKDPro");

            _cache.FileName = "FastTrakker.htm";
            _cache.URL = string.Format("http://support.vendor.example/TSContent/?Cat=FT&OEMID={0}&SN={1}", OEM.ApplicationID, SerialNumber.Primary);

            _cache.SetDefaultHTML(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("garsaTra.VKD.UI.Default.htm"));
            _cache.SaveStyleSheetStream("CSS", Resources.Resource.GetDefaultCSS);


            SetupScreen();

            SetupGrid();
        }

        private void SetupGrid()
        {
            DevXpress.XTraGrid.SetupGrid(this.uiGridView, "", new EntityFramework.EntityDisplayNames(), false, false, false);

            this.uiGridView.OptionsView.ColumnAutoWidth = true;

            DevXpress.XTraGrid.AddGridColumn(uiGridView, "Employee", "IDDisplayName");
            DevXpress.XTraGrid.AddGridColumn(uiGridView, "Serial Number", "DeviceSerialNumber");
            DevXpress.XTraGrid.AddGridColumn(uiGridView, "Cost Code Set", "VKDGroupDisplayName");

            uiGridView.Columns["DeviceSerialNumber"].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            uiGridView.Columns["DeviceSerialNumber"].DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            DevXpress.XTraGrid.ChangeColumnFormatString(uiGridView.Columns["DeviceSerialNumber"], "X8");

            uiGridView.OptionsCustomization.AllowColumnMoving = false;

            uiGridView.DoubleClick += new EventHandler(uiGridView_DoubleClick);

            uiGridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(uiGridView_FocusedRowChanged);

            uiGridView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(uiGridView_CustomDrawCell);
        }

        void uiGridView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupRow row = uiGridView.GetFocusedRow() == null ? null : (garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupRow)((System.Data.DataRowView)uiGridView.GetFocusedRow()).Row;

            if (row != null)
            {
                _employeeGUID = row.EmployeeGUID;
            }
        }

        void uiGridView_DoubleClick(object sender, EventArgs e)
        {
            if (DevXpress.XTraGrid.HitInRow(uiGridView, System.Windows.Forms.Control.MousePosition))
            {
                garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupRow row = (garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupRow)((System.Data.DataRowView)uiGridView.GetFocusedRow()).Row;

                EditRow(row);
            }
        }

        private void EditRow(garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupRow row)
        {
            if (!row.IsDeviceSerialNumberNull() && row.DeviceSerialNumber != 0)
            {
                using (AssignEmployee f = new AssignEmployee(row.EmployeeGUID))
                {
                    if (f.ShowDialog(this.ParentForm) == System.Windows.Forms.DialogResult.OK)
                    {
                        row.VKDGroupGUID = f.VKDGroupGUID;
                        row.VKDGroupDisplayName = f.VKDGroupDisplayName;
                        System.Windows.Forms.MessageBox.Show(this.ParentForm, String.Format("Changing their cost code set will not take effect until their {0} is updated.", _VKDName), _VKDName + " Changes", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    }
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(this.ParentForm, String.Format("You can not change a cost code set for a user that isn't assigned a {0}.", _VKDName), "Assign Cost Code Set", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);

            }
        }

        private void SetupScreen()
        {

        }

        #region IScreen Members

        public bool DisplayMainHeader
        {
            get { return true; }
        }

        public event AddIns.ScreenChangeRequest ScreenChangeRequest;

        void OnScreenChangeRequest(string ScreenName)
        {
            if (ScreenChangeRequest != null)
                ScreenChangeRequest(this, new AddIns.ScreenChangeRequestEventArgs(ScreenName, null));
        }

        /// <summary>
        /// Name of the screen
        /// </summary>
        public string ScreenName
        {
            get { return "VKD"; }
        }

        public string ViewName
        {
            get { return "FastTrakker"; }
        }

        public UserControl UserControl
        {
            get { return (UserControl)this; }
        }

        public Control ParentControl { set { this.Parent = value; } }

        public System.Drawing.Icon Icon
        {
            get { return Resources.Resource.GetIcon("VKD", Resources.IconSizes._016); }
        }

        public string Header
        {
            get { return ViewName;}
        }

        public string State
        {
            get { return _employeeGUID.ToString(); }

            set
            {
                DevXpress.XTraGrid.Search(uiGridView, "EmployeeGUID", value);
            }
        }

        public void Initialize()
        {
        }

        public void LoadData()
        {
            _loading = true;

            _employees.Load();

            _employees.Items.Columns.Add("IDDisplayName", typeof(String));

            foreach (System.Data.DataRow row in _employees.Items)
            {
                using (Employee emp = new Employee(new Guid(row["EmployeeGUID"].ToString())))
                {
                    row["IDDisplayName"] = emp.IDDisplayName;
                }
            }


            uiGrid.DataSource = _employees.Items;

            _loading = false;

            UpdateScreen();
        }

        private void UpdateScreen()
        {
            bool found = false;


            if (_employees.Items != null)
                found = _employees.Items.Select("DeviceSerialNumber IS NOT NULL").Length != 0;

            if (!found)
            {
                webB.Visible = true;

                webB.BringToFront();

                webB.DocumentText = _cache.GetHTML();
            }
            else
            {
                webB.Visible = false;
                webB.SendToBack();
            }
        }

        public bool ValidateScreen()
        {
            return true;
        }

        public void Reload(bool force)
        {
            string state = State;

            LoadData();

            State = state;
        }

        public void Reload()
        {
        }

        public void Closing()
        {
        }

        public string Menu
        {
            get
            {
                StringBuilder menuXML = new StringBuilder(100);

                menuXML.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><menus>");

                menuXML.AppendFormat("<menu id=\"VKDScreen\" name=\"{0} Tasks\">", _VKDName);
                menuXML.Append("<items>");

                menuXML.Append("<item id=\"VKDAddGroup\" toolbarText=\"1\"><name>Cost Code Sets</name><shortcut ctrl=\"1\">S</shortcut><icon>VKDGroupAdd</icon></item>");
                menuXML.AppendFormat("<item id=\"VKDSearch\" toolbarText=\"1\"><name>Connect to {0}</name><shortcut ctrl=\"1\">C</shortcut><icon>VKDSearch</icon></item>", _VKDName);
                menuXML.AppendFormat("<item id=\"VKDOptions\" toolbarText=\"1\"><name>{0} Options</name><shortcut ctrl=\"1\">O</shortcut><icon>PolicyGroups</icon></item>", _VKDName);

                menuXML.Append("</items>");
                menuXML.Append("</menu>");

                menuXML.Append("</menus>");

                return menuXML.ToString();
            }
        }

        public string Toolbar
        {
            get
            {
                StringBuilder menuXML = new StringBuilder(100);

                menuXML.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><menus>");

                menuXML.AppendFormat("<menu id=\"VKDScreen\" name=\"{0} Tasks\">", _VKDName);
                menuXML.Append("<items>");
                
                menuXML.Append("<item id=\"VKDEdit\" toolbarText=\"1\"><name>Assign Cost Code Set</name><shortcut ctrl=\"1\">S</shortcut><icon>Edit</icon></item>");
                menuXML.Append("<item id=\"VKDAddGroup\" toolbarText=\"1\"><name>Cost Code Sets</name><shortcut ctrl=\"1\">S</shortcut><icon>VKDGroupAdd</icon></item>");
                menuXML.AppendFormat("<item id=\"VKDSearch\" toolbarText=\"1\"><name>Connect to {0}</name><shortcut ctrl=\"1\">C</shortcut><icon>VKDSearch</icon></item>", _VKDName);
                menuXML.AppendFormat("<item id=\"VKDOptions\" toolbarText=\"1\"><name>{0} Options</name><shortcut ctrl=\"1\">O</shortcut><icon>PolicyGroups</icon></item>", _VKDName);

                menuXML.Append("<item id=\"FastTrakker.html\" type=\"help\" toolbarText=\"1\"><name>Help</name><icon>Help</icon></item>");

                menuXML.Append("</items>");
                menuXML.Append("</menu>");

                menuXML.Append("</menus>");

                return menuXML.ToString();
            }
        }

        public string RadioMenu
        {
            get { return null; }
        }

        public string RadioMenuDefault
        {
            get { return null; }
        }

        public System.Xml.XmlDocument ConfigXML
        {
            set { _configXML = value; }
        }

        private System.Xml.XmlDocument _configXML = null;

        private UICommands _vkd = new UICommands();

        private EmployeeVKDGroups _employees = new EmployeeVKDGroups();

        private DevExpress.Utils.ImageCollection _images = new DevExpress.Utils.ImageCollection();

        private Guid _employeeGUID = Guid.Empty;

        private bool _loading = false;

        private const string _VKDName = "FastTrakker";

        private garsaTra.Common.CacheHTMLPage _cache = new Common.CacheHTMLPage();

        public bool ProcessMenuEvent(string key)
        {
            bool _handled = false;
            Guid emp = Guid.Empty;
            garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupRow row;
            switch (key)
            {
                case "VKDEdit":
                    _handled = true;

                    if (webB.Visible == false)
                    {
                        row = (garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupRow)((System.Data.DataRowView)uiGridView.GetFocusedRow()).Row;


                        if (row != null)
                        {
                            EditRow(row);
                        }
                    }

                    break;

                case "VKDSearch":
                    _handled = true;

                    try
                    {
                        if (_vkd.Process(this.ParentForm, Commands.GetConfiguration) && _vkd.GetConfiguration != null)
                        {
                            if (uiGridView.GetFocusedRow() != null)
                            {
                                row = (garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupRow)((System.Data.DataRowView)uiGridView.GetFocusedRow()).Row;

                                emp = row.EmployeeGUID;
                            }

                            emp = FoundDevice.Setup(this.ParentForm, _vkd.GetConfiguration, emp, null);
                        }

                        if (emp != Guid.Empty)
                        {
                            _employeeGUID = emp;
                            Reload(true);
                        }
                    }
                    catch (NullReferenceException e)
                    {
                        Logging.Log.Error(e.Message, e);
                        System.Windows.Forms.MessageBox.Show(this.ParentForm, "There was a problem connecting to your " + _VKDName + ".  Please contact MitaTo Product Support to assist with this issue at (555) 010-0100.", _VKDName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }

                    break;

                case "VKDAddGroup":
                    _handled = true;
                    using (VKDGroup group = new VKDGroup())
                    {
                        group.ShowDialog(this.ParentForm);
                        Reload(true);
                    }

                    break;
                case "VKDOptions":
                    _handled = true;
                    using (Options options = new Options())
                    {
                        options.ShowDialog(this.ParentForm);
                    }

                    break;
            }

            return _handled;
        }

        public void ProcessRadioMenuEvent(string tag)
        {
        }

        public bool IsSearchable
        {
            get { return false; }
        }

        public void Search(string criteria)
        {
        }

        public bool HasFieldChooser
        {
            get { return false; }
        }

        public void ShowFieldChooser()
        {
        }

        public event AddIns.MessageChangedEventHandler HeaderChanged;

        public event AddIns.MessageChangedEventHandler StatusChanged;

        public event AddIns.RadioMenuChangedEventHandler RadioMenuChanged;

        public event AddIns.StatusIconEventHandler StatusIconChanged;

        public event AddIns.ChangeToolBarTextHandler ChangeToolBarText;

        public event AddIns.ProcessURIEventHandler ProcessURI;

        public void PauseProcessing()
        {
        }

        public void ResumeProcessing()
        {
        }

        #endregion


        private void btnSearch_Click(object sender, EventArgs e)
        {
            ProcessMenuEvent("VKDSearch");
        }

        private void btnUpload_Click(object sender, EventArgs e)
        {
            ProcessMenuEvent("VKDUpdate");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _cache.Dispose();
                _images.Dispose();
                _vkd.Dispose();

                if (HeaderChanged != null) HeaderChanged = null;
                if (StatusChanged != null) StatusChanged = null;
                if (RadioMenuChanged != null) RadioMenuChanged = null;
                if (StatusIconChanged != null) StatusIconChanged = null;
                if (ChangeToolBarText != null) ChangeToolBarText = null;
                if (ProcessURI != null) ProcessURI = null;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.webB = new System.Windows.Forms.WebBrowser();
            this.uiGrid = new DevExpress.XtraGrid.GridControl();
            this.uiGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            ((System.ComponentModel.ISupportInitialize)(this.uiGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uiGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // webB
            // 
            this.webB.AllowNavigation = false;
            this.webB.AllowWebBrowserDrop = false;
            this.webB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webB.IsWebBrowserContextMenuEnabled = false;
            this.webB.Location = new System.Drawing.Point(0, 0);
            this.webB.MinimumSize = new System.Drawing.Size(20, 20);
            this.webB.Name = "webB";
            this.webB.ScriptErrorsSuppressed = true;
            this.webB.Size = new System.Drawing.Size(719, 525);
            this.webB.TabIndex = 8;
            this.webB.Visible = false;
            this.webB.WebBrowserShortcutsEnabled = false;
            // 
            // uiGrid
            // 
            this.uiGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiGrid.Location = new System.Drawing.Point(0, 0);
            this.uiGrid.MainView = this.uiGridView;
            this.uiGrid.Name = "uiGrid";
            this.uiGrid.Size = new System.Drawing.Size(719, 525);
            this.uiGrid.TabIndex = 9;
            this.uiGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.uiGridView});
            // 
            // uiGridView
            // 
            this.uiGridView.GridControl = this.uiGrid;
            this.uiGridView.Name = "uiGridView";
            // 
            // VirtualKeytabScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.webB);
            this.Controls.Add(this.uiGrid);
            this.Name = "VirtualKeytabScreen";
            this.Size = new System.Drawing.Size(719, 525);
            ((System.ComponentModel.ISupportInitialize)(this.uiGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uiGridView)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.WebBrowser webB;

        void uiGridView_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
            DevExpress.XtraGrid.Views.Grid.GridView view = (DevExpress.XtraGrid.Views.Grid.GridView)sender;
            garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupRow row = (garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupRow)((System.Data.DataRowView)view.GetRow(e.RowHandle)).Row;

            System.Drawing.Image img = null;
            bool found = false;

            switch (e.Column.FieldName)
            {
                case "DeviceSerialNumber":
                    if (!row.IsDeviceSerialNumberNull() && row.ModelNumber == 1)
                    {
                        img = _images.Images["VKD"];
                        found = true;
                    }
                    else if (!row.IsDeviceSerialNumberNull())
                    {
                        img = _images.Images["VKDPro"];
                        found = true;
                    }

                    break;
            }

            if (found)
            {
                if (img != null)
                {
                    e.Graphics.DrawImage(img, new System.Drawing.Rectangle(e.Bounds.X, e.Bounds.Y, 17, 17));
                }
                e.Appearance.DrawString(e.Cache, e.DisplayText, new System.Drawing.Rectangle(e.Bounds.X + 20, e.Bounds.Y, e.Bounds.Width - 20, e.Bounds.Height));
                e.Handled = true;
            }
        }

        private DevExpress.XtraGrid.GridControl uiGrid;
        private DevExpress.XtraGrid.Views.Grid.GridView uiGridView;

    }
}
