/*
 * A dialog for adding or renaming a single policy group, identified by a GUID string and described
 * by the name typed in the text box. The parameterless constructor only builds the controls and
 * icons. The ID constructor also loads the existing row and switches to edit mode. Typing marks
 * the form as changed. OK and the close prompt both go through Save, which inserts under a new
 * GUID or updates the loaded ID. After OK, callers read PolicyGroupID to learn which group was
 * saved.
 */
using System;
using System.Windows.Forms;

using garsaTra.Common;
using garsaTra.Policies.DataLayer;
using dsPoliciesAndGroups = garsaTra.DataLayer.Policies.dsPoliciesAndGroups;

namespace garsaTra.Policies.PolicyGroups.UI
{
    public partial class PolicyGroup : Form
    {
        private string _policyGroupID = string.Empty;
        private bool _changed;
        private bool _addNew = true;

        public PolicyGroup()
        {
            InitializeComponent();

            this.Icon = garsaTra.Resources.Resource.GetIcon(garsaTra.Resources.Icons.Icon.PolicyGroup);
            this.pictureBox1.Image = garsaTra.Resources.Resource.GetIcon(garsaTra.Resources.Icons.Icon.PolicyGroup, garsaTra.Resources.IconSizes.Normal).ToBitmap();
        }

        public PolicyGroup(string policyGroupID)
            : this()
        {
            _policyGroupID = policyGroupID;
            // A blank or whitespace-only ID leaves _addNew true, so the dialog behaves as the add
            // form.
            if (_policyGroupID.Trim().Length > 0)
            {
                DataLayer.PolicyGroup _directPolicyGroup = new DataLayer.PolicyGroup();
                dsPoliciesAndGroups.PolicyGroupRow _policyGroup = (dsPoliciesAndGroups.PolicyGroupRow)_directPolicyGroup.Load(_policyGroupID);

                this.txtPolicyGroup.Text = _policyGroup.Description;

                // The title becomes the loaded name followed by " - Policy Group", for example
                // "Overtime - Policy Group".
                this.Text = string.Format("{0} - {1}", this.txtPolicyGroup.Text, "Policy Group");

                this.txtPolicyGroup.SelectAll();

                _addNew = false;
            }

            // Assigning txtPolicyGroup.Text above fires TextChanged and sets _changed, so it is
            // reset here to stop an untouched edit form from asking to save on close.
            _changed = false;
        }

        public string PolicyGroupID
        {
            get { return _policyGroupID; }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (this.Save())
            {
                // Setting DialogResult closes the modal dialog. FormClosing then sees _changed as
                // false, because Save cleared it, and does not prompt again.
                this.DialogResult = DialogResult.OK;
            }
        }

        private void txtPolicyGroup_TextChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        private bool Save()
        {
            bool _saved = false;

            string _policyGroup = this.txtPolicyGroup.Text.Trim();

            // A blank or whitespace-only name skips the data layer entirely and leaves _saved
            // false.
            if (_policyGroup.Length > 0)
            {
                try
                {
                    DataLayer.PolicyGroup _policyGroupEntity = new DataLayer.PolicyGroup();

                    _policyGroupEntity.Description = this.txtPolicyGroup.Text;

                    if (_addNew)
                    {
                        _policyGroupEntity.PolicyGroupID = Guid.NewGuid().ToString();
                        // The new ID is stored before Insert runs. If Insert throws, _addNew stays
                        // true, so the next attempt generates a fresh GUID.
                        _policyGroupID = _policyGroupEntity.PolicyGroupID;
                        _policyGroupEntity.Insert();
                    }
                    else
                    {
                        _policyGroupEntity.PolicyGroupID = this._policyGroupID;
                        _policyGroupEntity.Update();
                    }

                    _saved = true;
                    _changed = false;
                    // After the first successful insert, later saves from the same dialog update
                    // that record instead of inserting again.
                    _addNew = false;
                }
                catch (DuplicateRecordFound)
                {
                    // Only DuplicateRecordFound is caught here. Any other exception from Insert or
                    // Update propagates to the caller.
                    MessageBox.Show(this, "There is already a policy group with this name.", "Policy Group", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            if (!_saved)
            {
                this.errorProvider1.SetError(this.txtPolicyGroup, "There is already a policy group with this name.");
            }
            else
            {
                this.errorProvider1.SetError(this.txtPolicyGroup, "");
            }

            return _saved;
        }

        private void PolicyGroup_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The prompt appears only when there are unsaved edits and the text is not blank.
            // Closing with a blank box never asks.
            if (_changed && this.txtPolicyGroup.Text.Trim().Length > 0)
            {
                DialogResult _answer = MessageBox.Show(this, "Do you want to save changes?", "Policy Group", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (_answer == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
                else if (_answer == DialogResult.Yes)
                {
                    // A failed save keeps the form open. Answering No falls through and lets the
                    // form close without saving.
                    e.Cancel = !this.Save();
                }
            }
        }
    }
}
