/*
 * Stores the SQL Server Compact schema for 17 tables as public static strings. Each table has its
 * own group of fields: the table name, a CREATE TABLE statement, one CREATE INDEX statement (two
 * for tb_Employee), the index name and an UPDATE STATISTICS statement. The class has no methods
 * and only holds text. A caller must run each table's CREATE TABLE before that table's CREATE
 * INDEX and UPDATE STATISTICS, because both refer to the table. Most tables share Status
 * defaulting to 0, a Guid primary key and the columns E1 to E7. The fields are static and not
 * readonly, so an assignment anywhere changes what every later reader gets.
 */
#region Imports

using System;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Diagnostics;
using Microsoft.Win32;

#endregion

namespace garsaTra.CF.Data
{
    /// <summary>
    /// All sql statements are declared in this file
    /// so that the read code is more readable.
    /// </summary>
    public static class Sql
    {
        #region "Employee

        /// <summary>
        /// Bare table name. The same literal is written again inside the CREATE TABLE, CREATE INDEX
        /// and UPDATE STATISTICS texts, and none of them reads this field, so a rename must edit
        /// all the strings that contain it.
        /// </summary>
        public static string SQL_EMPLOYEE_TABLE_NAME = "tb_Employee";

        /// <summary>
        /// Guid is the primary key. FirstName, LastName, Language and Permissions are NOT NULL with
        /// no default, so an insert that leaves out any of them fails, while Status falls back to
        /// 0. NVARCHAR(4000) is the widest nvarchar SQL Server Compact accepts, and Photo uses
        /// IMAGE to hold binary data. E1 to E7 have the same types in every table that has them:
        /// two INT, a DATETIME, a UNIQUEIDENTIFIER, then NVARCHAR of 100, 4000 and 4000.
        /// </summary>
        public static string SQL_EMPLOYEE_CREATE_TABLE = @"CREATE TABLE tb_Employee (
									Status INT DEFAULT 0, 
									Guid UNIQUEIDENTIFIER PRIMARY KEY NOT NULL, 
									Comments NVARCHAR(4000) DEFAULT NULL, 
									IdNumber NVARCHAR(50) DEFAULT NULL, 
									CreatedDate DATETIME DEFAULT NULL, 
									CreatedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									ModifiedDate DATETIME DEFAULT NULL, 
									ModifiedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									FirstName NVARCHAR(50) NOT NULL, 
									MiddleName NVARCHAR(50) DEFAULT NULL, 
									LastName NVARCHAR(50) NOT NULL, 
									Suffix NVARCHAR(10) DEFAULT NULL, 
									HireDate DATETIME DEFAULT NULL, 
									BirthDate DATETIME DEFAULT NULL, 
									Language SMALLINT NOT NULL, 
									Permissions BIGINT NOT NULL, 
									Pin NVARCHAR(100) DEFAULT NULL, 
									Photo IMAGE DEFAULT NULL, 
									E1 INT DEFAULT NULL, 
									E2 INT DEFAULT NULL, 
									E3 DATETIME DEFAULT NULL,
									E4 UNIQUEIDENTIFIER DEFAULT NULL,
									E5 NVARCHAR(100) DEFAULT NULL, 
									E6 NVARCHAR(4000) DEFAULT NULL, 
									E7 NVARCHAR(4000) DEFAULT NULL
									)";

        /// <summary>
        /// Ordinary non-unique index on Guid. Guid values are kept unique by the PRIMARY KEY in the
        /// table text, not by this statement. It needs tb_Employee to exist, so it runs after
        /// SQL_EMPLOYEE_CREATE_TABLE.
        /// </summary>
        public static string SQL_EMPLOYEE_CREATE_INDEX1 = @"CREATE INDEX pk_Employee on tb_Employee (Guid)";
        /// <summary>
        /// Second index, on Pin. Pin is nullable and this index is not unique, so several rows can
        /// share a Pin and many can have none. Unlike the Guid index, it has no matching name
        /// field.
        /// </summary>
        public static string SQL_EMPLOYEE_CREATE_INDEX2 = @"CREATE INDEX idx_EmployeePin on tb_Employee (Pin)";
        /// <summary>
        /// Name of the Guid index only, equal to the literal in SQL_EMPLOYEE_CREATE_INDEX1. The two
        /// are separate literals, so renaming the index means editing both; idx_EmployeePin has no
        /// counterpart.
        /// </summary>
        public static string SQL_EMPLOYEE_INDEX_NAME = @"pk_Employee";

        /// <summary>
        /// WITH FULLSCAN reads every row to rebuild the table's statistics instead of sampling, so
        /// its cost grows with row count: 10,000 employees means all 10,000 rows are read.
        /// </summary>
        public static string SQL_EMPLOYEE_UPDATE_STATS = @"UPDATE STATISTICS ON tb_Employee WITH FULLSCAN";

        #endregion

        #region "Jobsite"

        public static string SQL_JOBSITE_TABLE_NAME = "tb_Jobsite";

        /// <summary>
        /// Besides Guid, Name is the only required column. Flags defaults to 0 like Status and,
        /// being SMALLINT, holds -32768 to 32767. Latitude and Longitude are optional FLOAT values.
        /// </summary>
        public static string SQL_JOBSITE_CREATE_TABLE = @"CREATE TABLE tb_Jobsite (
									Status INT DEFAULT 0, 
									Guid UNIQUEIDENTIFIER PRIMARY KEY NOT NULL, 
									Comments NVARCHAR(4000) DEFAULT NULL, 
									IdNumber NVARCHAR(50) DEFAULT NULL, 
									CreatedDate DATETIME DEFAULT NULL, 
									CreatedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									ModifiedDate DATETIME DEFAULT NULL, 
									ModifiedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									Name NVARCHAR(150) NOT NULL, 
									ContactName NVARCHAR(200) DEFAULT NULL, 
									Flags SMALLINT DEFAULT 0,
									Latitude FLOAT DEFAULT NULL, 
									Longitude FLOAT DEFAULT NULL, 
									Photo IMAGE DEFAULT NULL, 
									E1 INT DEFAULT NULL, 
									E2 INT DEFAULT NULL, 
									E3 DATETIME DEFAULT NULL,
									E4 UNIQUEIDENTIFIER DEFAULT NULL,
									E5 NVARCHAR(100) DEFAULT NULL, 
									E6 NVARCHAR(4000) DEFAULT NULL, 
									E7 NVARCHAR(4000) DEFAULT NULL
									)";

        /// <summary>
        /// Same pattern as the Employee Guid index: a plain index on the primary key column,
        /// created after the table.
        /// </summary>
        public static string SQL_JOBSITE_CREATE_INDEX = @"CREATE INDEX pk_Jobsite ON tb_Jobsite (Guid)";
        public static string SQL_JOBSITE_INDEX_NAME = @"pk_Jobsite";

        public static string SQL_JOBSITE_UPDATE_STATS = @"UPDATE STATISTICS ON tb_Jobsite WITH FULLSCAN";

        #endregion

        #region "Activity"

        public static string SQL_ACTIVITY_TABLE_NAME = "tb_Activity";

        /// <summary>
        /// Name is required, while NameSpanish and the INT Color are optional. There is no Photo
        /// column, unlike Employee and Jobsite.
        /// </summary>
        public static string SQL_ACTIVITY_CREATE_TABLE = @"CREATE TABLE tb_Activity (
									Status INT DEFAULT 0, 
									Guid UNIQUEIDENTIFIER PRIMARY KEY NOT NULL, 
									Comments NVARCHAR(4000) DEFAULT NULL, 
									IdNumber NVARCHAR(50) DEFAULT NULL, 
									CreatedDate DATETIME DEFAULT NULL, 
									CreatedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									ModifiedDate DATETIME DEFAULT NULL, 
									ModifiedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									Name NVARCHAR(100) NOT NULL, 
									NameSpanish NVARCHAR(100) DEFAULT NULL, 
									Color INT DEFAULT NULL, 
									E1 INT DEFAULT NULL, 
									E2 INT DEFAULT NULL, 
									E3 DATETIME DEFAULT NULL,
									E4 UNIQUEIDENTIFIER DEFAULT NULL,
									E5 NVARCHAR(100) DEFAULT NULL, 
									E6 NVARCHAR(4000) DEFAULT NULL, 
									E7 NVARCHAR(4000) DEFAULT NULL
									)";

        public static string SQL_ACTIVITY_CREATE_INDEX = @"CREATE INDEX pk_Activity on tb_Activity (Guid)";
        public static string SQL_ACTIVITY_INDEX_NAME = @"pk_Activity";

        public static string SQL_ACTIVITY_UPDATE_STATS = @"UPDATE STATISTICS ON tb_Activity WITH FULLSCAN";

        #endregion

        #region "Equipment"

        public static string SQL_EQUIPMENT_TABLE_NAME = "tb_Equipment";

        /// <summary>
        /// JobsiteGuid and EquipmentTypeGuid hold Guids of rows in other tables but carry no
        /// REFERENCES clause, and no statement in this class declares a foreign key. The database
        /// therefore neither checks that those rows exist nor blocks their deletion. Rate is an
        /// optional FLOAT.
        /// </summary>
        public static string SQL_EQUIPMENT_CREATE_TABLE = @"CREATE TABLE tb_Equipment (
									Status INT DEFAULT 0, 
									Guid UNIQUEIDENTIFIER PRIMARY KEY NOT NULL, 
									Comments NVARCHAR(4000) DEFAULT NULL, 
									IdNumber NVARCHAR(50) DEFAULT NULL, 
									CreatedDate DATETIME DEFAULT NULL, 
									CreatedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									ModifiedDate DATETIME DEFAULT NULL, 
									ModifiedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									Name NVARCHAR(100) NOT NULL, 
									Details NVARCHAR(4000) DEFAULT NULL, 
                                                JobsiteGuid UNIQUEIDENTIFIER DEFAULT NULL,
                                                EquipmentTypeGuid UNIQUEIDENTIFIER DEFAULT NULL,
									AlternateIdNumber NVARCHAR(100) DEFAULT NULL, 
                                                Rate FLOAT DEFAULT NULL, 
									E1 INT DEFAULT NULL, 
									E2 INT DEFAULT NULL, 
									E3 DATETIME DEFAULT NULL,
									E4 UNIQUEIDENTIFIER DEFAULT NULL,
									E5 NVARCHAR(100) DEFAULT NULL, 
									E6 NVARCHAR(4000) DEFAULT NULL, 
									E7 NVARCHAR(4000) DEFAULT NULL
									)";

        public static string SQL_EQUIPMENT_CREATE_INDEX = @"CREATE INDEX pk_Equipment on tb_Equipment (Guid)";
        public static string SQL_EQUIPMENT_INDEX_NAME = @"pk_Equipment";

        public static string SQL_EQUIPMENT_UPDATE_STATS = @"UPDATE STATISTICS ON tb_Equipment WITH FULLSCAN";

        #endregion

        #region "EquipmentType"

        public static string SQL_EQUIPMENT_TYPE_TABLE_NAME = "tb_EquipmentType";

        /// <summary>
        /// Of the 14 tables with a Guid column, this is the only one where Guid is NOT NULL but not
        /// a PRIMARY KEY. Its only index is non-unique, so the schema lets two rows share a Guid.
        /// Name is nullable here, and there are no Comments or IdNumber columns.
        /// </summary>
        public static string SQL_EQUIPMENT_TYPE_CREATE_TABLE = @"CREATE TABLE tb_EquipmentType (
									Status INT DEFAULT 0, 
									Guid UNIQUEIDENTIFIER NOT NULL, 
									CreatedDate DATETIME DEFAULT NULL, 
									CreatedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									ModifiedDate DATETIME DEFAULT NULL, 
									ModifiedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									Name NVARCHAR(200) DEFAULT NULL, 
                                                E1 INT DEFAULT NULL, 
									E2 INT DEFAULT NULL, 
									E3 DATETIME DEFAULT NULL,
									E4 UNIQUEIDENTIFIER DEFAULT NULL,
									E5 NVARCHAR(100) DEFAULT NULL, 
									E6 NVARCHAR(4000) DEFAULT NULL, 
									E7 NVARCHAR(4000) DEFAULT NULL
									)";

        /// <summary>
        /// The only index on this table, and the only thing speeding lookups by Guid. It does not
        /// enforce uniqueness.
        /// </summary>
        public static string SQL_EQUIPMENT_TYPE_CREATE_INDEX = @"CREATE INDEX pk_EquipmentType on tb_EquipmentType (Guid)";
        public static string SQL_EQUIPMENT_TYPE_INDEX_NAME = @"pk_EquipmentType";

        public static string SQL_EQUIPMENT_TYPE_UPDATE_STATS = @"UPDATE STATISTICS ON tb_EquipmentType WITH FULLSCAN";

        #endregion

        #region "KnownEvent"

        public static string SQL_KNOWN_EVENT_TABLE_NAME = "tb_KnownEvent";

        /// <summary>
        /// EmployeeGuid, JobsiteGuid, ActivityGuid and EmployeeGroupGuid are all nullable and
        /// unchecked, so a row can exist with none of them set. Location is free text of up to 4000
        /// characters rather than numeric coordinates like Jobsite's Latitude and Longitude.
        /// </summary>
        public static string SQL_KNOWN_EVENT_CREATE_TABLE = @"CREATE TABLE tb_KnownEvent (
									Status INT DEFAULT 0, 
									Guid UNIQUEIDENTIFIER PRIMARY KEY NOT NULL, 
									CreatedDate DATETIME DEFAULT NULL, 
									CreatedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									ModifiedDate DATETIME DEFAULT NULL, 
									ModifiedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									EmployeeGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									JobsiteGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									ActivityGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									TouchDate DATETIME DEFAULT NULL, 
									Location NVARCHAR(4000) DEFAULT NULL, 
									EmployeeGroupGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									Comments NVARCHAR(4000) DEFAULT NULL,
									E1 INT DEFAULT NULL, 
									E2 INT DEFAULT NULL, 
									E3 DATETIME DEFAULT NULL,
									E4 UNIQUEIDENTIFIER DEFAULT NULL,
									E5 NVARCHAR(100) DEFAULT NULL, 
									E6 NVARCHAR(4000) DEFAULT NULL, 
									E7 NVARCHAR(4000) DEFAULT NULL
									)";

        public static string SQL_KNOWN_EVENT_CREATE_INDEX = @"CREATE INDEX pk_KnownEvent on tb_KnownEvent (Guid)";
        public static string SQL_KNOWN_EVENT_INDEX_NAME = @"pk_KnownEvent";

        public static string SQL_KNOWN_EVENT_UPDATE_STATS = @"UPDATE STATISTICS ON tb_KnownEvent WITH FULLSCAN";

        #endregion

        #region "Group"

        public static string SQL_GROUP_TABLE_NAME = "tb_Group";

        /// <summary>
        /// Name is required, while Kind (SMALLINT) and ListPosition (INT) are optional. Ordering by
        /// ListPosition therefore has to cope with nulls.
        /// </summary>
        public static string SQL_GROUP_CREATE_TABLE = @"CREATE TABLE tb_Group (
									Status INT DEFAULT 0, 
									Guid UNIQUEIDENTIFIER PRIMARY KEY NOT NULL, 
									CreatedDate DATETIME DEFAULT NULL, 
									CreatedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									ModifiedDate DATETIME DEFAULT NULL, 
									ModifiedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									Name NVARCHAR(100) NOT NULL, 
									Kind SMALLINT DEFAULT NULL, 
									ListPosition INT DEFAULT NULL, 
									E1 INT DEFAULT NULL, 
									E2 INT DEFAULT NULL, 
									E3 DATETIME DEFAULT NULL,
									E4 UNIQUEIDENTIFIER DEFAULT NULL,
									E5 NVARCHAR(100) DEFAULT NULL, 
									E6 NVARCHAR(4000) DEFAULT NULL, 
									E7 NVARCHAR(4000) DEFAULT NULL
									)";

        public static string SQL_GROUP_CREATE_INDEX = @"CREATE INDEX pk_Group on tb_Group (Guid)";
        public static string SQL_GROUP_INDEX_NAME = @"pk_Group";

        public static string SQL_GROUP_UPDATE_STATS = @"UPDATE STATISTICS ON tb_Group WITH FULLSCAN";

        #endregion

        #region "GroupMember"

        public static string SQL_GROUP_MEMBER_TABLE_NAME = "tb_GroupMember";

        /// <summary>
        /// There is no Guid or other key: a row is the pair GroupGuid and MemberGuid, both
        /// required. Nothing in the schema stops the same pair being inserted twice, and a DELETE
        /// filtered on that pair removes every copy.
        /// </summary>
        public static string SQL_GROUP_MEMBER_CREATE_TABLE = @"CREATE TABLE tb_GroupMember (
									Status INT DEFAULT 0, 
									GroupGuid UNIQUEIDENTIFIER NOT NULL, 
									MemberGuid UNIQUEIDENTIFIER NOT NULL, 
									Kind SMALLINT DEFAULT NULL, 
									E1 INT DEFAULT NULL, 
									E2 INT DEFAULT NULL, 
									E3 DATETIME DEFAULT NULL,
									E4 UNIQUEIDENTIFIER DEFAULT NULL,
									E5 NVARCHAR(100) DEFAULT NULL, 
									E6 NVARCHAR(4000) DEFAULT NULL, 
									E7 NVARCHAR(4000) DEFAULT NULL
									)";

        /// <summary>
        /// Indexes GroupGuid, which suits listing the members of one group. A search by MemberGuid
        /// alone gets no help from it.
        /// </summary>
        public static string SQL_GROUP_MEMBER_CREATE_INDEX = @"CREATE INDEX idx_GroupMember on tb_GroupMember (GroupGuid)";
        public static string SQL_GROUP_MEMBER_INDEX_NAME = @"idx_GroupMember";

        public static string SQL_GROUP_MEMBER_UPDATE_STATS = @"UPDATE STATISTICS ON tb_GroupMember WITH FULLSCAN";

        #endregion

        #region "FieldNote"

        public static string SQL_FIELDNOTE_TABLE_NAME = "tb_FieldNote";

        /// <summary>
        /// Photo, Audio and Media are three separate nullable IMAGE columns, so one note can carry
        /// any mix of them. CreatedDateLocal is a second DATETIME beside CreatedDate. AssocGuid and
        /// Kind are both optional.
        /// </summary>
        public static string SQL_FIELDNOTE_CREATE_TABLE = @"CREATE TABLE tb_FieldNote (
									Status INT  DEFAULT 0, 
									Guid UNIQUEIDENTIFIER PRIMARY KEY NOT NULL, 
									CreatedDate DATETIME DEFAULT NULL, 
									CreatedDateLocal DATETIME DEFAULT NULL,
									CreatedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									ModifiedDate DATETIME DEFAULT NULL, 
									ModifiedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									AssocGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									Kind SMALLINT DEFAULT NULL, 
									Comments NVARCHAR(4000) DEFAULT NULL, 
									Location NVARCHAR(4000) DEFAULT NULL, 
									Photo IMAGE DEFAULT NULL, 
									Audio IMAGE DEFAULT NULL, 
									Media IMAGE DEFAULT NULL, 
									E1 INT DEFAULT NULL, 
									E2 INT DEFAULT NULL, 
									E3 DATETIME DEFAULT NULL,
									E4 UNIQUEIDENTIFIER DEFAULT NULL,
									E5 NVARCHAR(100) DEFAULT NULL, 
									E6 NVARCHAR(4000) DEFAULT NULL, 
									E7 NVARCHAR(4000) DEFAULT NULL
									)";

        public static string SQL_FIELDNOTE_CREATE_INDEX = @"CREATE INDEX pk_FieldNote on tb_FieldNote (Guid)";
        public static string SQL_FIELDNOTE_INDEX_NAME = @"pk_FieldNote";

        public static string SQL_FIELDNOTE_UPDATE_STATS = @"UPDATE STATISTICS ON tb_FieldNote WITH FULLSCAN";

        #endregion

        #region "UsageStat"

        public static string SQL_USAGE_STAT_TABLE_NAME = "tb_UsageStat";

        /// <summary>
        /// Differs from the common layout: no Status, Guid or E1 to E7 columns, and no key. Type,
        /// ID and Count are NOT NULL with no default, so every insert must supply all three.
        /// Nothing prevents two rows with the same Type and ID.
        /// </summary>
        public static string SQL_USAGE_STAT_CREATE_TABLE = @"CREATE TABLE tb_UsageStat (
									Type NVARCHAR(50) NOT NULL, 
									ID NVARCHAR(200) NOT NULL,
									Count INT NOT NULL, 
									CreatedDate DATETIME DEFAULT NULL, 
									ModifiedDate DATETIME DEFAULT NULL 
									)";

        /// <summary>
        /// Indexes Type only, so a lookup by Type and ID can narrow by Type and must then test ID
        /// row by row. For example, 50 rows of one Type means up to 50 ID comparisons.
        /// </summary>
        public static string SQL_USAGE_STAT_CREATE_INDEX = @"CREATE INDEX idx_UsageStat on tb_UsageStat (Type)";
        public static string SQL_USAGE_STAT_INDEX_NAME = @"idx_UsageStat";

        public static string SQL_USAGE_STAT_UPDATE_STATS = @"UPDATE STATISTICS ON tb_UsageStat WITH FULLSCAN";

        #endregion

        #region "Media"

        public static string SQL_MEDIA_TABLE_NAME = "tb_Media";

        /// <summary>
        /// Data is IMAGE NOT NULL, so a media row cannot be stored without its bytes. OwnerGuid and
        /// the INT Kind are required as well.
        /// </summary>
        public static string SQL_MEDIA_CREATE_TABLE = @"CREATE TABLE tb_Media (
									Status INT DEFAULT 0, 
									Guid UNIQUEIDENTIFIER PRIMARY KEY NOT NULL, 
									OwnerGuid UNIQUEIDENTIFIER NOT NULL, 
									Kind INT NOT NULL, 
									Data IMAGE NOT NULL, 
									Location NVARCHAR(4000) DEFAULT NULL, 
									E1 INT DEFAULT NULL, 
									E2 INT DEFAULT NULL, 
									E3 DATETIME DEFAULT NULL,
									E4 UNIQUEIDENTIFIER DEFAULT NULL,
									E5 NVARCHAR(100) DEFAULT NULL, 
									E6 NVARCHAR(4000) DEFAULT NULL, 
									E7 NVARCHAR(4000) DEFAULT NULL
                                                )";

        /// <summary>
        /// Indexes Guid like the pk_ indexes elsewhere but is named idx_Media, and
        /// SQL_MEDIA_INDEX_NAME carries that same name.
        /// </summary>
        public static string SQL_MEDIA_CREATE_INDEX = @"CREATE INDEX idx_Media on tb_Media (Guid)";
        public static string SQL_MEDIA_INDEX_NAME = @"idx_Media";

        public static string SQL_MEDIA_UPDATE_STATS = @"UPDATE STATISTICS ON tb_Media WITH FULLSCAN";

        #endregion

        #region "Address"

        public static string SQL_ADDRESS_TABLE_NAME = "tb_Address";

        /// <summary>
        /// OwnerGuid is required, so every address row names an owning Guid, while every address
        /// part is optional. Radius is an optional FLOAT alongside the free-text Location.
        /// </summary>
        public static string SQL_ADDRESS_CREATE_TABLE = @"CREATE TABLE tb_Address (
									Status INT DEFAULT 0, 
									Guid UNIQUEIDENTIFIER PRIMARY KEY NOT NULL, 
									OwnerGuid UNIQUEIDENTIFIER NOT NULL, 
									Address1 NVARCHAR(200) DEFAULT NULL, 
									Address2 NVARCHAR(200) DEFAULT NULL, 
									City NVARCHAR(100) DEFAULT NULL, 
									State NVARCHAR(50) DEFAULT NULL, 
									Zip NVARCHAR(50) DEFAULT NULL, 
									Country NVARCHAR(100) DEFAULT NULL, 
									Radius FLOAT DEFAULT NULL, 
									Location NVARCHAR(4000) DEFAULT NULL, 
									E1 INT DEFAULT NULL, 
									E2 INT DEFAULT NULL, 
									E3 DATETIME DEFAULT NULL,
									E4 UNIQUEIDENTIFIER DEFAULT NULL,
									E5 NVARCHAR(100) DEFAULT NULL, 
									E6 NVARCHAR(4000) DEFAULT NULL, 
									E7 NVARCHAR(4000) DEFAULT NULL
									)";

        public static string SQL_ADDRESS_CREATE_INDEX = @"CREATE INDEX pk_Address on tb_Address (Guid)";
        public static string SQL_ADDRESS_INDEX_NAME = @"pk_Address";

        public static string SQL_ADDRESS_UPDATE_STATS = @"UPDATE STATISTICS ON tb_Address WITH FULLSCAN";

        #endregion

        #region "ContactInformation"

        public static string SQL_CONTACT_INFORMATION_TABLE_NAME = "tb_ContactInformation";

        /// <summary>
        /// There is no Guid column. Rows are found through OwnerGuid and told apart only by Type
        /// and Info, and all three are required. Two entries with the same owner, Type and Info are
        /// not prevented.
        /// </summary>
        public static string SQL_CONTACT_INFORMATION_CREATE_TABLE = @"CREATE TABLE tb_ContactInformation (
									Status INT DEFAULT 0, 
									Type NVARCHAR(200) NOT NULL, 
									Info NVARCHAR(200) NOT NULL, 
									OwnerGuid UNIQUEIDENTIFIER NOT NULL, 
									E1 INT DEFAULT NULL, 
									E2 INT DEFAULT NULL, 
									E3 DATETIME DEFAULT NULL,
									E4 UNIQUEIDENTIFIER DEFAULT NULL,
									E5 NVARCHAR(100) DEFAULT NULL, 
									E6 NVARCHAR(4000) DEFAULT NULL, 
									E7 NVARCHAR(4000) DEFAULT NULL
									)";

        /// <summary>
        /// With no key in this table, this index on OwnerGuid is its only index and serves fetching
        /// all contact rows for one owner.
        /// </summary>
        public static string SQL_CONTACT_INFORMATION_CREATE_INDEX = @"CREATE INDEX idx_ContactInformation on tb_ContactInformation (OwnerGuid)";
        public static string SQL_CONTACT_INFORMATION_INDEX_NAME = @"idx_ContactInformation";

        public static string SQL_CONTACT_INFORMATION_UPDATE_STATS = @"UPDATE STATISTICS ON tb_ContactInformation WITH FULLSCAN";

        #endregion

        #region "AssignedDevice"

        public static string SQL_ASSIGNED_DEVICE_TABLE_NAME = "tb_AssignedDevice";

        /// <summary>
        /// Type comes before Guid in the column order, whereas the other keyed tables put Guid
        /// right after Status. That order only matters to SELECT * or reads by column position.
        /// IssuedDate and ReturnedDate are both nullable.
        /// </summary>
        public static string SQL_ASSIGNED_DEVICE_CREATE_TABLE = @"CREATE TABLE tb_AssignedDevice (
									Status INT DEFAULT 0, 
									Type SMALLINT DEFAULT NULL,
									Guid UNIQUEIDENTIFIER PRIMARY KEY NOT NULL, 
									SerialNumber NVARCHAR(100) DEFAULT NULL,
									EntityGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									ActivityGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									IssuedDate DATETIME DEFAULT NULL, 
									ReturnedDate DATETIME DEFAULT NULL, 
									CreatedDate DATETIME DEFAULT NULL, 
									CreatedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									ModifiedDate DATETIME DEFAULT NULL, 
									ModifiedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									E1 INT DEFAULT NULL, 
									E2 INT DEFAULT NULL, 
									E3 DATETIME DEFAULT NULL,
									E4 UNIQUEIDENTIFIER DEFAULT NULL,
									E5 NVARCHAR(100) DEFAULT NULL, 
									E6 NVARCHAR(4000) DEFAULT NULL, 
									E7 NVARCHAR(4000) DEFAULT NULL
									)";

        public static string SQL_ASSIGNED_DEVICE_CREATE_INDEX = @"CREATE INDEX pk_AssignedDevice on tb_AssignedDevice (Guid)";
        public static string SQL_ASSIGNED_DEVICE_INDEX_NAME = @"pk_AssignedDevice";

        public static string SQL_ASSIGNED_DEVICE_UPDATE_STATS = @"UPDATE STATISTICS ON tb_AssignedDevice WITH FULLSCAN";

        #endregion

        #region "Session"

        public static string SQL_SESSION_TABLE_NAME = "tb_Session";

        /// <summary>
        /// All JobClock columns except SerialNumber and Date are SMALLINT, so a value outside
        /// -32768 to 32767 cannot be stored in them. EventCount is an optional INT.
        /// </summary>
        public static string SQL_SESSION_CREATE_TABLE = @"CREATE TABLE tb_Session (
									Status INT DEFAULT 0, 
									Guid UNIQUEIDENTIFIER PRIMARY KEY NOT NULL, 
									CreatedDate DATETIME DEFAULT NULL,
									CreatedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									ModifiedDate DATETIME DEFAULT NULL, 
									ModifiedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									CollectedDate DATETIME DEFAULT NULL,
									EventCount INT DEFAULT NULL, 
									JobClockSerialNumber NVARCHAR(100) DEFAULT NULL,
									JobClockVoltage SMALLINT DEFAULT NULL, 
									JobClockKind SMALLINT DEFAULT NULL, 
									JobClockFirmware SMALLINT DEFAULT NULL, 
									JobClockHardware SMALLINT DEFAULT NULL,
									JobClockModel SMALLINT DEFAULT NULL, 
									JobClockDate DATETIME DEFAULT NULL, 
									Comments NVARCHAR(4000) DEFAULT NULL,
									E1 INT DEFAULT NULL, 
									E2 INT DEFAULT NULL, 
									E3 DATETIME DEFAULT NULL,
									E4 UNIQUEIDENTIFIER DEFAULT NULL,
									E5 NVARCHAR(100) DEFAULT NULL, 
									E6 NVARCHAR(4000) DEFAULT NULL, 
									E7 NVARCHAR(4000) DEFAULT NULL
									)";

        public static string SQL_SESSION_CREATE_INDEX = @"CREATE INDEX pk_Session on tb_Session (Guid)";
        public static string SQL_SESSION_INDEX_NAME = @"pk_Session";

        public static string SQL_SESSION_UPDATE_STATS = @"UPDATE STATISTICS ON tb_Session WITH FULLSCAN";

        #endregion

        #region "RawEvent"

        public static string SQL_RAW_EVENT_TABLE_NAME = "tb_RawEvent";

        /// <summary>
        /// SessionGuid is NOT NULL, so each raw event must name a session, though no constraint
        /// checks that the session row exists. KeytabSerialNumber is NVARCHAR(50), half the width
        /// of Session's JobClockSerialNumber.
        /// </summary>
        public static string SQL_RAW_EVENT_CREATE_TABLE = @"CREATE TABLE tb_RawEvent (
									Status INT DEFAULT 0, 
									Guid UNIQUEIDENTIFIER PRIMARY KEY NOT NULL, 
									CreatedDate DATETIME DEFAULT NULL, 
									CreatedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									ModifiedDate DATETIME DEFAULT NULL, 
									ModifiedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									SessionGuid UNIQUEIDENTIFIER NOT NULL, 
									TouchDate DATETIME DEFAULT NULL, 
									KeytabSerialNumber NVARCHAR(50) DEFAULT NULL, 
									Comments NVARCHAR(4000) DEFAULT NULL,
									E1 INT DEFAULT NULL, 
									E2 INT DEFAULT NULL, 
									E3 DATETIME DEFAULT NULL,
									E4 UNIQUEIDENTIFIER DEFAULT NULL,
									E5 NVARCHAR(100) DEFAULT NULL, 
									E6 NVARCHAR(4000) DEFAULT NULL, 
									E7 NVARCHAR(4000) DEFAULT NULL
									)";

        public static string SQL_RAW_EVENT_CREATE_INDEX = @"CREATE INDEX pk_RawEvent on tb_RawEvent (Guid)";
        public static string SQL_RAW_EVENT_INDEX_NAME = @"pk_RawEvent";

        public static string SQL_RAW_EVENT_UPDATE_STATS = @"UPDATE STATISTICS ON tb_RawEvent WITH FULLSCAN";

        #endregion

        #region "SyncLog"

        public static string SQL_SYNC_LOG_TABLE_NAME = "tb_SyncLog";

        /// <summary>
        /// Has CreatedDate and CreatedByGuid but no Modified columns. Action and ResultCode are
        /// nullable INTs, and Counts is text of up to 4000 characters.
        /// </summary>
        public static string SQL_SYNC_LOG_CREATE_TABLE = @"CREATE TABLE tb_SyncLog (
									Status INT DEFAULT 0, 
									Guid UNIQUEIDENTIFIER PRIMARY KEY NOT NULL, 
									CreatedDate DATETIME DEFAULT NULL, 
									CreatedByGuid UNIQUEIDENTIFIER DEFAULT NULL, 
									Action INT DEFAULT NULL, 
									ResultCode INT DEFAULT NULL, 
									Counts NVARCHAR(4000) DEFAULT NULL, 
									E1 INT DEFAULT NULL, 
									E2 INT DEFAULT NULL, 
									E3 DATETIME DEFAULT NULL,
									E4 UNIQUEIDENTIFIER DEFAULT NULL,
									E5 NVARCHAR(100) DEFAULT NULL, 
									E6 NVARCHAR(4000) DEFAULT NULL, 
									E7 NVARCHAR(4000) DEFAULT NULL
									)";

        /// <summary>
        /// Plain index on this table's primary key column, following the pk_ naming most tables
        /// use.
        /// </summary>
        public static string SQL_SYNC_LOG_CREATE_INDEX = @"CREATE INDEX pk_SyncLog on tb_SyncLog (Guid)";
        public static string SQL_SYNC_LOG_INDEX_NAME = @"pk_SyncLog";

        /// <summary>
        /// Last per-table statistics refresh. Like the others, it names its table inline instead of
        /// reading SQL_SYNC_LOG_TABLE_NAME.
        /// </summary>
        public static string SQL_SYNC_LOG_UPDATE_STATS = @"UPDATE STATISTICS ON tb_SyncLog WITH FULLSCAN";

        #endregion
    }
}
