/*
 * Creates and updates SQL Server logins and database users and grants object permissions to them
 * through SMO, using a server connection opened by the base class. Construction connects, requires
 * the connecting account to be a sysadmin, and otherwise disconnects and throws. The target user's
 * login, password, authentication mode and database are held in fields that the parameterless
 * overloads pass to the parameterized ones. UserCreate ties the server-level helpers together: it
 * resolves the login name, drops any existing database user, creates or updates the login, then
 * creates the user. The permission methods walk tables, views, procedures or functions and report
 * each step through status, error and progress events.
 */
using System;
using System.Security.Principal;
using System.Threading;
using System.Data;
using System.Data.SqlClient;

using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using LoginType = Microsoft.SqlServer.Management.Smo.LoginType;

using garsaTra.Common;
using garsaTra.Resources;

namespace garsaTra.SMO 
{
    /// <summary>
    /// Holds the settings of the user being managed, kept apart from the base class's own
    /// connection credentials; the Error and Progress events are the only way failures inside the
    /// loops reach the caller, because most methods catch SMO exceptions instead of throwing.
    /// </summary>
    public class Security : DataConnection, IStatus
    {
        private string _userLogin = string.Empty;
        private string _userPassword = string.Empty;
        private string _database = string.Empty;
        /// <summary>
        /// Chooses how the managed user logs in: true makes UserCreate build a Windows login from
        /// the current process identity, false builds a SQL login with _userPassword.
        /// </summary>
        private bool _integratedSecurity;
        /// <summary>
        /// Set by InitializeClass and by the SecurityUserDatabase setter from DatabaseExistsCheck.
        /// </summary>
        private bool _databaseExists;

        /// <summary>
        /// Raised through RaiseErrorEvent, which does nothing when no handler is attached, so with
        /// no subscriber a failed grant or login change leaves no trace.
        /// </summary>
        public event ErrorEventHandler Error;
        public event ProgressEventHandler Progress;

        /// <summary>
        /// Purpose: Security class constructor
        /// </summary>
        /// <param name="ServerName">Server name</param>
        /// <param name="ServerUserID">Server user ID</param>
        /// <param name="UserPassword">Server user password</param>
        /// <param name="ServerDatabase">Server database</param>
        /// <param name="ServerIntegratedSecurity">Server user authentication</param>
        public Security(string Application, string ServerName, bool ServerIntegratedSecurity, string ServerUserID, string UserPassword, string ServerDatabase)
            : base(Application, ServerName,ServerIntegratedSecurity,ServerUserID,UserPassword,ServerDatabase)
        {
            // Connects and checks sysadmin rights; if either fails the constructor throws and the
            // object is not usable.
            InitializeClass();
        }

        /// <summary>
        /// Purpose: Security class constructor
        /// </summary>
        /// <param name="ServerName">Server name</param>
        /// <param name="ServerUserID">Server user ID</param>
        /// <param name="UserPassword">Server user password</param>
        /// <param name="ServerDatabase">Server datbase</param>
        /// <param name="ServerIntegratedSecurity">Server user authentication</param>
        /// <param name="SecurityUserLogin">Server user login</param>
        /// <param name="SecurityUserPassword">Server user password</param>
        /// <param name="SecurityUserDatabase">Server user database</param>
        public Security(string Application, string ServerName, bool ServerIntegratedSecurity, string ServerUserID, string UserPassword, string ServerDatabase, 
            bool SecurityUserIntegratedSecurity, string SecurityUserLogin, string SecurityUserPassword, string SecurityUserDatabase)
            : base(Application, ServerName, ServerIntegratedSecurity, ServerUserID, UserPassword, ServerDatabase)
        {
            // InitializeClass runs while _database is still empty, so its database-existence check
            // does not run for this constructor; the fields below are assigned directly rather
            // than through the properties, so the SecurityUserDatabase setter check does not run
            // either.
            InitializeClass();
            _userLogin = SecurityUserLogin;
            _userPassword = SecurityUserPassword;
            _database = SecurityUserDatabase;
            _integratedSecurity = SecurityUserIntegratedSecurity;
        }

        #region : Properties :
        /// <summary>
        /// Purpose: User login
        /// </summary>
        public string SecurityUserLogin
        {
            get { return _userLogin; }
            set { _userLogin = value; }
        }

        /// <summary>
        /// Purpose: User authentication
        /// </summary>
        public bool SecurityUserIntegratedSecurity
        {
            get { return _integratedSecurity; }
            set { _integratedSecurity = value; }
        }

        /// <summary>
        /// Purpose: User password
        /// </summary>
        public string SecurityUserPassword
        {
            get { return _userPassword; }
            set { _userPassword = value; }
        }

        /// <summary>
        /// Purpose: User database
        /// </summary>
        public string SecurityUserDatabase
        {
            get { return _database; }
            // Assigning a non-empty name queries the server at once; a null or empty name stores
            // the value but leaves _databaseExists at its previous value.
            set
            {
                _database = value;
                if (_database != null && _database.Length > 0)
                {
                    _databaseExists = DatabaseExistsCheck(Server, _database);
                }
            }
        }
        #endregion

        #region : Methods :
        /// <summary>
        /// Purpose: Returns the account name to use for the user
        /// </summary>
        /// <param name="UserIntegratedSecurity">Boolean value of user authentication</param>
        /// <param name="UserLogin">String value of user login</param>
        /// <returns>String, name of user account</returns>
        public string CheckUserIntegratedSecurity(bool UserIntegratedSecurity, string UserLogin)
        {
            string _userName = string.Empty;
            if (UserIntegratedSecurity == true)
            {
                // The cast on the next line relies on this policy so that Thread.CurrentPrincipal
                // is a WindowsPrincipal rather than a generic principal.
                AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
                WindowsPrincipal windowsPrincipal = (WindowsPrincipal)Thread.CurrentPrincipal;
                IIdentity userName = windowsPrincipal.Identity;
                _userName = userName.Name;
                windowsPrincipal = null;
                userName = null;
            }
            else
            {
                _userName = UserLogin;
            }
            return _userName;
        }

        /// <summary>
        /// Purpose: Helper function used to initilize user authentication settings
        /// </summary>
        public void InitializeUserSecurity()
        {
            // Same identity lookup as CheckUserIntegratedSecurity, but it overwrites the stored
            // _userLogin; with SQL authentication the stored login is left unchanged.
            if (_integratedSecurity == true)
            {
                AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
                WindowsPrincipal windowsPrincipal = (WindowsPrincipal)Thread.CurrentPrincipal;
                IIdentity userName = windowsPrincipal.Identity;
                _userLogin = userName.Name;
                windowsPrincipal = null;
                userName = null;
            }
        }

        #region : Server level :
        /// <summary>
        /// Purpose: Helper function returns the id of the user
        /// </summary>
        /// <param name="userName">User name</param>
        /// <param name="databaseName">Database name</param>
        /// <returns>User id</returns>
        public int UserExists(string userName, string databaseName)
        {
            // Zero means not found; UserCreate treats any value above zero as an existing user.
            int id = 0;
            RaiseStatusEvent("User Exists","User Exists check started.");

            if (userName != string.Empty && userName != null)
            {

                // The database is looked up by its upper-cased name; the loop stops at the first
                // user whose name matches ignoring case, and an exception while reading one user
                // skips just that user.
                foreach (User user in Server.Databases[databaseName.ToUpper()].Users)
                {
                    try
                    {
                        if (user.Name.ToUpper() == userName.ToUpper())
                        {
                            id = user.ID;
                            break;
                        }
                    }
                    catch
                    { }
                }
            }
            else
            {
                RaiseErrorEvent(null, "User Exists Check failed, user name blank");
            }

            RaiseStatusEvent("User Exists", "User Exists Check completed.");
            return id;
        }

        /// <summary>
        /// Uses the stored login and database; both must be set first, and a null database name
        /// throws on ToUpper.
        /// </summary>
        public int UserExists()
        {
            return UserExists(_userLogin, _database);
        }

        /// <summary>
        /// checks the server to see if the login exists
        /// </summary>
        /// <returns>name of the login if it exists on server, otherwise empty string</returns>
        public string LoginExists()
        {
            return LoginExists(_userLogin);
        }

        /// <summary>
        /// checks the server to see if the login exists
        /// </summary>
        /// <param name="userName">login to check</param>
        /// <returns>name of the login if it exists on server, otherwise empty string</returns>
        public string LoginExists(string userName)
        {
            string login = string.Empty;
            // Scans every server login and compares trimmed, upper-cased names, so "sa" matches
            // "SA"; the actual stored spelling is returned, or an empty string when nothing
            // matches.
            foreach (Login log in Server.Logins)
            {
                if (log.Name.Trim().ToUpper() == userName.ToUpper())
                {
                    login = log.Name;
                    break;
                }
            }
            return login;
        }

        /// <summary>
        /// Updates an existing login: SQL logins get a new password, Windows logins are only
        /// altered; when the login does not exist nothing happens and no event is raised.
        /// </summary>
        public void UserChange(string UserName, string UserPassword, bool IntegratedSecurity)
        {
            string login = string.Empty;
            RaiseStatusEvent("User Change", "User Change started.");
            login = LoginExists(UserName);
            try
            {
                if (login.Length > 0)
                {
                    try
                    {
                        // The login is fetched by the upper-cased name passed in, not by the
                        // spelling returned from LoginExists.
                        Login log = Server.Logins[UserName.ToUpper()];
                        // Windows logins have no SQL Server password, so ChangePassword is called
                        // only for SQL authentication.
                        if (IntegratedSecurity == false)
                        {
                            log.ChangePassword(UserPassword);
                        }
                        // Alter commits the changed login to the server.
                        log.Alter();
                        RaiseStatusEvent("User Change", "User Change successful.");
                    }
                    catch (SmoException ex)
                    {
                        RaiseErrorEvent(ex, ex.Message);
                    }
                    catch (Exception ex)
                    {
                        RaiseErrorEvent(ex, ex.Message);
                    }
                }
            }
            catch
            {
                // Only exceptions that escape the inner handlers land here, and they are all
                // reported as a missing login.
                Exception ex = new Exception("Login does not exists.");
                RaiseErrorEvent(ex, ex.Message);
            }
        }

        public void UserChange()
        {
            UserChange(_userLogin, _userPassword, _integratedSecurity);
        }

        /// <summary>
        /// Deletes database user
        /// </summary>
        /// <returns>bool value of success or failure</returns>
        public bool UserDelete(string UserName, string Database)
        {
            bool success = false;
            RaiseStatusEvent("User Delete", "User Delete started.");
            
            RaiseStatusEvent("Checking Server Version", "Version: {0}", Server.Information.Version);
            RaiseStatusEvent("Major Version", "Major: {0}", Server.Information.Version.Major);
                    
            // Major version 9 and later keep schemas separate from users, and a user that owns a
            // schema cannot be dropped, so a schema with the user's name is dropped first.
            if (Server.Information.Version.Major >= 9)
            {
                string defSchema = Server.Databases[Database.ToUpper()].Users[UserName.ToUpper()].DefaultSchema;

                // Only a schema named exactly like the user is removed; the user's default schema
                // value read above is not used for this.
                if (Server.Databases[Database.ToUpper()].Schemas.Contains(UserName.ToUpper()))
                {
                    Server.Databases[Database.ToUpper()].Schemas[UserName.ToUpper()].Drop();
                }
            }

            // Any SMO failure here propagates to the caller; the method returns true whenever it
            // gets past this line.
            Server.Databases[Database.ToUpper()].Users[UserName.ToUpper()].Drop();
            RaiseStatusEvent("User Delete", "User Delete successfully.");
            success = true;

            return success;
        }

        public bool UserDelete()
        {
            return UserDelete(_userLogin, _database);
        }

        /// <summary>
        /// Creates database user
        /// </summary>
        /// <param name="UserLogin">database user id or domain account name</param>
        /// <param name="UserPassword">database user password</param>
        /// <param name="UserIntegratedSecurity">boolen value to decide sql or Intergrated security</param>
        /// <param name="Database">user database</param>
        public void UserCreate(bool UserIntegratedSecurity, string UserLogin, string UserPassword, string Database)
        {
            // For integrated security the given login is replaced by the current Windows account
            // name, so the login, the user and every later lookup use that name.
            string login = UserLogin; 
            login = CheckUserIntegratedSecurity(UserIntegratedSecurity, login);

            RaiseStatusEvent("Creating User", "Creating user.");
            // Recreating the user gives a known state: an existing database user is dropped first,
            // together with its same-named schema on version 9 or later.
            if (UserExists(login, Database) > 0)
            {
                UserDelete(login, Database);
            }

            // An existing non-system login is reused and only its password is refreshed; a system
            // login, or a login that does not exist, falls to the create branch, which for a
            // system login still tries to create it and reports the SMO failure through Error.
            if (LoginExists(login).Length > 0 && Server.Logins[login.ToUpper()].IsSystemObject == false)
            {
                UserChange(login, UserPassword, UserIntegratedSecurity);
            }
            else
            {
                // New login objects exist only locally until Create is called.
                Login log = new Login(Server, login);

                try
                {
                    // Expiration and policy checks are turned off so the supplied password is
                    // accepted as given and does not expire.
                    log.PasswordExpirationEnabled = false;
                    log.PasswordPolicyEnforced = false;

                    // Windows logins are created without a password; SQL logins receive
                    // UserPassword at creation.
                    if (UserIntegratedSecurity == true)
                    {
                        log.LoginType = LoginType.WindowsUser;
                        log.Create();
                    }
                    else
                    {
                        log.LoginType = LoginType.SqlLogin;
                        log.Create(UserPassword, LoginCreateOptions.None);
                    }

                }
                catch (SmoException ex)
                {
                    RaiseErrorEvent(ex, ex.Message);
                }
                finally
                {
                    log = null;
                }
            }

            // The database user is always created after the login step, even if that step raised
            // an error, and is mapped to a login of the same name.
            User user = new User();

            try
            {
                user.Name = login;
                // Here the database is looked up by the name as given, while UserExists and
                // UserDelete use the upper-cased name.
                user.Parent = Server.Databases[Database];
                user.Login = login;
                user.Create();

                RaiseStatusEvent("User Create", "User created successfully.");
            }
            catch (SmoException ex)
            {
                RaiseErrorEvent(ex, ex.Message);
            }
            finally
            {
                user = null;
            }
        }

        public void UserCreate()
        {
            UserCreate(_integratedSecurity, _userLogin, _userPassword, _database);
        } 
        #endregion

        /// <summary>
        /// Turns the Permissions flags into an SMO permission set by testing each flag with a
        /// bitwise AND; for example Select | Execute yields a set holding Select and Execute, and a
        /// value with none of the five flags yields an empty set.
        /// </summary>
        public ObjectPermissionSet ConvertPermissions(Permissions p)
        {
            ObjectPermissionSet set = new ObjectPermissionSet();
            if ((p & Permissions.Select) == Permissions.Select)
            {
                set.Add(ObjectPermission.Select);
            }
            if ((p & Permissions.Insert) == Permissions.Insert)
            {
                set.Add(ObjectPermission.Insert);
            }
            if ((p & Permissions.Update) == Permissions.Update)
            {
                set.Add(ObjectPermission.Update);
            }
            if ((p & Permissions.Delete) == Permissions.Delete)
            {
                set.Add(ObjectPermission.Delete);
            }
            if ((p & Permissions.Execute) == Permissions.Execute)
            {
                set.Add(ObjectPermission.Execute);
            }
            return set;
        }

        #region : Stored Procedure Permissions :
        /// <summary>
        /// Purpose: Setting permissions on stored procedures
        /// </summary>
        public void SetStoredProcedurePermissions(Permissions permissions, string beginsWith)
        {
            // The total counts every stored procedure, not just those matching the prefix, because
            // progress advances on each iteration.
            int stepCount = 0;
            int countTotal =Server.Databases[_database].StoredProcedures.Count;
            
            RaiseStatusEvent("Stored Procedure Permissions", "Stored Procedure Permissions started.");
            foreach (StoredProcedure sp in Server.Databases[_database].StoredProcedures)
            {
                // Prefix matching ignores case, so "usp" matches "USP_GetOrders"; system
                // procedures are skipped but still counted toward progress.
                if (sp.Name.ToUpper().StartsWith(beginsWith.ToUpper()) && sp.IsSystemObject == false )
                {
                    try
                    {
                        sp.Grant(ConvertPermissions(permissions), _userLogin);
                        RaiseStatusEvent("Stored Procedures permissions", string.Format("Permissions for stored procedure: {0} completed successfully.", sp.Name));
                    }
                    catch (SmoException ex)
                    {
                        RaiseErrorEvent(ex, string.Format("Permissions for stored procedure: {0}, user: {1}, database: {2} failed. {3}", sp.Name, _userLogin, _database, ex.Message));
                    }
                }
                // Progress is counted for skipped procedures too, so it reaches 100 on the last
                // one: with 40 procedures, after the 20th the event reports 20 * 100 / 40 = 50.
                stepCount += 1;
                // A failed grant has already been reported through Error and the loop continues
                // with the next procedure.
                RaiseProgressEvent(PercenteCompleted(stepCount, countTotal),"Stored Procedure Permissions Progress.");
            }
            RaiseStatusEvent("Stored Procedure Permissions", "Stored Procedure Permissions completed.");
        }

        /// <summary>
        /// Purpose: Setting permissions on all stored procedures
        /// </summary>
        public void SetStoredProcedurePermissions(Permissions permissions)
        {
            int stepCount = 0;
            int countTotal = Server.Databases[_database].StoredProcedures.Count;

            RaiseStatusEvent("Stored Procedure Permissions", "Stored Procedure Permissions started.");
            foreach (StoredProcedure sp in Server.Databases[_database].StoredProcedures)
            {
                if (sp.IsSystemObject == false)
                {
                    try
                    {
                        sp.Grant(ConvertPermissions(permissions), _userLogin);
                        RaiseStatusEvent("Stored Procedures permissions", string.Format("Permissions for stored procedure: {0} completed successfully.", sp.Name));
                    }
                    catch (SmoException ex)
                    {
                        RaiseErrorEvent(ex, string.Format("Permissions for stored procedure: {0}, user: {1}, database: {2} failed. {3}", sp.Name, _userLogin, _database, ex.Message));
                    }
                }
                stepCount += 1;
                RaiseProgressEvent(PercenteCompleted(stepCount, countTotal),"Stored Procedure Permissions progress.");
            }
            RaiseStatusEvent("Stored Procedure Permissions", "Stored Procedure Permissions completed.");
        }

        /// <summary>
        /// Purpose: Setting permissions on a list of stored procedure
        /// </summary>
        public void SetStoredProcedurePermissions(Permissions permissions, string[] procedures)
        {
            // Progress is measured against the length of the list given, not against the number of
            // procedures in the database.
            int stepCount = 0;
            int countTotal = procedures.Length;

            RaiseStatusEvent("Stored Procedure Permissions", "Stored Procedure Permissions started.");
            
            foreach (string sp in procedures)
            {
                try
                {
                    // A procedure is granted only when the collection contains the name, the found
                    // object's name equals the requested string ignoring case, and it is not a
                    // system object.
                    if (Server.Databases[_database].StoredProcedures.Contains(sp) && sp.ToUpper() == Server.Databases[_database].StoredProcedures[sp].Name.ToUpper() && Server.Databases[_database].StoredProcedures[sp].IsSystemObject == false)
                    {
                        Server.Databases[_database].StoredProcedures[sp].Grant(ConvertPermissions(permissions), _userLogin);
                        RaiseStatusEvent("Stored Procedures permissions", string.Format("Permissions for stored procedure: {0} completed successfully.", sp));
                    }
                    else
                    {
                        // A name failing any of the three checks is reported as missing, including
                        // a system procedure that does exist.
                        RaiseErrorEvent(null, string.Format("Permissions for stored procedure: {0}, user: {1}, database: {2} failed. Store procedure does not exists in database.", sp, _userLogin, _database));
                    }
                }
                catch (SmoException ex)
                {
                    RaiseErrorEvent(ex, string.Format("Permissions for stored procedure: {0}, user: {1}, database: {2} failed. {3}", sp, _userLogin, _database, ex.Message));
                }

                stepCount += 1;
                RaiseProgressEvent(PercenteCompleted(stepCount, countTotal),"Assigning Stored Procedures permissions.");
            }
            RaiseStatusEvent("Stored Procedure Permissions", "Stored Procedure Permissions completed.");
        } 
        #endregion

        #region : View Permissions :
        /// <summary>
        /// Grants on the named views; each entry is handled in its own try so one failure does not
        /// stop the rest.
        /// </summary>
        public void SetViewPermissions(Permissions permissions, string[] views)
        {
            int stepCount = 0;
            int countTotal = views.Length;

            RaiseStatusEvent("View Permissions", "View Permissions started.");
            foreach (string view in views)
            {
                try
                {
                    // A name not found in the collection is passed over without an error event,
                    // unlike the stored procedure list overload.
                    if (Server.Databases[_database].Views.Contains(view))
                    {
                        // A view found but marked as system, or whose name differs from the
                        // requested string beyond case, is reported as missing.
                        if (view.ToUpper() == Server.Databases[_database].Views[view].Name.ToUpper() && Server.Databases[_database].Views[view].IsSystemObject == false)
                        {
                            Server.Databases[_database].Views[view].Grant(ConvertPermissions(permissions), _userLogin);
                            RaiseStatusEvent("View permissions", string.Format("Permissions for view: {0} completed successfully.", view));
                        }
                        else
                        {
                            RaiseErrorEvent(null, string.Format("Permissions for view: {0}, user: {1}, database: {2} failed. View does not exist in database.", view, _userLogin, _database));
                        }
                    }
                }
                catch (SmoException ex)
                {
                    RaiseErrorEvent(ex, string.Format("Permissions for view: {0}, user: {1}, database: {2} failed. {3}", view, _userLogin, _database, ex.Message));
                }

                stepCount += 1;
                RaiseProgressEvent(PercenteCompleted(stepCount, countTotal),"Assigning View permissions.");
            }
            RaiseStatusEvent("View Permissions", "View Permissions completed.");
        }

        public void SetViewPermissions(Permissions permissions)
        {
            int stepCount = 0;
            // Counts all views, system ones included, so the final progress value is 100.
            int countTotal = Server.Databases[_database].Views.Count;

            RaiseStatusEvent("View Permissions", "View Permissions started.");
            foreach (View view in Server.Databases[_database].Views)
            {
                if (view.IsSystemObject == false)
                {
                    try
                    {
                        view.Grant(ConvertPermissions(permissions), _userLogin);
                        RaiseStatusEvent("View permissions", string.Format("Permissions for view: {0} completed successfully.", view.Name));
                    }
                    catch (SmoException ex)
                    {
                        RaiseErrorEvent(ex, string.Format("Permissions for view: {0}, user: {1}, database: {2} failed. {3}", view.Name, _userLogin, _database, ex.Message));
                    }
                }

                stepCount += 1;
                RaiseProgressEvent(PercenteCompleted(stepCount, countTotal),"View Permissions Progress");
            }
            RaiseStatusEvent("View Permissions", "View Permissions completed.");
        }

        public void SetViewPermissions(Permissions permissions, string beginsWith)
        {
            int stepCount = 0;
            // The total covers every view, so progress reflects position in the full collection,
            // not among matched views.
            int countTotal = Server.Databases[_database].Views.Count;

            RaiseStatusEvent("View Permissions", "View Permissions started.");
            foreach (View view in Server.Databases[_database].Views)
            {
                // Case-insensitive prefix match; an empty prefix matches every non-system view.
                if (view.Name.ToUpper().StartsWith(beginsWith.ToUpper()) && view.IsSystemObject == false)
                {
                    try
                    {
                        view.Grant(ConvertPermissions(permissions), _userLogin);
                        RaiseStatusEvent("View permissions", string.Format("Permissions for view: {0} completed successfully.", view.Name));
                    }
                    catch (SmoException ex)
                    {
                        RaiseErrorEvent(ex, string.Format("Permissions for view: {0}, user: {1}, database: {2} failed. {3}", view.Name, _userLogin, _database, ex.Message));
                    }
                }

                stepCount += 1;
                RaiseProgressEvent(PercenteCompleted(stepCount, countTotal),"View Permissions Progress");
            }
            RaiseStatusEvent("View Permissions", "View Permissions completed.");
        }
        #endregion

        #region : Table Permissions :
        /// <summary>
        /// Grants the same permission set on every non-system table of _database to _userLogin.
        /// </summary>
        public void SetTablesPermissions(Permissions permissions)
        {

            int stepCount = 0;
            int countTotal = Server.Databases[_database].Tables.Count;

            RaiseStatusEvent("Tables Permissions", "Tables Permissions started.");
            foreach (Table t in Server.Databases[_database].Tables)
            {
                // System tables are skipped but still advance the progress count.
                if(t.IsSystemObject== false)
                {
                    try
                    {
                        t.Grant(ConvertPermissions(permissions), _userLogin);
                        RaiseStatusEvent("Table permissions", string.Format("Permissions for table: {0} completed successfully.", t.Name));
                    }
                    catch (SmoException ex)
                    {
                        RaiseErrorEvent(ex, string.Format("Permissions for table: {0}, user: {1}, database: {2} failed. {3}", t.Name, _userLogin, _database, ex.Message));
                    }
                }
                stepCount += 1;
                RaiseProgressEvent(PercenteCompleted(stepCount, countTotal),"Tables Permissions progress.");
            }
            RaiseStatusEvent("Tables Permissions", "Tables Permissions completed.");
        }

        /// <summary>
        /// Purpose: Setting permissions on all tables that matched the begins with
        /// </summary>
        /// <param name="beginsWith"></param>
        public void SetTablesPermissions(Permissions permissions, string beginsWith)
        {

            // Prefix filtering does not shrink the total, so progress reaches 100 only after the
            // last table in the collection.
            int stepCount = 0;
            int countTotal = Server.Databases[_database].Tables.Count;

            RaiseStatusEvent("Tables Permissions", "Tables Permissions started.");
            foreach (Table t in Server.Databases[_database].Tables)
            {
                // Unlike the other table overloads, this catch below takes any exception, so a
                // non-SMO failure is also reported and the loop goes on.
                if (t.Name.ToUpper().StartsWith(beginsWith.ToUpper()) && t.IsSystemObject == false)
                {
                    try
                    {
                        t.Grant(ConvertPermissions(permissions), _userLogin);
                        RaiseStatusEvent("Table permissions", string.Format("Permissions for table: {0} completed successfully.", t.Name));
                    }
                    catch (Exception ex)
                    {
                        RaiseErrorEvent(ex, string.Format("Permissions for table: {0}, user: {1}, database: {2} failed. {3}", t.Name, _userLogin, _database, ex.Message));
                    }
                }
                stepCount += 1;
                RaiseProgressEvent(PercenteCompleted(stepCount, countTotal),"Tables Permissions Progress.");
            }
            RaiseStatusEvent("Tables Permissions", "Tables Permissions completed.");
        }

        /// <summary>
        /// Purpose: Sets security setting on a set of table
        /// </summary>
        public void SetTablesPermissions(Permissions permissions, string[] tables)
        {
            int stepCount = 0;
            int countTotal = tables.Length;

            RaiseStatusEvent("Table Permissions", "Table Permissions started.");
            foreach (string tb in tables)
            {
                try
                {
                    // Tables missing from the collection are passed over with no error event;
                    // found tables that are system objects or whose names differ beyond case get a
                    // "does not exist" error.
                    if (Server.Databases[_database].Tables.Contains(tb))
                    {
                        if (tb.ToUpper() == Server.Databases[_database].Tables[tb].Name.ToUpper() && Server.Databases[_database].Tables[tb].IsSystemObject == false)
                        {
                            Server.Databases[_database].Tables[tb].Grant(ConvertPermissions(permissions), _userLogin);
                            RaiseStatusEvent("Table permissions", string.Format("Permissions for table: {0} completed successfully.", tb));
                        }
                        else
                        {
                            RaiseErrorEvent(null, string.Format("Permissions for table: {0}, user: {1}, database: {2} failed. Table does not exists in database.", tb, _userLogin, _database));
                        }
                    }
                }
                catch (SmoException ex)
                {
                    RaiseErrorEvent(ex, string.Format("Permissions for table: {0}, user: {1}, database: {2} failed. {3}", tb, _userLogin, _database, ex.Message));
                }

                stepCount += 1;
                RaiseProgressEvent(PercenteCompleted(stepCount, countTotal),"Assigning Table permissions.");
            }
            RaiseStatusEvent("Table Permissions", "Table Permissions completed.");
        }
        #endregion

        #region : User Defined Function :
        /// <summary>
        /// Grants on the named user-defined functions with the same checks as the table and view
        /// list overloads; progress is measured against the length of the list given.
        /// </summary>
        public void SetUDFPermissions(Permissions permissions, string[] udfs)
        {
            int stepCount = 0;
            int countTotal = udfs.Length;

            RaiseStatusEvent("UDF Permissions", "UDF Permissions started.");
            foreach (string udf in udfs)
            {
                try
                {
                    // A function name absent from the collection is skipped without an error
                    // event.
                    if (Server.Databases[_database].UserDefinedFunctions.Contains(udf))
                    {
                        if (udf.ToUpper() == Server.Databases[_database].UserDefinedFunctions[udf].Name.ToUpper() && Server.Databases[_database].UserDefinedFunctions[udf].IsSystemObject == false)
                        {
                            Server.Databases[_database].UserDefinedFunctions[udf].Grant(ConvertPermissions(permissions), _userLogin);
                            RaiseStatusEvent("View permissions", string.Format("Permissions for view: {0} completed successfully.", udf));
                        }
                        else
                        {
                            RaiseErrorEvent(null, string.Format("Permissions for UDF: {0}, user: {1}, database: {2} failed. View does not exist in database.", udf, _userLogin, _database));
                        }
                    }
                }
                catch (SmoException ex)
                {
                    RaiseErrorEvent(ex, string.Format("Permissions for UDF: {0}, user: {1}, database: {2} failed. {3}", udf, _userLogin, _database, ex.Message));
                }

                stepCount += 1;
                RaiseProgressEvent(PercenteCompleted(stepCount, countTotal),"Assigning UDF permissions.");
            }
            RaiseStatusEvent("UDF Permissions", "UDF Permissions completed.");
        }
        #endregion
        #endregion

        #region : Private methods :
        /// <summary>
        /// Used to connect to server and database
        /// </summary>
        private void InitializeClass()
        {
            try
            {
                // Connect comes from the base class and must succeed before Server can be queried
                // for roles or databases.
                Connect();

                //Check current user's permissions
                if (!PermissionsCheck())
                {
                    // Every failure path disconnects and disposes before throwing, so a
                    // constructor that throws leaves no open connection.
                    Disconnect();
                    Dispose();
                    throw new Exception(String.Format("User {0} does not have permissions to apply security settings on the server: {1}. User have to be system administrator to use this functionality.", UserID, ServerName));
                }

                // Only checks the database when a name is already set; with either constructor
                // _database is still empty at this point.
                if (_database != null && _database.Length > 0)
                {
                    if (DatabaseExistsCheck(Server, _database))
                    {
                        _databaseExists = true;
                    }
                    else
                    {
                        Disconnect();
                        Dispose();
                        throw new Exception(String.Format("Database: {0} does not exists on server: {1}.", _database, ServerName));
                    }
                }
            }
            catch (SmoException ex)
            {
                // The exceptions thrown above are caught again by these handlers and rewrapped, so
                // a missing-permission failure reaches the caller as "Connection to the server: X
                // can not be established. User ..." and Disconnect and Dispose run a second time.
                Disconnect();
                Dispose();
                throw new Exception(String.Format("Connection to the server: {0} can not be established. {1}", ServerName, ex.Message));
            }
            catch (Exception ex)
            {
                Disconnect();
                Dispose();
                throw new Exception(String.Format("Connection to the server: {0} can not be established. {1}", ServerName, ex.Message));
            }
        }

        /// <summary>
        /// Purpose: Helper function to determine current user permissions
        /// </summary>
        /// <returns>true if the current user is a system administrator</returns>
        private bool PermissionsCheck()
        {
            // Any exception while asking the server counts as lacking sysadmin, which makes
            // InitializeClass refuse to continue.
            bool returnValue = false;
            try
            {
                // Asks the server whether the connected login is in the sysadmin fixed server
                // role.
                if (this.Server.ConnectionContext.IsInFixedServerRole(FixedServerRoles.SysAdmin))
                {
                    returnValue = true;
                }
            }
            catch (NullReferenceException nre)
            {
                returnValue = false;
                RaiseErrorEvent(nre, "User not set.");
            }
            catch (Exception ex)
            {
                returnValue = false;
                RaiseErrorEvent(ex, ex.Message);
            }
            return returnValue;
        }

        /// <summary>
        /// Purpose: Calculation of the percent of completed task
        /// </summary>
        private int PercenteCompleted(int minVal, int maxVal)
        {
            int complete = 0;
            // Integer division truncates: step 3 of 8 gives 300 / 8 = 37, and step 8 of 8 gives
            // 100.
            complete = Convert.ToInt32(minVal * 100 / maxVal);
            return complete;
        }

        private void RaiseErrorEvent(Exception ex, string errorDescription)
        {
            // A null check avoids a NullReferenceException when no handler is subscribed.
            if (Error != null)
            {
                Error(this, new ErrorEventArgs(ex, errorDescription));
            }
        }

        /// <summary>
        /// Forwards the percent from PercenteCompleted with a message to Progress subscribers;
        /// without subscribers the call does nothing.
        /// </summary>
        private void RaiseProgressEvent(int percent, string message)
        {
            if (Progress != null)
            {
                Progress(this, new ProgressEventArgs(percent, message));
            }
        }
        #endregion
    }
}
