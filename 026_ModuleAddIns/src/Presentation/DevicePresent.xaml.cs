/*
 * Shows the status of one connected device. When the control becomes visible, it builds the model
 * name and hex serial number from Configuration and looks up the device's group assignment through
 * a VKDGroupAssignment taken from the IoC container. It then sets the assignment text and the two
 * buttons to match. Configuration must be set before the control is shown. Button clicks are
 * passed on to whoever subscribed to the two public handler fields.
 */
using System;
using MitaTo.DependencyResolution;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using garsaTra.EntityFramework.Entities;
using garsaTra.VKD;
using garsaTra.VKD.Business;

namespace ModuleAddIns.Presentation
{
    public partial class DevicePresent : UserControl
    {
        /// <summary>
        /// Resolved once in the constructor; Refresh reads and writes straight through to it.
        /// </summary>
        private VKDGroupAssignment _vkdGroupAssignment;
        /// <summary>
        /// Raised with the clicked button as sender and EventArgs.Empty; while left null, a click
        /// does nothing.
        /// </summary>
        public EventHandler ChangeCostCodeSetButtonClick;
        public EventHandler AssignEmployeeButtonClick;

        /// <summary>
        /// Display name rebuilt on each showing and reused in the assigned-to and clock messages.
        /// </summary>
        string _vkdName = string.Empty;

        public DevicePresent()
        {
            InitializeComponent();
            _vkdGroupAssignment = IoC.Get<VKDGroupAssignment>();
        }
        
        public GetConfiguration Configuration { get; set; }

        public System.Xml.Linq.XDocument Refresh
        {
            get { return _vkdGroupAssignment.Refresh; }
            set { _vkdGroupAssignment.Refresh = value; }
        }
        
        void OnIsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Reads the current Visibility rather than the event arguments, so hiding the control
            // changes nothing.
            if (Visibility == System.Windows.Visibility.Visible)
            {
                // Cyclops gives "FastTrakker Pro"; any other model formats "FastTrakker " with an
                // empty suffix, and Trim drops the trailing space to leave "FastTrakker".
                _vkdName = string.Format("FastTrakker {0}", (Configuration.ModelNumber == garsaTra.Common.ModelNumber.Cyclops) ? "Pro" : "").Trim();
                uiModelTypeTextBlock.Text = _vkdName;
                // X8 pads to eight hex digits, so serial 0x1A2B shows as "(00001A2B)".
                uiSerialNumberTextBlock.Text = string.Format("({0:X8})", Configuration.SerialNumber);

                VKDGroupEmployee vkdGroupEmployee = _vkdGroupAssignment.GetVKDGroupEmployee(Configuration.SerialNumber);
                if (vkdGroupEmployee != null)
                {
                    // An assignment whose employee GUID is not in GetEmployees is treated as a
                    // deactivated employee, and the cost code set button is hidden.
                    Employee employee = _vkdGroupAssignment.GetEmployees().FirstOrDefault(em => em.EmployeeGUID == vkdGroupEmployee.EmployeeGUID);
                    if (employee == null)
                    {
                        uiAssignedToTextBlock.Visibility = System.Windows.Visibility.Visible;
                        uiAssignedToTextBlock.Text = String.Format("This {0} is assigned to a deactivated employee. You must assign it to an active employee before using it again.", _vkdName);
                        uiChangeCostCodeSetButton.Visibility = System.Windows.Visibility.Collapsed;
                        uiAssignEmployeeButton.Content = "ASSIGN TO AN EMPLOYEE";

                    }
                    else
                    {
                        VKDGroup vkdGroup = _vkdGroupAssignment.GetVKDGroups().FirstOrDefault(g => g.VKDGroupGUID == vkdGroupEmployee.VKDGroupGUID);
                        // If the group GUID matches no group, the text block keeps whatever
                        // visibility and text an earlier showing left, while the buttons below
                        // still switch to the assigned state.
                        if (employee != null && vkdGroup != null)
                        {
                            uiAssignedToTextBlock.Visibility = System.Windows.Visibility.Visible;
                            uiAssignedToTextBlock.Text = string.Format("Employee:  {0}\r\nCost code set:  {1}",
                                employee.DisplayNameLastNameFirst_true, vkdGroup.DisplayName);
                        }

                        uiAssignEmployeeButton.Content = "ASSIGN TO A DIFFERENT EMPLOYEE";
                        uiChangeCostCodeSetButton.Visibility = System.Windows.Visibility.Visible;
                    }
                }
                else
                {
                    uiAssignedToTextBlock.Visibility = System.Windows.Visibility.Collapsed;
                    uiChangeCostCodeSetButton.Visibility = System.Windows.Visibility.Collapsed;
                    uiAssignEmployeeButton.Content = "ASSIGN TO AN EMPLOYEE";
                }

                // The g format gives the current culture's short date and short time.
                uiVKDDateTimeTextBlock.Text =
                    string.Format("The current time on this {0} is\r\n{1:g}", _vkdName, Configuration.DateTime);
            }
        }

        private void uiChangeCostCodeSetButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (ChangeCostCodeSetButtonClick != null)
            {
                ChangeCostCodeSetButtonClick(sender, EventArgs.Empty);
            }
        }

        private void uiAssignEmployeeButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (AssignEmployeeButtonClick != null)
            {
                AssignEmployeeButtonClick(sender, EventArgs.Empty);
            }
        }
    }
}
