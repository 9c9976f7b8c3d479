/*
 * Declares four enums for the controls: entity kinds, a three-member display set, the add and edit
 * buttons a selection list can offer, and where its label sits.
 */
using System.Windows.Forms;

namespace garsaTra.Controls
{
    public enum EntityType
    {
        Employee,
        Site,
        Activity,
        // Members EntityGrid uses (another version of this enum)
        Equipment,
        EmployeeCategory,
        SiteCategory,
        ActivityCategory
    }

    public enum EntityTypeDisplay
    {
        Employee,
        Jobsite,
        Cost_Code
    }

    public enum SelectionListButtons
    {
        None,
        Add,
        Edit,
        AddAndEdit
    }

    public enum SelectionListLabelPosition
    {
        Above,
        Left
    }
}
