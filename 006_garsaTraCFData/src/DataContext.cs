using System;
using System.Collections;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.IO;

using garsaTra.CF.Util;

namespace garsaTra.CF.Data
{
    /// <summary>
    /// The DataContext class is responsible for maintaining all of the sdf database
    /// information for the application.
    /// </summary>
    public partial class DataContext
    {
        #region Private State
        #region Lists
        /// <summary>
        /// This data structure contains a list of all Employees
        /// </summary>
        private ArrayList employees = null;

        /// <summary>
        /// This data structure contains a list of all Jobsites
        /// </summary>
        private ArrayList jobsites = null;

        /// <summary>
        /// This data structure contains a list of all Activities
        /// </summary>
        private ArrayList activities = null;
        
        /// <summary>
        /// This data structure contains a list of all Groups
        /// </summary>
        private ArrayList groups = null;

        /// <summary>
        /// This data structure contains a list of all KnownEvents
        /// </summary>
        private ArrayList knownEvents = null;

        /// <summary>
        /// This data structure contains a list of all FieldNotes
        /// </summary>
        private ArrayList fieldNotes = null;

        /// <summary>
        /// This data structure contains a list of all Sessions
        /// </summary>
        private ArrayList sessions = null;

        /// <summary>
        /// This data structure contains a list of all Equipment
        /// </summary>
        private ArrayList equipments = null;        
        #endregion

        #region Misc
        /// <summary>
        /// The SdfPath is the path to the .SDF file on the handheld that
        /// is used with the embedded database located in the application.
        /// </summary>
        private string _sdfPath;

        /// <summary>
        /// Connection to the database for the application.
        /// </summary>
        private SqlCeConnection _sqlConnection;
        #endregion
        #endregion

        #region Public Interface
        #region Public Properties
        /// <summary>
        /// The settings handed to Start, kept for later use by the application.
        /// </summary>
        public ISettings Settings
        {
            get;
            private set;
        }

        public String ConnectionString
        {
            get;
            private set;
        }

        /// <summary>
        /// Singleton reference
        /// </summary>
        public static DataContext Instance
        {
            get
            {
                return Nested.instance;
            }
        }
        #endregion
        #endregion

        #region Private Code
        /// <summary>
        /// Initializes the necessary file paths and database connections for the DataContext.
        /// </summary>
        private void Setup()
        {
            // Folder tree is built one level at a time so each failed level is logged with its own
            // path. A failure is only logged and setup goes on to the next step.
            string path = @"\Application Data";

            // File.Exists is false for a directory, so this branch runs every time.
            // Directory.CreateDirectory does nothing when the folder already exists, so repeat
            // calls are harmless.
            if (!File.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch (Exception e)
                {
                    LogFile.Instance.AddException(e, String.Format("Failed to create [{0}]", path));
                }
            }

            // Child folder of the one above. It can only be created once the parent exists.
            path = Path.Combine(path, "Mitato");
            if (!File.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch (Exception e)
                {
                    LogFile.Instance.AddException(e, String.Format("Failed to create [{0}]", path));
                }
            }

            // Set the full database file path.
            _sdfPath = System.IO.Path.Combine(path, "AppData.sdf");
            // Other methods open their own short-lived connections from this string, so it must be
            // set before anything touches the database.
            ConnectionString = String.Format("Data Source={0}", _sdfPath);
            // A missing file gets an empty database with no tables. Refresh creates the tables
            // later, when each first load fails on a missing object.
            if (!File.Exists(_sdfPath))
            {
                LogFile.Instance.AddError(String.Format("Database not found [{0}]", _sdfPath));
                // CreateDatabase reads ConnectionString, so the string must be assigned before
                // this call.
                CreateDatabase();
            }

            // Establish the database connection.
            _sqlConnection = new SqlCeConnection(ConnectionString);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        private DataContext()
        {
            // Initialize the database
            Setup();
        }

        /// <summary>
        /// This is used when an import has been made that is bigger and will take up
        /// too much space, so this will completely erase everything (including Employees
        /// and Jobsites). 
        /// </summary>
        public void ClearAll()
        {
			// Order matters here. Stop runs the purge and releases the shared connection before
			// the file is deleted. Setup then recreates an empty file, and Start reloads every
			// list from it. Any exception along the way is only logged, so the context can be left
			// with the file deleted and the lists unloaded.
			try
			{
					// Stop the current databases connections, open the file and delete it, rebuild the database, and start it again
					Stop();
					// The file is removed outright. Every table, including the Employee and
					// Jobsite reference data, is lost, not just the sent records.
					File.Delete(_sdfPath);
					Setup();
					// Passes in the settings stored by the earlier Start, so ClearAll must only
					// run after Start has been called at least once.
					Start(Settings);
			}
			catch (Exception e)
			{
				LogFile.Instance.AddException(e);
			}
        }

        /// <summary>
        /// This function wraps each subreferesh function and attempts to fetch or load
        /// the requested data.  This is created so that if the database cannot be found
        /// it can be created.
        /// </summary>
        /// <param name="conn">Connection object wrapping the connection string</param>
        public void Refresh(SqlCeConnection conn)
        {

            // Times the whole load pass, including any table creation, for the log line at the
            // end.
            Stopwatch timer = new Stopwatch();
            timer.Start();


            // Each load has its own try block, so a failure in one list does not stop the lists
            // after it. A list whose load fails with another error stays as it was before this
            // call, or null on first start.
            try
            {
                LoadEmployees(conn);
            }
            catch (SqlCeException e)
            {
                // Perhaps we couldn't find the table.  If this is the
                // case, we'll attempt to build the tables and continue.
                // This error code (-2147217865) indicates an invalid object
                // specifier.
                if (e.HResult == -2147217865)
                {
                    // The Employee load may fail on any of these four tables, so all four are
                    // created together. If one of them already exists, CreateTable throws, and the
                    // exception leaves Refresh and goes up to Start.
                    CreateTable("Employee", conn);
                    CreateTable("AssignedDevice", conn);
                    CreateTable("Address", conn);
                    CreateTable("ContactInformation", conn);
                    // Second attempt on the new, empty tables. It is not guarded, so a second
                    // failure goes up to the caller.
                    LoadEmployees(conn);
                }
                else
                {
                    // Something different happened.  Show it.
                    LogFile.Instance.AddException(e, "LoadEmployees");
                }
            }

            try
            {
                // Same pattern as above. Create the missing table, then retry the load once.
                LoadJobsites(conn);
            }
            catch (SqlCeException e)
            {
                if (e.HResult == -2147217865)
                {
                    CreateTable("Jobsite", conn);
                    LoadJobsites(conn);
                }
                else
                {
                    LogFile.Instance.AddException(e, "LoadJobsites");
                }
            }

            try
            {
                LoadActivities(conn);
            }
            catch (SqlCeException e)
            {
                if (e.HResult == -2147217865)
                {
                    CreateTable("Activity", conn);
                    LoadActivities(conn);
                }
                else
                {
                    LogFile.Instance.AddException(e, "LoadActivities");
                }
            }

            try
            {
                // Equipment and EquipmentType are created together when the Equipment load finds a
                // missing object.
                LoadEquipments(conn);
            }
            catch (SqlCeException e)
            {
                if (e.HResult == -2147217865)
                {
                    CreateTable("Equipment", conn);
                    CreateTable("EquipmentType", conn);
                    LoadEquipments(conn);
                }
                else
                {
                    LogFile.Instance.AddException(e, "LoadEquipments");
                }
            }

            // Groups must load after employees, jobsites, activities and equipment. Group members
            // are resolved against those lists through FetchEntityWithGuid, and a member that is
            // not found yet is dropped without any error.
            try
            {
                LoadGroups(conn);
            }
            catch (SqlCeException e)
            {
                if (e.HResult == -2147217865)
                {
                    // The "Group" case in CreateTable also creates the GroupMember table and its
                    // index.
                    CreateTable("Group", conn);
                    LoadGroups(conn);
                }
                else
                {
                    LogFile.Instance.AddException(e, "LoadGroups");
                }
            }
            // Known events, field notes and sessions do not depend on other lists, so their order
            // after groups does not matter.
            try
            {
                LoadKnownEvents(conn);
            }
            catch (SqlCeException e)
            {
                if (e.HResult == -2147217865)
                {
                    CreateTable("KnownEvent", conn);
                    LoadKnownEvents(conn);
                }
                else
                {
                    LogFile.Instance.AddException(e, "LoadKnownEvents");
                }
            }

            try
            {
                LoadFieldNotes(conn);
            }
            catch (SqlCeException e)
            {
                if (e.HResult == -2147217865)
                {
                    CreateTable("FieldNote", conn);
                    LoadFieldNotes(conn);
                }
                else
                {
                    LogFile.Instance.AddException(e, "LoadFieldNotes");
                }
            }

            try
            {
                LoadSessions(conn);
            }
            catch (SqlCeException e)
            {
                if (e.HResult == -2147217865)
                {
                    // The "Session" case also creates the RawEvent table. Raw events have no
                    // in-memory list here, but EraseOldData and MarkRecentJcrRecordsUnsent both
                    // write to that table.
                    CreateTable("Session", conn);
                    LoadSessions(conn);
                }
                else
                {
                    LogFile.Instance.AddException(e, "LoadSessions");
                }
            }
            timer.Stop();
            // The log entry looks like "data:read:850ms" when the pass takes 850 milliseconds.
            LogFile.Instance.AddInfo("data:read:" + timer.ElapsedMilliseconds + "ms");
        }

        #region Start/Stop Methods
        /// <summary>
        /// Opens the database connection, and then refreshes all the necessary data
        /// to get ready for the application to run.
        /// </summary>
        /// <param name="settings">settings for the application</param>
        /// <returns>true if the refresh was successful</returns>
        public bool Start(ISettings settings)
        {
            // Store the settings for future
            Settings = settings;

            // The result is true only when the open succeeds and Refresh does not throw. Load
            // failures that Refresh catches and logs still give true.
            bool retval = false;
            try
            {
                // Connect to the database
                using (SqlCeConnection conn = new SqlCeConnection(ConnectionString))
                {
                    // One connection is shared by every loader in Refresh, and it is closed when
                    // the using block ends.
                    conn.Open();

                    // and refresh the data
                    Refresh(conn);
                    conn.Close();
                }
                retval = true;
            }
            catch (Exception e)
            {
                LogFile.Instance.AddException(e);
                // A failed Start still keeps the settings assigned above, so a later ClearAll
                // reuses them.
                retval = false;
            }

            return retval;
        }

        /// <summary>
        /// Closes an open database connection in the embedded database element.
        /// If something has not been disposed (which is a common cause), it will
        /// force a closing on the database connection.
        /// </summary>
        public void Stop()
        {
            // clear old data from the database
            EraseOldData(false);

            // Only the connection built in Setup is released here. The per-call connections used
            // elsewhere are disposed by their own using blocks.
            if (_sqlConnection != null)
            {
                _sqlConnection.Dispose();
            }
        }
        #endregion

        #region Load Methods
        /// <summary>
        /// Loads employee data from the database into the "employees" ArrayList if
        /// there are matches for that class,
        /// uses a reader here because only read is necessary in all cases
        /// </summary>
        /// <param name="conn">An open SqlCeConnection object</param>
        private void LoadEmployees(SqlCeConnection conn)
        {
            // Create a SQL connection with tb_Employee as the command,
            // so we can populate the data
            SqlCeCommand cmd = new SqlCeCommand();
            // TableDirect opens the table through the named index instead of running a SQL query,
            // so CommandText is a table name here.
            cmd.CommandType = System.Data.CommandType.TableDirect;
            cmd.CommandText = "tb_Employee";
            // The name must match an index created by SQL_EMPLOYEE_CREATE_TABLE or its index
            // scripts, or ExecuteReader throws.
            cmd.IndexName = "pk_Employee";
            cmd.Connection = conn;

            // Instance this list, as each index has a defined array in the table.
            employees = new ArrayList(1000);

            // Execute the reader against this command, so we can populate the employee
            // data into the table.
            SqlCeDataReader reader = cmd.ExecuteReader();
            // Columns are matched by position, not by name. Adding, removing or reordering a
            // column in tb_Employee shifts these cases. Positions that are not listed are read but
            // ignored.
            while (reader.Read())
            {
                // Create a new employee.
                Employee e = new Employee();

                // Loop from 0->end of reader through all possible Employee indices,
                // and populate the columns that are defined for the Employee object.
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // using the GetName function (for non-CF) may be slow,
                    // but as it checks on all iterations for i, it will
                    // not be difficult to move the data wherever it is
                    // needed on an object

                    // Convert each cell into a temporary object
                    object temp = reader[i];

                    // Check the index of each of the columns and load them
                    // to the values that are used for an Employee.
                    switch (i)
                    {
                        // Status is a bit field. Bit 1 means sent and bit 2 means read-only (see
                        // SetStatus), and other methods in this class test and set these bits.
                        case 0: e.Status = FormatSql.Int32FromSql(temp);
                            break;
                        case 1: e.Guid = FormatSql.GuidFromSql(temp);
                            break;
                        case 3: e.IdNumber = FormatSql.StringFromSql(temp);
                            break;
                        case 4: e.CreatedDate = FormatSql.DateTimeFromSql(temp);
                            break;
                        case 6: e.ModifiedDate = FormatSql.DateTimeFromSql(temp);
                            break;
                        case 8: e.FirstName = FormatSql.StringFromSql(temp);
                            break;
                        case 9: e.MiddleName = FormatSql.StringFromSql(temp);
                            break;
                        case 10: e.LastName = FormatSql.StringFromSql(temp);
                            break;
                        case 11: e.Suffix = FormatSql.StringFromSql(temp);
                            break;
                        // The column value goes through Int16FromSql, so it must fit a 16-bit
                        // integer.
                        case 14: e.Language = FormatSql.Int16FromSql(temp);
                            break;
                        case 15: e.Permissions = FormatSql.Int64FromSql(temp);
                            break;
                        case 16: e.Pin = FormatSql.StringFromSql(temp);
                            break;
                        case 18: e.ApplicationMask = FormatSql.Int32FromSql(temp);
                            break;
                    }
                }

                // Add the created Employee to the employees ArrayList
                employees.Add(e);
            }
            // The reader must be closed before the next loader runs on the same shared connection.
            reader.Close();

            // Sort uses the IComparable that Employee implements. Lookups by Guid elsewhere scan
            // the list in order, so the sort order does not affect them.
            employees.Sort(); // This isn't strictly necessary because the database will provide the correct order.
        }

        /// <summary>
        /// Loads Jobsite data from the database into the "jobsites" ArrayList if there are matches for that class,
        /// uses a reader here because only read is necessary in all cases
        /// </summary>
        /// <param name="conn">An open SqlCeConnection object</param>
        private void LoadJobsites(SqlCeConnection conn)
        {
            // Create a SQL connection with tb_Jobsite as the command,
            // so we can populate the data
            SqlCeCommand cmd = new SqlCeCommand();
            cmd.CommandType = System.Data.CommandType.TableDirect;
            cmd.CommandText = "tb_Jobsite";
            cmd.IndexName = "pk_Jobsite";
            cmd.Connection = conn;

            // Instance this list, as each index has a defined array in the table.
            jobsites = new ArrayList(1000);

            // Execute the reader against this command, so we can populate the jobsite
            // data into the table.
            SqlCeDataReader reader = cmd.ExecuteReader();
            // Column positions are fixed as in LoadEmployees. Changing the tb_Jobsite layout means
            // changing these cases.
            while (reader.Read())
            {
                // Create a new jobsite.
                Jobsite j = new Jobsite();

                // Loop from 0->end of reader through all possible Jobsite indices,
                // and populate the columns that are defined for the Jobsite object.
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // using the GetName function (for non-CF) may be slow,
                    // but as it checks on all iterations for i, it will
                    // not be difficult to move the data wherever it is
                    // needed on an object

                    // Convert each cell into a temporary object
                    object temp = reader[i];

                    // Check the index of each of the columns and load them
                    // to the values that are used for a Jobsite.
                    switch (i)
                    {
                        case 0: j.Status = FormatSql.Int32FromSql(temp);
                            break;
                        case 1: j.Guid = FormatSql.GuidFromSql(temp);
                            break;
                        case 3: j.IdNumber = FormatSql.StringFromSql(temp);
                            break;
                        case 4: j.CreatedDate = FormatSql.DateTimeFromSql(temp);
                            break;
                        case 6: j.ModifiedDate = FormatSql.DateTimeFromSql(temp);
                            break;
                        case 8: j.Name = FormatSql.StringFromSql(temp);
                            break;
                        // The value 999 is handed to DoubleFromSql as the value to use for an
                        // empty cell. It lies outside the range of any real latitude or longitude,
                        // so callers can tell a missing coordinate apart from a real one.
                        case 11: j.Latitude = FormatSql.DoubleFromSql(temp, 999d);
                            break;
                        case 12: j.Longitude = FormatSql.DoubleFromSql(temp, 999d);
                            break;
                    }
                }

                // Add the jobsite to the final data structure that is used for the class.
                jobsites.Add(j);
            }
            reader.Close();

            // This isn't strictly necessary because the database will provide the correct order.
            jobsites.Sort();
        }

        /// <summary>
        /// Loads Activity data from the database into the "activities" ArrayList if there are matches for that class,
        /// uses a reader here because only read is necessary in all cases
        /// </summary>
        /// <param name="conn">An open SqlCeConnection object</param>
        private void LoadActivities(SqlCeConnection conn)
        {
            // Create a SQL connection with tb_Activity as the command,
            // so we can populate the data
            SqlCeCommand cmd = new SqlCeCommand();
            cmd.CommandType = System.Data.CommandType.TableDirect;
            cmd.CommandText = "tb_Activity";
            cmd.IndexName = "pk_Activity";
            cmd.Connection = conn;

            // Instance this list, as each index has a defined array in the table.
            activities = new ArrayList(1000);

            // Execute the reader against this command, so we can populate the activity
            // data into the table.
            SqlCeDataReader reader = cmd.ExecuteReader();
            // Column positions must match the tb_Activity layout. Positions 9 and 15 hold the
            // other language names, so they are not next to each other.
            while (reader.Read())
            {
                // Create a new activity.
                Activity a = new Activity();

                // Loop from 0->end of reader through all possible Activity indices,
                // and populate the columns that are defined for the Activity object.
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // using the GetName function (for non-CF) may be slow,
                    // but as it checks on all iterations for i, it will
                    // not be difficult to move the data wherever it is
                    // needed on an object

                    // Convert each cell into a temporary object
                    object temp = reader[i];

                    // Check the index of each of the columns and load them
                    // to the values that are used for an Activity.
                    switch (i)
                    {
                        case 0: a.Status = FormatSql.Int32FromSql(temp);
                            break;
                        case 1: a.Guid = FormatSql.GuidFromSql(temp);
                            break;
                        case 3: a.IdNumber = FormatSql.StringFromSql(temp);
                            break;
                        case 4: a.CreatedDate = FormatSql.DateTimeFromSql(temp);
                            break;
                        case 6: a.ModifiedDate = FormatSql.DateTimeFromSql(temp);
                            break;
                        case 8: a.Name = FormatSql.StringFromSql(temp);
                            break;
                        case 9: a.NameSpanish = FormatSql.StringFromSql(temp);
                            break;
                        case 10: a.Color = FormatSql.Int32FromSql(temp);
                            break;
                        case 15: a.NameFrench = FormatSql.StringFromSql(temp);
                            break;
                    }
                }

                // Add the activity to the final data structure that is used for the class.
                activities.Add(a);
            }
            reader.Close();

            // This isn't strictly necessary because the database will provide the correct order.
            activities.Sort();
        }

        /// <summary>
        /// Loads the Equipment data out of the database and into a data structure
        /// that the remainder of the application can read, uses a reader here because
        /// only read is necessary in all cases
        /// </summary>
        /// <param name="conn">An open SqlCeConnection object</param>
        private void LoadEquipments(SqlCeConnection conn)
        {
            // Create a SQL connection with tb_Equipment as the command,
            // so we can populate the data
            SqlCeCommand cmd = new SqlCeCommand();
            cmd.CommandType = System.Data.CommandType.TableDirect;
            cmd.CommandText = "tb_Equipment";
            cmd.IndexName = "pk_Equipment";
            cmd.Connection = conn;

            // Instance this list, as each index has a defined array in the table.
            equipments = new ArrayList(1000);

            // Execute the reader against this command, so we can populate the equipments
            // data into the table.
            SqlCeDataReader reader = cmd.ExecuteReader();
            // Only the common columns and the name are read. Other columns, such as the equipment
            // type, are skipped.
            while (reader.Read())
            {
                // Create a new equipment.
                Equipment e = new Equipment();

                // Loop from 0->end of reader through all possible Equipment indices,
                // and populate the columns that are defined for the Equipment object.
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // using the GetName function (for non-CF) may be slow,
                    // but as it checks on all iterations for i, it will
                    // not be difficult to move the data wherever it is
                    // needed on an object

                    // Convert each cell into a temporary object
                    object temp = reader[i];

                    // Check the index of each of the columns and load them
                    // to the values that are used for an Equipment.
                    switch (i)
                    {
                        case 0: e.Status = FormatSql.Int32FromSql(temp);
                            break;
                        case 1: e.Guid = FormatSql.GuidFromSql(temp);
                            break;
                        case 3: e.IdNumber = FormatSql.StringFromSql(temp);
                            break;
                        case 4: e.CreatedDate = FormatSql.DateTimeFromSql(temp);
                            break;
                        case 6: e.ModifiedDate = FormatSql.DateTimeFromSql(temp);
                            break;
                        case 8: e.Name = FormatSql.StringFromSql(temp);
                            break;
                    }
                }

                // Add the Equipment to the final data structure that is used for the class.
                equipments.Add(e);
            }
            reader.Close();

            // This isn't strictly necessary because the database will provide the correct order.
            equipments.Sort();
        }

        /// <summary>
        /// Loads the Group data out of the database and into a data structure
        /// that the remainder of the application can read, uses a reader here because
        /// only read is necessary in all cases.
        /// </summary>
        /// <param name="conn">An open SqlCeConnection object</param>
        private void LoadGroups(SqlCeConnection conn)
        {
            // Create a SQL connection with tb_Group as the command,
            // so we can populate the data
            SqlCeCommand cmd = new SqlCeCommand();
            // Groups load in two passes: first the group rows, then the membership rows that link
            // a group to its members.
            cmd.CommandType = System.Data.CommandType.TableDirect;
            cmd.CommandText = "tb_Group";
            cmd.IndexName = "pk_Group";
            cmd.Connection = conn;

            // Instance this list, as each index has a defined array in the table.
            groups = new ArrayList(100);

            // Execute the reader against this command, so we can populate the group
            // data into the table.
            SqlCeDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                // Create a new group.
                Group g = new Group();

                // Loop from 0->end of reader through all possible Groups indices,
                // and populate the columns that are defined for the Group object.
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // using the GetName function (for non-CF) may be slow,
                    // but as it checks on all iterations for i, it will
                    // not be difficult to move the data wherever it is
                    // needed on an object

                    // Convert each cell into a temporary object
                    object temp = reader[i];

                    // Check the index of each of the columns and load them
                    // to the values that are used for an Group.
                    switch (i)
                    {
                        case 0: g.Status = FormatSql.Int32FromSql(temp);
                            break;
                        case 1: g.Guid = FormatSql.GuidFromSql(temp);
                            break;
                        case 6: g.Name = FormatSql.StringFromSql(temp);
                            break;
                        // Kind picks which list the members are looked up in: 1 Employee, 2
                        // Jobsite, 3 Activity, 4 Equipment (see FetchEntityWithGuid). Any other
                        // kind gives groups with no members.
                        case 7: g.Kind = FormatSql.Int16FromSql(temp);
                            break;
                        case 8: g.ListPosition = FormatSql.Int32FromSql(temp);
                            break;
                    }
                }
                
                // Add the Group to the final data structure that is used for the class.
                groups.Add(g);
            }
            reader.Close();

            // Now the groups need members.
            cmd.CommandText = "tb_GroupMember";
            // The same command object is reused, so TableDirect mode and the connection carry
            // over. Only the table and index change.
            cmd.IndexName = "idx_GroupMember";
            reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                // Membership rows are read by position. Column 1 is the group Guid and column 2 is
                // the member Guid.
                Guid groupGuid = FormatSql.GuidFromSql(reader[1]);
                Guid basicGuid = FormatSql.GuidFromSql(reader[2]);
                // Every group is checked for every membership row, so the cost is rows × groups.
                // For 100 groups and 2,000 membership rows, that is 200,000 comparisons.
                for (int i = 0; i < groups.Count; i++)
                {
                    if (((Group)groups[i]).Guid == groupGuid)
                    {
                        // Returns null when the member's list has not been loaded or does not
                        // contain the Guid. The guard below then skips the row, so links to
                        // missing members are dropped without any error.
                        BasicEntity memberEntity = (BasicEntity)FetchEntityWithGuid(((Group)groups[i]).Kind, basicGuid);
                        if (memberEntity != null)
                        {
                            ((Group)groups[i]).BasicEntities.Add(memberEntity);
                        }
                    }
                }
            }
            reader.Close();
            // Members are sorted once, after all membership rows have been added, not once per
            // insert.
            for (int i = 0; i < groups.Count; i++)
            {
                Group group = (Group)groups[i];
                group.sortBasicEntities();
            }

            groups.Sort();
        }

        /// <summary>
        /// Loads the KnownEvent data out of the database and into a data structure
        /// that the remainder of the application can read, uses a reader here because
        /// only read is necessary in all cases
        /// </summary>
        /// <param name="conn">An open SqlCeConnection object</param>
        private void LoadKnownEvents(SqlCeConnection conn)
        {
            SqlCeCommand cmd = new SqlCeCommand();
            // Column positions below must match the tb_KnownEvent layout. It has no IdNumber
            // column, so dates sit at 2 and 4 rather than at 4 and 6.
            cmd.CommandType = System.Data.CommandType.TableDirect;
            cmd.CommandText = "tb_KnownEvent";
            cmd.IndexName = "pk_KnownEvent";
            cmd.Connection = conn;

            knownEvents = new ArrayList(1000);

            SqlCeDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                KnownEvent k = new KnownEvent();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    object temp = reader[i];
                    switch (i)
                    {
                        case 0: k.Status = FormatSql.Int32FromSql(temp);
                            break;
                        case 1: k.Guid = FormatSql.GuidFromSql(temp);
                            break;
                        case 2: k.CreatedDate = FormatSql.DateTimeFromSql(temp);
                            break;
                        case 4: k.ModifiedDate = FormatSql.DateTimeFromSql(temp);
                            break;
                        case 6: k.EmployeeGuid = FormatSql.GuidFromSql(temp);
                            break;
                        case 7: k.JobsiteGuid = FormatSql.GuidFromSql(temp);
                            break;
                        case 8: k.ActivityGuid = FormatSql.GuidFromSql(temp);
                            break;
                        case 9: k.TouchDate = FormatSql.DateTimeFromSql(temp);
                            break;
                        // Location is kept as the stored string and is not parsed here.
                        case 10: k.Location = FormatSql.StringFromSql(temp);
                            break;
                        // The equipment list is stored as one string column and turned into Guids
                        // by KnownEvent.DeserializeEquipmentGuids.
                        case 18: k.EquipmentGuids = KnownEvent.DeserializeEquipmentGuids(FormatSql.StringFromSql(temp));
                            break;
                    }
                }
                knownEvents.Add(k);
            }
            reader.Close();

            knownEvents.Sort();
        }

        /// <summary>
        /// Loads the FieldNote data out of the database and into a data structure
        /// that the remainder of the application can read, uses a reader here because
        /// only read is necessary in all cases
        /// </summary>
        /// <param name="conn">An open SqlCeConnection object</param>
        private void LoadFieldNotes(SqlCeConnection conn)
        {
            SqlCeCommand cmd = new SqlCeCommand();
            // Column positions below must match the tb_FieldNote layout.
            cmd.CommandType = System.Data.CommandType.TableDirect;
            cmd.CommandText = "tb_FieldNote";
            cmd.IndexName = "pk_FieldNote";
            cmd.Connection = conn;

            fieldNotes = new ArrayList(1000);

            SqlCeDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                FieldNote fn = new FieldNote();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    object temp = reader[i];
                    switch (i)
                    {
                        case 0: fn.Status = FormatSql.Int32FromSql(temp);
                            break;
                        case 1: fn.Guid = FormatSql.GuidFromSql(temp);
                            break;
                        case 2: fn.CreatedDate = FormatSql.DateTimeFromSql(temp);
                            break;
                        case 3: fn.CreatedDateLocal = FormatSql.DateTimeFromSql(temp);
                            break;
                        case 4: fn.CreatedByGuid = FormatSql.GuidFromSql(temp);
                            break;
                        case 5: fn.ModifiedDate = FormatSql.DateTimeFromSql(temp);
                            break;
                        // The case order here does not matter, because the switch matches on the
                        // column position.
                        case 8: fn.Kind = FormatSql.Int16FromSql(temp);
                            break;
                        // AssocGuid is the Guid of the record that the note is attached to. Its
                        // table is not stored in this column.
                        case 7: fn.AssocGuid = FormatSql.GuidFromSql(temp);
                            break;
                        case 9: fn.Comments = FormatSql.StringFromSql(temp);
                            break;
                    }
                }
                fieldNotes.Add(fn);
            }
            reader.Close();

            fieldNotes.Sort();
        }

        /// <summary>
        /// Loads the Session data out of the database and into a data structure
        /// that the remainder of the application can read, uses a reader here because
        /// only read is necessary in all cases
        /// </summary>
        /// <param name="conn">An open SqlCeConnection object</param>
        private void LoadSessions(SqlCeConnection conn)
        {
            SqlCeCommand cmd = new SqlCeCommand();
            // Column positions below must match the tb_Session layout. Only sessions are loaded
            // into memory. Their raw events stay in tb_RawEvent.
            cmd.CommandType = System.Data.CommandType.TableDirect;
            cmd.CommandText = "tb_Session";
            cmd.IndexName = "pk_Session";
            cmd.Connection = conn;

            sessions = new ArrayList(100);

            SqlCeDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                Session s = new Session();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    object temp = reader[i];
                    switch (i)
                    {
                        case 0: s.Status = FormatSql.Int32FromSql(temp);
                            break;
                        case 1: s.Guid = FormatSql.GuidFromSql(temp);
                            break;
                        case 6: s.CollectedDate = FormatSql.DateTimeFromSql(temp);
                            break;
                        // EventCount is stored with the session, so GetUnsentRawEventCount can add
                        // up raw events without reading tb_RawEvent.
                        case 7: s.EventCount = FormatSql.Int32FromSql(temp);
                            break;
                        case 8: s.JobClockSerialNumber = FormatSql.StringFromSql(temp);
                            break;
                        case 9: s.JobClockVoltage = FormatSql.Int16FromSql(temp);
                            break;
                        case 10: s.JobClockKind = FormatSql.Int16FromSql(temp);
                            break;
                        case 11: s.JobClockFirmware = FormatSql.Int16FromSql(temp);
                            break;
                        case 12: s.JobClockHardware = FormatSql.Int16FromSql(temp);
                            break;
                        case 13: s.JobClockModel = FormatSql.Int16FromSql(temp);
                            break;
                        case 14: s.JobClockDate = FormatSql.DateTimeFromSql(temp);
                            break;
                    }
                }
                sessions.Add(s);
            }
            reader.Close();

            sessions.Sort();
        }
        #endregion

        /// <summary>
        /// Holds the singleton instance, created on first use.
        /// </summary>
        private class Nested
        {
            /// <summary>
            /// The static constructor, even though it is empty, tells the compiler the type is not
            /// beforefieldinit. So the instance, and Setup with its folder and file work, is
            /// created on the first read of Instance and not earlier.
            /// </summary>
            internal static readonly DataContext instance = new DataContext();

            static Nested()
            {
            }
        }
        #endregion
    }
}
