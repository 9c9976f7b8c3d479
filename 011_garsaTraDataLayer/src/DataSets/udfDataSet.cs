/*
 * Hand-built typed DataSet for the UDF tables: each table class derives from TypedTable over its
 * own row class, and each row class exposes its columns as typed properties that read and write
 * through the base Get and Set. UDF holds the definitions, UDFValues holds the values listed under
 * a UDFGUID, and UDFData carries an entity's Data together with its UDF, group, entity type and
 * value details in one row. Rows come from the tables through the internal DataRowBuilder
 * constructors, and each Add...Row method hands its arguments straight to AddRow. Columns that may
 * be DBNull get an Is...Null and Set...Null pair.
 */
using System;
using System.Data;

namespace garsaTra.DataLayer
{
    /// <summary>
    /// Typed DataSet written by hand (its designer code is missing), holding only the tables, columns
    /// and methods that the code uses; Fill adds any further column a procedure returns.
    /// </summary>
    public partial class udfDataSet : DataSet
    {
        public udfDataSet()
        {
            // The name becomes the root element when the set is written as XML or its schema is
            // read back.
            DataSetName = "udfDataSet";
        }

        public partial class UDFDataTable : TypedTable<UDFRow>
        {
            public UDFDataTable() : base("UDF") { }
            /// <summary>
            /// Hands the eighteen values to AddRow in the same order as the row properties are
            /// declared below, so adding or moving a column means changing both places in step;
            /// GUIDs and CreatedDate are taken as given, nothing is generated here.
            /// </summary>
            public UDFRow AddUDFRow(Guid UDFGUID, int UDFEntityTypeID, string DisplayName, string Description, int UDFObjectTypeID, int UDFValidationTypeID,
                Guid RegExGUID, Guid UDFGroupGUID, bool Visible, bool Display, int DisplayOrder, string DefaultData, string HeaderText,
                string FooterText, string PivotName, bool ALXRequired, DateTime CreatedDate, bool SystemUDF) =>
                AddRow(UDFGUID, UDFEntityTypeID, DisplayName, Description, UDFObjectTypeID, UDFValidationTypeID, RegExGUID, UDFGroupGUID,
                    Visible, Display, DisplayOrder, DefaultData, HeaderText, FooterText, PivotName, ALXRequired, CreatedDate, SystemUDF);
        }

        public partial class UDFRow : TypedRow
        {
            /// <summary>
            /// Internal so rows are created by the table through DataTable's row factory, not by
            /// callers; use AddUDFRow or the table to get one.
            /// </summary>
            internal UDFRow(DataRowBuilder builder) : base(builder) { }
            public Guid UDFGUID { get => Get<Guid>(); set => Set(value); }
            public int UDFEntityTypeID { get => Get<int>(); set => Set(value); }
            public string DisplayName { get => Get<string>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
            public int UDFObjectTypeID { get => Get<int>(); set => Set(value); }
            public int UDFValidationTypeID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// RegExGUID is typed as a non-nullable Guid, so when the column may be null call
            /// IsRegExGUIDNull before reading it.
            /// </summary>
            public Guid RegExGUID { get => Get<Guid>(); set => Set(value); }
            public Guid UDFGroupGUID { get => Get<Guid>(); set => Set(value); }
            public bool Visible { get => Get<bool>(); set => Set(value); }
            public bool Display { get => Get<bool>(); set => Set(value); }
            public int DisplayOrder { get => Get<int>(); set => Set(value); }
            public string DefaultData { get => Get<string>(); set => Set(value); }
            public string HeaderText { get => Get<string>(); set => Set(value); }
            public string FooterText { get => Get<string>(); set => Set(value); }
            public string PivotName { get => Get<string>(); set => Set(value); }
            public bool ALXRequired { get => Get<bool>(); set => Set(value); }
            public DateTime CreatedDate { get => Get<DateTime>(); set => Set(value); }
            public bool SystemUDF { get => Get<bool>(); set => Set(value); }
            /// <summary>
            /// Tests the RegExGUID column by name for DBNull; the string must match the column the
            /// RegExGUID property reads.
            /// </summary>
            public bool IsRegExGUIDNull() => IsNull("RegExGUID");
            public void SetRegExGUIDNull() => SetNull("RegExGUID");
            /// <summary>
            /// UDFValidationTypeID is an int property, so this check is how a caller tells a stored
            /// null apart from any number, including 0.
            /// </summary>
            public bool IsUDFValidationTypeIDNull() => IsNull("UDFValidationTypeID");
            public void SetUDFValidationTypeIDNull() => SetNull("UDFValidationTypeID");
        }

        public partial class UDFDataDataTable : TypedTable<UDFDataRow>
        {
            public UDFDataDataTable() : base("UDFData") { }
            /// <summary>
            /// Nineteen values go to AddRow in the order of the row properties below; each row
            /// repeats the group, entity type and value details next to the entity's Data, so
            /// EntityGUID and UDFGUID together identify what the row is about.
            /// </summary>
            public UDFDataRow AddUDFDataRow(Guid EntityGUID, int UDFEntityTypeID, Guid UDFGUID, string UDFGroupDisplayName, int UDFGroupDisplayOrder,
                int UDFGroupTypeID, string UDFDisplayName, string UDFDescription, int UDFDisplayOrder, string UDFEntityTypeAbbreviation,
                string UDFEntityTypeDescription, string Data, DateTime CreatedDate, DateTime ModifiedDate, Guid UDFValuesGUID,
                string UDFValuesData, string UDFValuesDisplayName, int UDFObjectTypeID, string ValidationData) =>
                AddRow(EntityGUID, UDFEntityTypeID, UDFGUID, UDFGroupDisplayName, UDFGroupDisplayOrder, UDFGroupTypeID, UDFDisplayName,
                    UDFDescription, UDFDisplayOrder, UDFEntityTypeAbbreviation, UDFEntityTypeDescription, Data, CreatedDate, ModifiedDate,
                    UDFValuesGUID, UDFValuesData, UDFValuesDisplayName, UDFObjectTypeID, ValidationData);
        }

        public partial class UDFDataRow : TypedRow
        {
            internal UDFDataRow(DataRowBuilder builder) : base(builder) { }
            public Guid EntityGUID { get => Get<Guid>(); set => Set(value); }
            public int UDFEntityTypeID { get => Get<int>(); set => Set(value); }
            public Guid UDFGUID { get => Get<Guid>(); set => Set(value); }
            public string UDFGroupDisplayName { get => Get<string>(); set => Set(value); }
            public int UDFGroupDisplayOrder { get => Get<int>(); set => Set(value); }
            public int UDFGroupTypeID { get => Get<int>(); set => Set(value); }
            public string UDFDisplayName { get => Get<string>(); set => Set(value); }
            public string UDFDescription { get => Get<string>(); set => Set(value); }
            public int UDFDisplayOrder { get => Get<int>(); set => Set(value); }
            public string UDFEntityTypeAbbreviation { get => Get<string>(); set => Set(value); }
            public string UDFEntityTypeDescription { get => Get<string>(); set => Set(value); }
            public string Data { get => Get<string>(); set => Set(value); }
            public DateTime CreatedDate { get => Get<DateTime>(); set => Set(value); }
            public DateTime ModifiedDate { get => Get<DateTime>(); set => Set(value); }
            public Guid UDFValuesGUID { get => Get<Guid>(); set => Set(value); }
            public string UDFValuesData { get => Get<string>(); set => Set(value); }
            public string UDFValuesDisplayName { get => Get<string>(); set => Set(value); }
            public int UDFObjectTypeID { get => Get<int>(); set => Set(value); }
            public string ValidationData { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Data and UDFValuesData are string properties that can hold DBNull; test or store the
            /// null through these pairs rather than through the properties.
            /// </summary>
            public bool IsDataNull() => IsNull("Data");
            public void SetDataNull() => SetNull("Data");
            public bool IsUDFValuesDataNull() => IsNull("UDFValuesData");
            public void SetUDFValuesDataNull() => SetNull("UDFValuesData");
        }

        public partial class UDFEntityTypeDataTable : TypedTable<UDFEntityTypeRow>
        {
            /// <summary>
            /// The UDFEntityType table declares no typed columns or add method, so any columns it
            /// is given are reached through the DataRow indexer.
            /// </summary>
            public UDFEntityTypeDataTable() : base("UDFEntityType") { }
        }

        public partial class UDFEntityTypeRow : TypedRow
        {
            internal UDFEntityTypeRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class UDFValuesDataTable : TypedTable<UDFValuesRow>
        {
            public UDFValuesDataTable() : base("UDFValues") { }
            /// <summary>
            /// Seven values go to AddRow in the order of the row properties; UDFGUID is the same
            /// key column the UDF and UDFData tables carry.
            /// </summary>
            public UDFValuesRow AddUDFValuesRow(Guid UDFGUID, Guid UDFValuesGUID, string Data, string DisplayName, string ValidationData, bool Visible,
                string Description) =>
                AddRow(UDFGUID, UDFValuesGUID, Data, DisplayName, ValidationData, Visible, Description);
        }

        public partial class UDFValuesRow : TypedRow
        {
            internal UDFValuesRow(DataRowBuilder builder) : base(builder) { }
            public Guid UDFGUID { get => Get<Guid>(); set => Set(value); }
            public Guid UDFValuesGUID { get => Get<Guid>(); set => Set(value); }
            public string Data { get => Get<string>(); set => Set(value); }
            public string DisplayName { get => Get<string>(); set => Set(value); }
            public string ValidationData { get => Get<string>(); set => Set(value); }
            public bool Visible { get => Get<bool>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Description is the only UDFValues column given a null pair.
            /// </summary>
            public bool IsDescriptionNull() => IsNull("Description");
            public void SetDescriptionNull() => SetNull("Description");
        }
    }
}
