/*
 * Defines the VKD tables as standalone typed tables whose columns come from their row classes'
 * properties, so Fill loads into matching columns and adds any other result column. The
 * constructor adds no tables to the DataSet, so callers create and fill the tables they need.
 * Typed getters throw on DBNull, so the nullable columns have Is...Null checks to call before
 * reading.
 */
using System;
using System.Data;

namespace garsaTra.DataLayer
{
    /// <summary>
    /// Typed DataSet written by hand (its designer code is missing), holding only the tables, columns
    /// and methods that the code uses; Fill adds any further column a procedure returns.
    /// </summary>
    public partial class VKDDataSet : DataSet
    {
        public VKDDataSet()
        {
            DataSetName = "VKDDataSet";
        }

        public partial class EmployeeVKDGroupDataTable : TypedTable<EmployeeVKDGroupRow>
        {
            public EmployeeVKDGroupDataTable() : base("EmployeeVKDGroup") { }
            /// <summary>
            /// Arguments follow the row's property order, which is the column order AddRow relies
            /// on. Reordering the properties would shift values into the wrong columns.
            /// </summary>
            public EmployeeVKDGroupRow AddEmployeeVKDGroupRow(Guid EmployeeGUID, string DisplayName, Guid VKDGroupGUID, string VKDGroupDisplayName, uint DeviceSerialNumber,
                byte ModelNumber) =>
                AddRow(EmployeeGUID, DisplayName, VKDGroupGUID, VKDGroupDisplayName, DeviceSerialNumber, ModelNumber);
        }

        public partial class EmployeeVKDGroupRow : TypedRow
        {
            internal EmployeeVKDGroupRow(DataRowBuilder builder) : base(builder) { }
            public Guid EmployeeGUID { get => Get<Guid>(); set => Set(value); }
            public string DisplayName { get => Get<string>(); set => Set(value); }
            public Guid VKDGroupGUID { get => Get<Guid>(); set => Set(value); }
            public string VKDGroupDisplayName { get => Get<string>(); set => Set(value); }
            public uint DeviceSerialNumber { get => Get<uint>(); set => Set(value); }
            public byte ModelNumber { get => Get<byte>(); set => Set(value); }
            /// <summary>
            /// The device, model and VKD group columns may hold DBNull. Test them here before
            /// reading the typed property, which would throw StrongTypingException.
            /// </summary>
            public bool IsDeviceSerialNumberNull() => IsNull("DeviceSerialNumber");
            public void SetDeviceSerialNumberNull() => SetNull("DeviceSerialNumber");
            public bool IsModelNumberNull() => IsNull("ModelNumber");
            public void SetModelNumberNull() => SetNull("ModelNumber");
            public bool IsVKDGroupDisplayNameNull() => IsNull("VKDGroupDisplayName");
            public void SetVKDGroupDisplayNameNull() => SetNull("VKDGroupDisplayName");
            public bool IsVKDGroupGUIDNull() => IsNull("VKDGroupGUID");
            public void SetVKDGroupGUIDNull() => SetNull("VKDGroupGUID");
        }

        public partial class VKDGroupDataTable : TypedTable<VKDGroupRow>
        {
            public VKDGroupDataTable() : base("VKDGroup") { }
            public VKDGroupRow AddVKDGroupRow(Guid VKDGroupGUID, string DisplayName) =>
                AddRow(VKDGroupGUID, DisplayName);
        }

        public partial class VKDGroupRow : TypedRow
        {
            internal VKDGroupRow(DataRowBuilder builder) : base(builder) { }
            public Guid VKDGroupGUID { get => Get<Guid>(); set => Set(value); }
            public string DisplayName { get => Get<string>(); set => Set(value); }
        }

        public partial class VKDGroupActivityDataTable : TypedTable<VKDGroupActivityRow>
        {
            public VKDGroupActivityDataTable() : base("VKDGroupActivity") { }
        }

        public partial class VKDGroupActivityRow : TypedRow
        {
            /// <summary>
            /// This row declares no properties, so its table starts with no columns and holds only
            /// what Fill adds. Its values are reached through the DataRow indexer.
            /// </summary>
            internal VKDGroupActivityRow(DataRowBuilder builder) : base(builder) { }
        }
    }
}
