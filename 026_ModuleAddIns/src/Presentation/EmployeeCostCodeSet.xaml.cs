using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MitaTo.DependencyResolution;
using garsaTra;
using garsaTra.Common;
using garsaTra.VKD;
using garsaTra.VKD.Business;

namespace ModuleAddIns.Presentation
{
	/// <summary>
	/// The control to assign a cost code set to an employee.
	/// </summary>
	public partial class EmployeeCostCodeSet : UserControl
	{
		/// <summary>
		/// Empty until the control first becomes visible; it then holds the device name used in the
		/// reassignment prompt.
		/// </summary>
		private string _vkdName = string.Empty;
		private VKDGroupAssignment _vkdGroupAssignment;
		private List<garsaTra.EntityFramework.Entities.Employee> _employees;
		private List<garsaTra.EntityFramework.Entities.VKDGroup> _vkdGroups;
		private Guid _employeeGuid = Guid.Empty;

		/// <summary>
		/// Returns a new EmployeeCostCodeSet instance
		/// </summary>
		public EmployeeCostCodeSet()		  
		{
			InitializeComponent();
			_vkdGroupAssignment = IoC.Get<VKDGroupAssignment>();
		}

		/// <summary>
		/// The configuration to change.
		/// </summary>
		public GetConfiguration Configuration { get; set; }

		/// <summary>
		/// Controls the employee selection UI.
		/// </summary>
		public Visibility EmployeeVisibility
		{
			get { return uiSelectEmployeeStackPanel.Visibility; } set { uiSelectEmployeeStackPanel.Visibility = value; }
		}

		/// <summary>
		/// The updated configuration from this operation.
		/// </summary>
		public System.Xml.Linq.XDocument Refresh
		{
			// Passes through to the assignment object, so the value lives there rather than on
			// this control.
			get { return _vkdGroupAssignment.Refresh; } set { _vkdGroupAssignment.Refresh = value; }
		}

		/// <summary>
		/// Event to initialize the form when the control is visible
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Lists are reloaded every time the control is shown. Hiding also raises this event
			// but does nothing.
			if (Visibility == Visibility.Visible)
			{
				// Trim drops the trailing space left by the empty argument, e.g. "FastTrakker Pro"
				// or "FastTrakker".
				_vkdName = string.Format("FastTrakker {0}", Configuration.ModelNumber == ModelNumber.Pro ? "Pro" : "").Trim();

				_employees = _vkdGroupAssignment.GetEmployees().OrderBy(em => em.LastName).ThenBy(em => em.FirstName).ToList();
				uiEmployeeComboBox.ItemsSource = _employees;

				_vkdGroups = _vkdGroupAssignment.GetVKDGroups().OrderBy(v => v.DisplayName).ToList();
				uiCostCodeSetComboBox.ItemsSource = _vkdGroups;

				// Must run after _vkdGroups is filled and before preselection, so a removed
				// Collector Only group cannot be preselected.
				AddCollectorOnly();

				var employeeVKDGroup = _vkdGroupAssignment.GetVKDGroupEmployee(Configuration.SerialNumber);
				if (employeeVKDGroup != null)
				{
					var emp = _vkdGroupAssignment.GetEmployees().FirstOrDefault(em => em.EmployeeGUID == employeeVKDGroup.EmployeeGUID);
					var grp = _vkdGroupAssignment.GetVKDGroups().FirstOrDefault(g => g.VKDGroupGUID == employeeVKDGroup.VKDGroupGUID);

					if (emp != null && grp != null)
					{
						// _employeeGuid is set only here; it becomes OldEmployeeGuid in
						// OnNextButton.
						_employeeGuid = emp.EmployeeGUID;
						// Selects the instances from the bound lists, not the freshly queried
						// ones, so the combo boxes can match them.
						uiCostCodeSetComboBox.SelectedValue = _vkdGroups.FirstOrDefault(g => g.VKDGroupGUID == grp.VKDGroupGUID);
						uiEmployeeComboBox.SelectedValue = _employees.FirstOrDefault(em => em.EmployeeGUID == emp.EmployeeGUID);
					}
				}
			}
		}

		/// <summary>
		/// Add or remove the collector only option from the picker.
		/// </summary>
		private void AddCollectorOnly()
		{
			var collectorOnlyVkdGroup = _vkdGroups.FirstOrDefault(v => v.VKDGroupGUID == VKDGroup.CollectorOnly);
			if (collectorOnlyVkdGroup != null)
			{
				if (Configuration.ModelNumber == ModelNumber.Pro)
				{
					collectorOnlyVkdGroup.DisplayName = "<Collector Only>";
				}
				else
				{
					// Only Pro models keep the Collector Only group; other models never offer it.
					_vkdGroups.Remove(collectorOnlyVkdGroup);
				}
			}
		}

		/// <summary>
		/// Handles the form navigation change.
		/// </summary>
		/// <param name="OldEmployeeGuid"></param>
		/// <param name="NewEmployeeGuid"></param>
		/// <param name="VKDGroupGuid"></param>
		/// <returns></returns>
		public bool OnNextButton(out Guid OldEmployeeGuid, out Guid NewEmployeeGuid, out Guid VKDGroupGuid)
		{
			// OldEmployeeGuid is the preselected employee, or Guid.Empty when the device had no
			// valid assignment.
			OldEmployeeGuid = _employeeGuid;
			NewEmployeeGuid = Guid.Empty;
			VKDGroupGuid = Guid.Empty;
			var rtn = false;
			
			if(uiCostCodeSetComboBox.SelectedItem != null && uiEmployeeComboBox.SelectedItem != null)
			{
				var emp = uiEmployeeComboBox.SelectedItem as garsaTra.EntityFramework.Entities.Employee;
				NewEmployeeGuid = emp.EmployeeGUID;
				var grp = uiCostCodeSetComboBox.SelectedItem as garsaTra.EntityFramework.Entities.VKDGroup;
				VKDGroupGuid = grp.VKDGroupGUID;

				var assigedVKDGroup = _vkdGroupAssignment.GetVKDGroupEmployee(NewEmployeeGuid);
				// Confirmation is asked only when the chosen employee is not the one already
				// assigned to this device and has an assignment. Answering No returns false.
				if(assigedVKDGroup != null && NewEmployeeGuid != _employeeGuid)
				{
					var vkdGroup = _vkdGroupAssignment.GetVKDGroups().FirstOrDefault(g => g.VKDGroupGUID == assigedVKDGroup.VKDGroupGUID);

					if(MessageBox.Show(string.Format("{0} already has a {1} with the cost code set {2}.\r\n\r\nDo you wish to unassign the previous {1} and assign a new one with the cost code set {3}?", 
																			emp.DisplayNameLastNameFirst_true, _vkdName, vkdGroup.DisplayName, grp.DisplayName), 
																			"Assign Employee", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
					{
						rtn = true;
					}
				}
				else
				{
					rtn = true;
				}
			}
			else
			{
				MessageBox.Show("Please select an employee and cost code set from the lists.", "Assign Employee", MessageBoxButton.OK, MessageBoxImage.Exclamation);
			}

			return rtn;
		}
	}
}
