using System;
using System.Data;

namespace garsaTra.DataLayer
{
    /// <summary>
    /// Typed DataSet written by hand (its designer code is missing), holding only the tables, columns
    /// and methods that the code uses; Fill adds any further column a procedure returns.
    /// </summary>
    public partial class dsClockPoint : DataSet
    {
        public dsClockPoint()
        {
            DataSetName = "dsClockPoint";
        }

        public partial class EmployeesAndCrewsDataTable : TypedTable<EmployeesAndCrewsRow>
        {
            public EmployeesAndCrewsDataTable() : base("EmployeesAndCrews") { }
        }

        public partial class EmployeesAndCrewsRow : TypedRow
        {
            internal EmployeesAndCrewsRow(DataRowBuilder builder) : base(builder) { }
            public Guid GUID { get => Get<Guid>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public bool IsCrew { get => Get<bool>(); set => Set(value); }
        }
    }
}
