using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using garsaTra.Policies.DataLayer;


namespace garsaTra.Policies
{
    /// <summary>
    /// Typed as long so the mask fits in 64-bit storage; each value is one bit, and a record's mask
    /// can combine the policies applied.
    /// </summary>
    [Flags]
    public enum PolicyMask : long //done to ensure database storage can hold values
    {
        None = 0,
        Daily = 1,
        Weekly = 2,
        InOut = 4,
        Shift = 8,
        AutoLunch = 16,
        Travel = 32,
        MidnightSplit = 64,
        SpecialDayOfWeek = 128,
        ConsecutiveDay = 256,
        ExcludedCostCodes = 512,
        TortevelDaily = 1024,
        // The newer rules' bits: OvertimeRounding, Callout and ShiftVarianceAdjustment as
        // TimeRecordBuilder stores them on their records; the others fill the free bits.
        OvertimeRebalancing = 2048,
        OvertimeRounding = 4096,
        ShiftOvertimeAfter = 8192,
        Callout = 16384,
        ShiftDoubleOver = 32768,
        SiteDailyOvertime = 65536,
        ShiftVarianceAdjustment = 131072,
        ShiftDailyOvertime = 262144,
        /// <summary>
        /// This is 2^62, the highest positive single bit of a long, so it never overlaps the lower
        /// policy bits.
        /// </summary>
        NoPolicySelected = 4611686018427387904
    }

    /// <summary>
    /// One policy rule: it computes hours over a view, gives a settings control, validates and
    /// saves.
    /// </summary>
    public interface IPolicyRule : IDisposable
    {
        Guid RuleID { get; }

        /// <summary>
        /// The bit or bits this rule adds to PolicyMask.
        /// </summary>
        PolicyMask PolicyStatusMask { get; }

        /// <param name="EmployeeList">should have EmployeGUID and PayTypeCode (regular or regular/ot) columns</param>
        /// <param name="EmpListEmpIDCol">Employee guid</param>
        void Calculate(DataView dv, string EmployeeIDColumn, string HoursWorkedColumn
            , string WorkDateColumn, string PolicyGroupID, DateTime Start, DateTime End, DataView EmployeeList
            , string EmpListEmpIDCol);

        Control Settings();

        /// <summary>
        /// Call before Save so an invalid configuration is not stored.
        /// </summary>
        bool Valid();

        bool Save();

        string DisplayName { get; }
    }

    /// <summary>
    /// UI for one rule inside a policy group; Saving is called before the policy saves so any grid
    /// editing is committed.
    /// </summary>
    public interface IPolicyRuleConfigurationControl
    {
        /// <summary>
        /// The runtime rule associated with this configuration control
        /// </summary>
        IPolicyRule Rule { get; set; }

        /// <summary>
        /// Is this rule enabled or is it disabled in this group
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Validation routine will set this to True if there is something wrong with it
        /// </summary>
        bool Error { get; set; }

        /// <summary>
        /// When the policy is saving, it will call the configuration control and expect these method to be run
        /// to clean up anything left over from configuration such as grid editing, etc.
        /// </summary>
        void Saving();

        /// <summary>
        /// Has the policy changed on this rule compared to the initial setup
        /// </summary>
        bool Changed { get; }
    }
}
