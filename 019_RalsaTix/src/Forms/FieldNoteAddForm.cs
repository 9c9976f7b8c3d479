/*
 * A selection screen where the user picks one of four entity kinds (employee, jobsite, activity,
 * equipment) to attach a new field note to. The constructor loads the button icons, hides the
 * equipment button unless the employee's application mask allows equipment, and spreads the
 * visible buttons evenly across the panel. Left and Right keys move a bold-frame highlight whose
 * position is kept in _selectedButton, and Enter runs the same handler as a tap. Each handler
 * opens a ChooserForm with one step and this form as its delegate. When the chooser calls back,
 * OnChooserSelectionComplete inserts a FieldNote for the chosen entity with the current GPS
 * position and switches to FieldNoteDetail2Form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;

using garsaTra.CF.Util;
using garsaTra.CF.Data;
using garsaTra.CF.Controls;
using garsaTra.CF.Images;

namespace RalsaTix.Forms
{
    public class FieldNoteAddForm : System.Windows.Forms.Form, ChooserDelegate
    {
        #region Locals

        /// <summary>
        /// Not called here; it is only handed on to FieldNoteDetail2Form once a note has been
        /// created.
        /// </summary>
        private UpdateDelegate _updateDelegate;

        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu;
        private Panel panel;
        private Label label1;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
        private MenuItem menuItemCancel;

        private EButton buttonEmployee;
        private EButton buttonActivity;
        private EButton buttonSite;
        private EButton buttonEquipment;

        /// <summary>
        /// Highlight index: 0 employee, 1 site, 2 activity, 3 equipment, matching the left-to-right
        /// layout. The start value -1 means nothing is highlighted, so the first Right press
        /// selects the employee button and Enter does nothing yet.
        /// </summary>
        private int _selectedButton = -1;

        #endregion

        #region Constructor

        public FieldNoteAddForm(UpdateDelegate updateDelegate)
        {
            this.InitializeComponent();
            this.Text = AppSettings.Instance.ApplicationName;
            this._updateDelegate = updateDelegate;

            LoadImages();

            bool showEquipButton = AppModule.HasEquipment(AppSettings.Instance.EmployeeApplicationMask);
            if (!showEquipButton)
                buttonEquipment.Visible = false;
            else
                buttonEquipment.Visible = true;

            // Splits the leftover width into equal gaps, one more gap than there are buttons. With
            // the designer sizes (panel 224, buttons 45) and four buttons: (224-180)/5 = 8, giving
            // x = 8, 61, 114, 167. With three: (224-135)/4 = 22, giving x = 22, 89, 156, and the
            // hidden equipment button lands at 223.
            int buttonWidth = buttonEmployee.Size.Width;
            int buttonsWidthTotal = buttonWidth * (showEquipButton ? 4 : 3);
            int space = showEquipButton ? (panel.Size.Width - buttonsWidthTotal) / 5 : (panel.Size.Width - buttonsWidthTotal) / 4;

            int nextStartLocation = space;
            buttonEmployee.Location = new Point(nextStartLocation, buttonEmployee.Location.Y);
            nextStartLocation += (buttonEmployee.Size.Width + space);
            buttonSite.Location = new Point(nextStartLocation, buttonSite.Location.Y);
            nextStartLocation += (buttonSite.Size.Width + space);
            buttonActivity.Location = new Point(nextStartLocation, buttonActivity.Location.Y);
            nextStartLocation += (buttonActivity.Size.Width + space);
            buttonEquipment.Location = new Point(nextStartLocation, buttonEquipment.Location.Y);

            // Registering the input panel in components means the Dispose override below releases
            // it together with the form.
            if (this.components == null) this.components = new Container();
            this.components.Add(inputPanel);

        }

        /// <summary>
        /// The AlphaEnabled flag is passed both to the fetch and to SetIImage. The equipment icon
        /// is loaded even when that button is hidden.
        /// </summary>
        private void LoadImages()
        {
            OpenNETCF.Drawing.Imaging.IImage image;

            image = ImageStore.FetchImage("Employee.png", Draw.AlphaEnabled);
            buttonEmployee.SetIImage(image, Draw.AlphaEnabled);

            image = ImageStore.FetchImage("Jobsite.png", Draw.AlphaEnabled);
            buttonSite.SetIImage(image, Draw.AlphaEnabled);

            image = ImageStore.FetchImage("Activity.png", Draw.AlphaEnabled);
            buttonActivity.SetIImage(image, Draw.AlphaEnabled);

            image = ImageStore.FetchImage("Equipment.png", Draw.AlphaEnabled);
            buttonEquipment.SetIImage(image, Draw.AlphaEnabled);
        }

        #endregion

        #region Events

        /// <summary>
        /// Works because KeyPreview is set in InitializeComponent, so the form sees keys before the
        /// focused button does. Left, Right and Enter are consumed here, and only other keys reach
        /// base.OnKeyDown.
        /// </summary>
        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Left)
            {
                if (_selectedButton > 0)
                {
                    ClearButtonSelection();
                    _selectedButton--;
                    UpdateSelectedButton();
                }
            }
            else if (e.KeyCode == Keys.Right)
            {
                // The right-hand limit depends on visibility, so the highlight can never reach the
                // hidden equipment button.
                int lastButton = buttonEquipment.Visible ? 3 : 2;
                if (_selectedButton < lastButton)
                {
                    ClearButtonSelection();
                    _selectedButton++;
                    UpdateSelectedButton();
                }
            }
            else if (e.KeyCode == Keys.Enter)
            {
                switch (_selectedButton)
                {
                    case 0:
                        OnButtonEmployeeClick(this, new System.EventArgs());
                        break;
                    case 1:
                        OnButtonSiteClick(this, new System.EventArgs());
                        break;
                    case 2:
                        OnButtonActivityClick(this, new System.EventArgs());
                        break;
                    case 3:
                        OnButtonEquipmentClick(this, new System.EventArgs());
                        break;
                }
            }
            else
                base.OnKeyDown(e);
        }

        /// <summary>
        /// Clears the frame of the button at the current index, so it must run before
        /// _selectedButton changes. With -1 no case matches and nothing is redrawn.
        /// </summary>
        private void ClearButtonSelection()
        {
            switch (_selectedButton)
            {
                case 0:
                    buttonEmployee.BoldFrame = false;
                    buttonEmployee.ResetImages();
                    buttonEmployee.Refresh();
                    break;
                case 1:
                    buttonSite.BoldFrame = false;
                    buttonSite.ResetImages();
                    buttonSite.Refresh();
                    break;
                case 2:
                    buttonActivity.BoldFrame = false;
                    buttonActivity.ResetImages();
                    buttonActivity.Refresh();
                    break;
                case 3:
                    buttonEquipment.BoldFrame = false;
                    buttonEquipment.ResetImages();
                    buttonEquipment.Refresh();
                    break;
            }
        }

        /// <summary>
        /// ResetImages and Refresh are needed after changing BoldFrame so the button repaints with
        /// the new frame.
        /// </summary>
        private void UpdateSelectedButton()
        {
            switch (_selectedButton)
            {
                case 0:
                    buttonEmployee.BoldFrame = true;
                    buttonEmployee.ResetImages();
                    buttonEmployee.Refresh();
                    break;
                case 1:
                    buttonSite.BoldFrame = true;
                    buttonSite.ResetImages();
                    buttonSite.Refresh();
                    break;
                case 2:
                    buttonActivity.BoldFrame = true;
                    buttonActivity.ResetImages();
                    buttonActivity.Refresh();
                    break;
                case 3:
                    buttonEquipment.BoldFrame = true;
                    buttonEquipment.ResetImages();
                    buttonEquipment.Refresh();
                    break;
            }
        }

        /// <summary>
        /// Removes this form from FormStack before the normal closing runs. It is reached both from
        /// the Cancel menu item and from any other close.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            FormStack.Instance.CloseForm(this);
            base.OnClosing(e);
        }

        #endregion

        #region ChooserDelegate

        /// <summary>
        /// The checks run in a fixed order and each later match overwrites the earlier one. If
        /// several GUIDs are set, equipment beats activity, activity beats jobsite, and jobsite
        /// beats employee. The kind codes 1–4 are the same numbers the button handlers pass to
        /// AddStep.
        /// </summary>
        public void OnChooserSelectionComplete(ChooserSelection selection)
        {
            Guid entityGuid = Guid.Empty;
            short kind = -1;

            if (selection.EmployeeGuid != Guid.Empty)
            {
                entityGuid = selection.EmployeeGuid;
                kind = 1;
            }
            if (selection.JobsiteGuid != Guid.Empty)
            {
                entityGuid = selection.JobsiteGuid;
                kind = 2;
            }
            if (selection.ActivityGuid != Guid.Empty)
            {
                entityGuid = selection.ActivityGuid;
                kind = 3;
            }
            if (selection.EquipmentGuid != Guid.Empty)
            {
                entityGuid = selection.EquipmentGuid;
                kind = 4;
            }

            // If the selection holds no GUID, nothing is inserted and this form stays open.
            if (entityGuid != Guid.Empty)
            {
                // The note starts with empty text and belongs to the logged-in employee. The GPS
                // position is captured at this moment, as XML.
                FieldNote newField = FieldNote.InsertNew(null, AppSettings.Instance.EmployeeGuid, entityGuid, kind, "", garsaTra.CF.Gps.GpsIntermediateDriver.Instance.GetPositionXml());
                FormStack.Instance.SwitchForm(new FieldNoteDetail2Form(newField, _updateDelegate));
            }
        }

        #endregion

        #region Menu/Button Handlers

        /// <summary>
        /// The step number given to the chooser (1 here, 2–4 in the handlers below) decides which
        /// entity kind it offers. The same number becomes the note's kind code when the selection
        /// returns.
        /// </summary>
        private void OnButtonEmployeeClick(object sender, System.EventArgs e)
        {
            ChooserForm chooseForm = new ChooserForm();
            chooseForm.Delegate = this;
            chooseForm.AddStep(1);
            FormStack.Instance.ShowForm(chooseForm);
        }

        private void OnButtonSiteClick(object sender, System.EventArgs e)
        {
            ChooserForm chooseForm = new ChooserForm();
            chooseForm.Delegate = this;
            chooseForm.AddStep(2);
            FormStack.Instance.ShowForm(chooseForm);
        }

        private void OnButtonActivityClick(object sender, System.EventArgs e)
        {
            ChooserForm chooseForm = new ChooserForm();
            chooseForm.Delegate = this;
            chooseForm.AddStep(3);
            FormStack.Instance.ShowForm(chooseForm);
        }

        private void OnButtonEquipmentClick(object sender, System.EventArgs e)
        {
            ChooserForm chooseForm = new ChooserForm();
            chooseForm.Delegate = this;
            chooseForm.AddStep(4);
            FormStack.Instance.ShowForm(chooseForm);
        }

        private void OnMenuItemCancel(object sender, System.EventArgs e)
        {
            Close();
        }

        #endregion

        #region OnResize

        /// <summary>
        /// Keeps the fixed-size panel centred whenever the client area changes, such as on
        /// rotation.
        /// </summary>
        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            Misc.CenterControl(panel, ClientRectangle);
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Disposes the components container, which holds the input panel, before the base form
        /// tears down its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.panel = new System.Windows.Forms.Panel();
            this.buttonActivity = new garsaTra.CF.Controls.EButton();
            this.buttonSite = new garsaTra.CF.Controls.EButton();
            this.buttonEmployee = new garsaTra.CF.Controls.EButton();
            this.label1 = new System.Windows.Forms.Label();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.buttonEquipment = new garsaTra.CF.Controls.EButton();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.menuItemCancel);
            // 
            // menuItemCancel
            // 
            this.menuItemCancel.Text = "Cancel";
            this.menuItemCancel.Click += new System.EventHandler(this.OnMenuItemCancel);
            // 
            // panel
            // 
            this.panel.Controls.Add(this.buttonEquipment);
            this.panel.Controls.Add(this.buttonActivity);
            this.panel.Controls.Add(this.buttonSite);
            this.panel.Controls.Add(this.buttonEmployee);
            this.panel.Controls.Add(this.label1);
            this.panel.Location = new System.Drawing.Point(8, 56);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(224, 132);
            // 
            // buttonActivity
            // 
            this.buttonActivity.BackColor = System.Drawing.SystemColors.Window;
            this.buttonActivity.DrawBorder = true;
            this.buttonActivity.FillColor = System.Drawing.SystemColors.Control;
            this.buttonActivity.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.buttonActivity.Location = new System.Drawing.Point(120, 56);
            this.buttonActivity.Name = "buttonActivity";
            this.buttonActivity.PushButtonStyle = false;
            this.buttonActivity.Size = new System.Drawing.Size(45, 45);
            this.buttonActivity.SquareBorder = false;
            this.buttonActivity.TabIndex = 9;
            this.buttonActivity.Click += new System.EventHandler(this.OnButtonActivityClick);
            // 
            // buttonSite
            // 
            this.buttonSite.BackColor = System.Drawing.SystemColors.Window;
            this.buttonSite.DrawBorder = true;
            this.buttonSite.FillColor = System.Drawing.SystemColors.Control;
            this.buttonSite.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.buttonSite.Location = new System.Drawing.Point(63, 56);
            this.buttonSite.Name = "buttonSite";
            this.buttonSite.PushButtonStyle = false;
            this.buttonSite.Size = new System.Drawing.Size(45, 45);
            this.buttonSite.SquareBorder = false;
            this.buttonSite.TabIndex = 8;
            this.buttonSite.Click += new System.EventHandler(this.OnButtonSiteClick);
            // 
            // buttonEmployee
            // 
            this.buttonEmployee.BackColor = System.Drawing.SystemColors.Window;
            this.buttonEmployee.DrawBorder = true;
            this.buttonEmployee.FillColor = System.Drawing.SystemColors.Control;
            this.buttonEmployee.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.buttonEmployee.Location = new System.Drawing.Point(9, 56);
            this.buttonEmployee.Name = "buttonEmployee";
            this.buttonEmployee.PushButtonStyle = false;
            this.buttonEmployee.Size = new System.Drawing.Size(45, 45);
            this.buttonEmployee.SquareBorder = false;
            this.buttonEmployee.TabIndex = 7;
            this.buttonEmployee.Click += new System.EventHandler(this.OnButtonEmployeeClick);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(0, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(224, 20);
            this.label1.Text = "Choose the kind of field note to create";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonEquipment
            // 
            this.buttonEquipment.BackColor = System.Drawing.SystemColors.Window;
            this.buttonEquipment.DrawBorder = true;
            this.buttonEquipment.FillColor = System.Drawing.SystemColors.Control;
            this.buttonEquipment.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.buttonEquipment.Location = new System.Drawing.Point(171, 56);
            this.buttonEquipment.Name = "buttonEquipment";
            this.buttonEquipment.PushButtonStyle = false;
            this.buttonEquipment.Size = new System.Drawing.Size(45, 45);
            this.buttonEquipment.SquareBorder = false;
            this.buttonEquipment.TabIndex = 11;
            this.buttonEquipment.Click += new System.EventHandler(this.OnButtonEquipmentClick);
            // 
            // FieldNoteAddForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.panel);
            this.KeyPreview = true;
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "FieldNoteAddForm";
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
