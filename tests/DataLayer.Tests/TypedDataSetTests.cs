using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using garsaTra.DataLayer;
using Xunit;

namespace DataLayer.Tests
{
    /// <summary>
    /// The hand-written typed tables as the business objects fill them and as the data layer's
    /// commands read them back.
    /// </summary>
    public class TypedDataSetTests
    {
        [Fact]
        public void TablesTakeTheRowsTheirCallersAdd()
        {
            // garsaTra.Device adds a device row as (GUID, type letter, serial, status, type id).
            garsaTraDataSet.DeviceDataTable devices = Keytabs.NewDataTable();
            Guid guid = Guid.NewGuid();
            devices.AddDeviceRow(guid.ToString(), "K", "0000012345", 1, 3);
            Assert.Equal(1, devices.Count);
            garsaTraDataSet.DeviceRow device = devices.Single();
            Assert.Equal(new object[] { guid.ToString(), "K", "0000012345", (short)1, (short)3 }, device.ItemArray);

            // garsaTra.Groups adds (status, guid, name, kind, position); Kind reads back as the GroupKind it was.
            garsaTraDataSet.GroupsDataTable groups = Groups.NewDataTable();
            Guid groupGuid = Guid.NewGuid();
            groups.AddGroupsRow(1, groupGuid, "Crew A", (short)GroupKind.Site, 7L);
            Assert.Equal(GroupKind.Site, (GroupKind)groups[0].Kind);
            Assert.Equal(groupGuid, groups[0].GroupGuid);
            // What Update sends: the added rows, in a table of the same typed kind.
            garsaTraDataSet.GroupsDataTable changes = (garsaTraDataSet.GroupsDataTable)groups.GetChanges();
            Assert.Equal("Crew A", changes[0].Name);

            // Key lookups, and a DBNull column read through its typed property.
            garsaTraDataSet.TimeRecordDataTable records = new garsaTraDataSet.TimeRecordDataTable();
            garsaTraDataSet.TimeRecordRow record = (garsaTraDataSet.TimeRecordRow)records.NewRow();
            record.TimeRecordGUID = guid.ToString();
            records.Rows.Add(record);
            Assert.Same(record, records.FindByTimeRecordGUID(guid.ToString()));
            Assert.Null(records.FindByTimeRecordGUID(Guid.Empty.ToString()));
            Assert.True(record.IsStartOtherDataNull());
            Assert.Throws<StrongTypingException>(() => record.StartOtherData);
        }

        /// <summary>
        /// Every parameter of the data layer's insert/update/delete commands binds a column of the
        /// typed table those commands save.
        /// </summary>
        [Theory]
        [InlineData(typeof(Activity), typeof(garsaTraDataSet.ActivityDataTable))]
        [InlineData(typeof(Address), typeof(garsaTraDataSet.AddressDataTable))]
        [InlineData(typeof(Clock), typeof(garsaTraDataSet.DeviceDataTable))]
        [InlineData(typeof(Keytab), typeof(garsaTraDataSet.DeviceDataTable))]
        [InlineData(typeof(Company), typeof(garsaTraDataSet.CompanyDataTable))]
        [InlineData(typeof(Employee), typeof(garsaTraDataSet.EmployeeDataTable))]
        [InlineData(typeof(Site), typeof(garsaTraDataSet.SiteDataTable))]
        [InlineData(typeof(TimeRecord), typeof(garsaTraDataSet.TimeRecordDataTable))]
        [InlineData(typeof(UserDefinedField), typeof(udfDataSet.UDFDataTable))]
        [InlineData(typeof(UserDefinedFieldValue), typeof(udfDataSet.UDFValuesDataTable))]
        [InlineData(typeof(VKDGroup), typeof(VKDDataSet.VKDGroupDataTable))]
        [InlineData(typeof(EmployeeVKDGroup), typeof(VKDDataSet.EmployeeVKDGroupDataTable))]
        public void CommandParametersBindColumnsOfTheTypedTable(Type dataClass, Type tableType)
        {
            DataTable table = (DataTable)Activator.CreateInstance(tableType);
            using (SqlConnection connection = new SqlConnection())
            {
                var commands = dataClass.GetMethods().Where(m => m.IsStatic && m.ReturnType == typeof(SqlCommand) && m.Name.EndsWith("Command")).ToList();
                Assert.NotEmpty(commands);
                foreach (var factory in commands)
                {
                    SqlCommand command = (SqlCommand)factory.Invoke(null, new object[] { connection });
                    foreach (SqlParameter parameter in command.Parameters)
                    {
                        if (!string.IsNullOrEmpty(parameter.SourceColumn))
                        {
                            Assert.True(table.Columns.Contains(parameter.SourceColumn), $"{dataClass.Name}.{factory.Name}: {parameter.SourceColumn}");
                        }
                    }
                }
            }
        }
    }
}
