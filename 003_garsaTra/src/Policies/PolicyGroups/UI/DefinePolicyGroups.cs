/*
 * A list box of groups sits on the left and the PolicySettings panel for the selected group fills
 * the rest. Every route that changes the shown group, whether a selection change, the Add or
 * Rename dialog, or closing the form, goes through SaveRules first. This way pending rule edits
 * are written under the group they belong to. SelectedGroupID is the one source of which group is
 * chosen.
 */
using System;
using System.Windows.Forms;

namespace garsaTra.Policies.PolicyGroups.UI
{
    /// <summary>
    /// Defines the policy groups: the list of groups (added and renamed through the PolicyGroup
    /// dialog) and, for the selected group, its rules in PolicySettings, saved before another group
    /// is chosen or the dialog closes.
    /// </summary>
    public class DefinePolicyGroups : Form
    {
        private readonly ListBox lstGroups = new ListBox { Dock = DockStyle.Left, Width = 200 };
        private readonly PolicySettings policySettings = new PolicySettings { Dock = DockStyle.Fill };
        private readonly Button btnAdd = new Button { Text = "Add Group", Dock = DockStyle.Left, Width = 100 };
        private readonly Button btnRename = new Button { Text = "Rename", Dock = DockStyle.Left, Width = 100 };
        private readonly Button btnClose = new Button { Text = "Close", Dock = DockStyle.Right, Width = 100, DialogResult = DialogResult.OK };
        private readonly DataLayer.PolicyGroups _policyGroups = new DataLayer.PolicyGroups();
        private readonly bool _addGroup;

        public DefinePolicyGroups()
            : this(false)
        {
        }

        /// <summary>
        /// With addGroup the dialog opens by asking for a new group.
        /// </summary>
        public DefinePolicyGroups(bool addGroup)
        {
            _addGroup = addGroup;
            Text = "Define Policy Groups";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(760, 480);
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            // Left-docked controls dock in reverse order of adding, so Add ends up leftmost and
            // Rename sits to its right.
            buttons.Controls.Add(btnRename);
            buttons.Controls.Add(btnAdd);
            buttons.Controls.Add(btnClose);
            // The fill panel is added before the docked list and button bar so that it docks last
            // and takes only the space left over.
            Controls.Add(policySettings);
            Controls.Add(lstGroups);
            Controls.Add(buttons);
            // Escape closes the form with Close's OK result; FormClosing saves either way.
            CancelButton = btnClose;

            lstGroups.DisplayMember = "Description";
            lstGroups.ValueMember = "PolicyGroupID";
            lstGroups.DataSource = _policyGroups.Items;
            lstGroups.SelectedIndexChanged += lstGroups_SelectedIndexChanged;
            btnAdd.Click += (sender, e) => EditGroup(string.Empty);
            btnRename.Click += (sender, e) => EditGroup(SelectedGroupID);
            Load += (sender, e) => { if (_addGroup) EditGroup(string.Empty); else ShowGroup(); };
            FormClosing += (sender, e) => SaveRules();
        }

        private string SelectedGroupID
        {
            // Empty when nothing is selected, which ShowGroup treats as nothing to show.
            get { return lstGroups.SelectedValue == null ? string.Empty : lstGroups.SelectedValue.ToString(); }
        }

        private void lstGroups_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowGroup();
        }

        private void ShowGroup()
        {
            // Returns early when the group is already shown, so a repeated selection event neither
            // saves nor reloads.
            if (SelectedGroupID.Length == 0 || SelectedGroupID == policySettings.PolicyGroupID)
                return;
            // Saves the old group's edits before PolicySettings switches to the new ID.
            SaveRules();
            policySettings.PolicyGroupID = SelectedGroupID;
        }

        private void SaveRules()
        {
            // Saves only when a group is shown and its panel reports changes.
            if (!string.IsNullOrEmpty(policySettings.PolicyGroupID) && policySettings.Changed)
                policySettings.Save();
        }

        private void EditGroup(string policyGroupID)
        {
            // An empty ID opens the dialog for a new group; otherwise it renames the given one.
            using (PolicyGroup dialog = new PolicyGroup(policyGroupID))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                _policyGroups.Load();
                // Setting SelectedValue can itself raise SelectedIndexChanged; the ShowGroup call
                // after it then returns early because the ID already matches.
                lstGroups.SelectedValue = dialog.PolicyGroupID;
                ShowGroup();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The form owns _policyGroups and disposes it together with itself.
            if (disposing)
                _policyGroups.Dispose();
            base.Dispose(disposing);
        }
    }
}
