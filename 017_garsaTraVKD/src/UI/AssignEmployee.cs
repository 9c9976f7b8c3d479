/*
 * Dialog that assigns an employee to a cost code set for a device, or edits an existing assignment
 * when built with only an employee GUID. The constructors set the title, header and which pickers
 * are shown. Load then calls LoadData, which fills both combo boxes from VKDGroupAssignment, takes
 * the model and serial from any stored assignment and preselects values. Assign checks both
 * selections, asks before replacing another assignment, then Save writes a new VKDGroupEmployee
 * and returns OK. Both combo boxes share the _dropped flag through their drop-down and key
 * handlers.
 */
using garsaTra.Common;
using garsaTra.EntityFramework.Entities;
using garsaTra.Security;
using garsaTra.VKD;
using garsaTra.VKD.Business;
using MitaTo.DependencyResolution;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace garsaTra.VKD.UI
{
    // The EF entities, not the same-named garsaTra classes that the enclosing namespaces hold
    using Activity = garsaTra.EntityFramework.Entities.Activity;
    using Employee = garsaTra.EntityFramework.Entities.Employee;
    using Keytab = garsaTra.EntityFramework.Entities.Keytab;
    using KeytabType = garsaTra.Common.KeytabType;

    public partial class AssignEmployee : Form
    {
        /// <summary>
        /// Starts as the base device name; the constructor appends " Pro" for FTRAK2, and only this
        /// suffixed name goes into the title.
        /// </summary>
        private string _VKDName = "FastTrakker";
        private List<Employee> _employees = null;
        private List<garsaTra.EntityFramework.Entities.VKDGroup> _vkdGroups = null;
        /// <summary>
        /// Zero means no device was given; LoadData then takes the serial from the stored
        /// assignment.
        /// </summary>
        private uint _deviceSerialNumber = 0;
        /// <summary>
        /// Guid.Empty marks a new assignment: btnAssign_Click asks for confirmation only then, and
        /// LoadData resets it to Empty when the stored assignment is on another device.
        /// </summary>
        private Guid _employeeGUID = Guid.Empty;
        private ModelNumber _model = ModelNumber.FTRAK;
        private string _messageName = string.Empty;
        private bool _dropped = false;
        /// <summary>
        /// Only tested for null; any non-null list hides the cost code set picker.
        /// </summary>
        private List<VKDGroupActivity> _vkdGroupActivity = null;

        public AssignEmployee(ModelNumber model, uint deviceSerialNumber, Guid employeeGUID, List<VKDGroupActivity> VKDGroupActivity = null)
        {
            InitializeComponent();

            cbEmployee.KeyDown += new KeyEventHandler(cbEmployee_KeyDown);
            cbEmployee.DropDown += new EventHandler(cbEmployee_DropDown);
            cbEmployee.DropDownClosed += new EventHandler(cbEmployee_DropDownClosed);

            cbVKDGroup.KeyDown += new KeyEventHandler(cbVKDGroup_KeyDown);
            cbVKDGroup.DropDown += new EventHandler(cbVKDGroup_DropDown);
            cbVKDGroup.DropDownClosed += new EventHandler(cbVKDGroup_DropDownClosed);

            // Copied before the " Pro" suffix is added, so the confirmation message always uses
            // the base name.
            _messageName = _VKDName;

            if (model == ModelNumber.FTRAK2)
                _VKDName = _VKDName + " Pro";
            this.Icon = garsaTra.Resources.Resource.GetIcon(garsaTra.Resources.Icons.Icon.VKD);
            this.Text = string.Format("Assign Employee to {0}", _VKDName);
            pbEmployee.Image = garsaTra.Resources.Resource.GetIcon(garsaTra.Resources.Icons.Icon.VKD, garsaTra.Resources.IconSizes.VeryLarge).ToBitmap();
            lblHeader.Text = string.Format("Please select an employee and a cost code set.", _VKDName);

            _deviceSerialNumber = deviceSerialNumber;
            _employeeGUID = employeeGUID;
            _model = model;
            _vkdGroupActivity = VKDGroupActivity;

            // A hidden picker makes LoadData select the default group and makes btnAssign_Click
            // skip its confirmation.
            if (_vkdGroupActivity != null)
            {
                //Hide the cost code set since it's set by the activity
                lblVKDGroup.Visible = false;
                cbVKDGroup.Visible = false;
            }
        }

        /// <summary>
        /// Passing FTRAK and serial 0 lets LoadData replace both with the values of the stored
        /// assignment.
        /// </summary>
        public AssignEmployee(Guid employeeGUID) : this(ModelNumber.FTRAK, 0, employeeGUID, null)
        {
            this.Text = string.Format("Edit Employee Assignment for {0}", _VKDName);
            lblHeader.Text = string.Format("Please select a cost code set.", _VKDName);
            // In edit mode the employee is fixed and only the set can change.
            cbEmployee.Enabled = false;
        }

        private void LoadData()
        {
            VKDGroupAssignment vkdGroupEmployee = IoC.Get<VKDGroupAssignment>();

            // EmployeeNumber sorts first; the name order only breaks ties and matches the chosen
            // display format.
            if (UserSettings.LastNameFirst)
                _employees = vkdGroupEmployee.GetEmployees().OrderBy(e => e.EmployeeNumber).ThenBy(e => e.LastName).ThenBy(e => e.FirstName).ToList();
            else
                _employees = vkdGroupEmployee.GetEmployees().OrderBy(e => e.EmployeeNumber).ThenBy(e => e.FirstName).ThenBy(e => e.LastName).ToList();

            _vkdGroups = (from v in vkdGroupEmployee.GetVKDGroups() orderby v.DisplayName select v).ToList();

            // The property name picks the name order that matches the sort above.
            cbEmployee.DisplayMember = UserSettings.LastNameFirst ? "IDDisplayNameLastNameFirst_true" : "IDDisplayNameLastNameFirst_false";
            cbEmployee.ValueMember = "EmployeeGUID";
            cbVKDGroup.DisplayMember = "DisplayName";
            cbVKDGroup.ValueMember = "VKDGroupGUID";

            // Stays Empty when there is no stored assignment, so no stored group is preselected.
            Guid tempVKDGuid = Guid.Empty;

            if (_employeeGUID != Guid.Empty)
            {
                VKDGroupEmployee v = vkdGroupEmployee.GetVKDGroupEmployee(_employeeGUID);

                if (v != null)
                {
                    // FTRAK is the default, so a stored model replaces it; a caller that passed
                    // FTRAK2 keeps FTRAK2.
                    if (_model == ModelNumber.FTRAK)
                        _model = (ModelNumber)v.ModelNumber;

                    tempVKDGuid = v.VKDGroupGUID;
                    if (v.DeviceSerialNumber != null && v.DeviceSerialNumber != 0)
                    {
                        // Example: stored serial 1234 and caller serial 5678 means the stored
                        // assignment is for another device, so the employee is treated as new:
                        // nothing is preselected and Assign will ask before replacing it.
                        if (v.DeviceSerialNumber != _deviceSerialNumber && _deviceSerialNumber != 0)
                        {
                            cbEmployee.SelectedIndex = -1;
                            cbVKDGroup.SelectedIndex = -1;
                            _employeeGUID = Guid.Empty;
                        }

                        //Auto-fill the serial number if we are only doing an edit.
                        if (_deviceSerialNumber == 0)
                            _deviceSerialNumber = (uint)v.DeviceSerialNumber;
                    }
                }
            }

            // Must run after _model is final and before the list is bound, since it renames or
            // removes an entry of _vkdGroups.
            AddCollectorOnly(_model);

            //If the VKD group is not visible, then we are auto-assigning the default group to the employee.
            if (!cbVKDGroup.Visible)
                tempVKDGuid = garsaTra.VKDGroup.DefaultGroup;

            // Bound after AddCollectorOnly so the combo box shows the edited list; SelectedValue
            // is set only after binding.
            cbVKDGroup.DataSource = _vkdGroups;
            cbEmployee.DataSource = _employees;

            cbEmployee.SelectedValue = _employeeGUID;
            // Setting the value raises SelectedIndexChanged, which updates the collector-only
            // note.
            cbVKDGroup.SelectedValue = tempVKDGuid;
        }

        /// <summary>
        /// With FTRAK2 the collector-only group is renamed in memory; with any other model it is
        /// removed from the list; if the list has no such group nothing changes.
        /// </summary>
        private void AddCollectorOnly(ModelNumber Model)
        {
            //Collector Only is only offered on the newer model.

            garsaTra.EntityFramework.Entities.VKDGroup collectorOnly = _vkdGroups.FirstOrDefault(v => v.VKDGroupGUID == garsaTra.VKDGroup.CollectorOnly);

            if (collectorOnly != null)
            {
                //If we are doing the newer model, set the name
                if (Model == ModelNumber.FTRAK2)
                    collectorOnly.DisplayName = "<Collector Only>";
                else
                {
                    //Remove it completely if we are any other model
                    _vkdGroups.Remove(collectorOnly);
                }
            }
        }

        /// <summary>
        /// Parses the selected value's string form; returns Guid.Empty when nothing is selected.
        /// </summary>
        public Guid EmployeeGUID
        {
            get
            {
                Guid employeeGUID = Guid.Empty;

                if (cbEmployee.SelectedValue != null && cbEmployee.SelectedValue.ToString().Length > 0)
                    employeeGUID = new Guid(cbEmployee.SelectedValue.ToString());

                return employeeGUID;
            }
        }

        public Guid VKDGroupGUID
        {
            get
            {
                Guid vkdGroupGUID = Guid.Empty;

                if (cbVKDGroup.SelectedValue != null && cbVKDGroup.SelectedValue.ToString().Length > 0)
                    vkdGroupGUID = new Guid(cbVKDGroup.SelectedValue.ToString());

                return vkdGroupGUID;
            }
        }

        /// <summary>
        /// Returns the combo box text only when a value is selected, otherwise an empty string.
        /// </summary>
        public string VKDGroupDisplayName
        {
            get
            {
                string displayName = string.Empty;

                if (cbVKDGroup.SelectedValue != null && cbVKDGroup.SelectedValue.ToString().Length > 0)
                    displayName = cbVKDGroup.Text;

                return displayName;
            }
        }

        private void btnAssign_Click(object sender, EventArgs e)
        {
            // Both an employee and a set must be chosen; with the picker hidden the set is the
            // default group.
            if (EmployeeGUID != Guid.Empty && VKDGroupGUID != Guid.Empty)
            {
                VKDGroupAssignment vkdb = IoC.Get<VKDGroupAssignment>();
                VKDGroupEmployee vkdgEmployee = vkdb.GetVKDGroupEmployee(EmployeeGUID);

                // Asks only when the picker is shown, the chosen employee already has an
                // assignment and the dialog was not opened for that employee; answering No leaves
                // the dialog open without saving.
                if (cbVKDGroup.Visible && vkdgEmployee != null && _employeeGUID == Guid.Empty)
                {
                    if (MessageBox.Show(this,
                        string.Format("{0} already has a {1} with the cost code set {2}.{3}{3}Do you wish to unassign the previous {1} and assign a new one with the cost code set {4}?", vkdgEmployee.Employee.DisplayName(UserSettings.LastNameFirst), _messageName, vkdgEmployee.VKDGroup.DisplayName, Environment.NewLine, cbVKDGroup.Text),
                        "Assign Employee",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                        Save();
                }
                else
                    Save();
            }
            else
            {
                // The warning mentions the cost code set only when its picker is shown.
                if (cbVKDGroup.Visible)
                    MessageBox.Show(this, "Please select an employee and cost code set from the lists.", "Assign Employee", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                    MessageBox.Show(this, "Please select an employee from the list.", "Assign Employee", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Builds a new record from the current selections, the serial and the model cast to short;
        /// setting DialogResult to OK closes the modal dialog.
        /// </summary>
        private void Save()
        {
            VKDGroupAssignment vkdb = IoC.Get<VKDGroupAssignment>();
            VKDGroupEmployee vkdge = new VKDGroupEmployee()
            {
                EmployeeGUID = EmployeeGUID,
                VKDGroupGUID = VKDGroupGUID,
                DeviceSerialNumber = _deviceSerialNumber,
                ModelNumber = (short)_model
            };
            vkdb.SaveVKDGroupEmployee(vkdge);

            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void AssignEmployee_Load(object sender, EventArgs e)
        {
            // Run at Load rather than in the constructor so that the edit constructor's changes
            // and the picker visibility are already in place.
            LoadData();
        }

        private void cbEmployee_DropDown(object sender, EventArgs e)
        {
            // The flag is shared with cbVKDGroup's handlers; it tells the key handlers whether a
            // list is open.
            _dropped = true;
        }

        private void cbEmployee_DropDownClosed(object sender, EventArgs e)
        {
            _dropped = false;
        }

        private void cbEmployee_KeyDown(object sender, KeyEventArgs e)
        {
            //If the user navigates the combo box, leave it how it is.
            //Otherwise close the dropdown.
            if (_dropped && !Validation.IsNavigationKey(e))
                cbEmployee.DroppedDown = false;
        }

        private void cbVKDGroup_DropDown(object sender, EventArgs e)
        {
            _dropped = true;
        }

        private void cbVKDGroup_DropDownClosed(object sender, EventArgs e)
        {
            _dropped = false;
        }
        private void cbVKDGroup_KeyDown(object sender, KeyEventArgs e)
        {
            //If the user navigates the combo box, leave it how it is.
            //Otherwise close the dropdown.
            if (_dropped && !Validation.IsNavigationKey(e))
                cbVKDGroup.DroppedDown = false;
        }

        private void cbVKDGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Shows the note only while the collector-only group is selected.
            lblCollectorOnly.Visible = VKDGroupGUID == garsaTra.VKDGroup.CollectorOnly;
        }
    }
}
