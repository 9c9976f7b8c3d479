using System.Data;
using EmployeePolicyGroup = garsaTra.DataLayer.Policies.EmployeePolicyGroup.EmployeePolicyGroup;
using dsPoliciesAndGroups = garsaTra.DataLayer.Policies.dsPoliciesAndGroups;

namespace garsaTra.Policies.DataLayer
{
    /// <summary>
    /// Every active employee with the policy group it follows, named as the user's settings order
    /// names (the Policy Groups screen's grid).
    /// </summary>
    public class EmployeePolicyGroups : IData
    {
        dsPoliciesAndGroups.EmployeePolicyGroupDataTable _dt = new dsPoliciesAndGroups.EmployeePolicyGroupDataTable();

        public dsPoliciesAndGroups.EmployeePolicyGroupDataTable Items
        {
            get { return _dt; }
        }

        public DataTable DataTable
        {
            get { return _dt; }
        }

        public void Load()
        {
            _dt = new EmployeePolicyGroup().Load(UserSettings.LastNameFirst);
        }

        public void Clear()
        {
            _dt.Clear();
        }

        public void Dispose()
        {
            _dt.Dispose();
        }
    }
}
