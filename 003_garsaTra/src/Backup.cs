/*
 * Wraps a lazily created Settings object to read and write two backup timestamps, the last warning
 * time and the last backup time. Every property accessor calls Load first, so Settings is built on
 * first use, either from the connection details given to the six-argument constructor or with its
 * parameterless constructor when no server was given. Dispose saves the Settings and then disposes
 * it, so timestamp writes are passed to Settings.Save only when the caller disposes this object.
 */
using System;

namespace garsaTra
{
    public class Backup : IDisposable
    {
        private Settings _settings = null;
        private bool _sqlAuth = false;
        private string _server = string.Empty;
        private string _database = string.Empty;
        private string _userID = string.Empty;
        private string _password = string.Empty;
        private string _connectionApp = string.Empty;

        public Backup()
        {
        }

        ~Backup()
        {
            this.Dispose(false);
        }

        public Backup(string server, string database, string userID, string password, bool sqlAuth, string connectionApp)
        {
            _server = server;
            _database = database;
            _userID = userID;
            _password = password;
            _sqlAuth = sqlAuth;
            _connectionApp = connectionApp;
        }

        public DateTime LastWarning
        {
            get
            { 
                // Zero ticks, midnight on 1 January of year 1, is returned when the stored value
                // can't be cast to a DateTime.
                DateTime value = new DateTime(0);
                Load();
                try
                {
                    value = _settings.BackupLastWarning;
                }
                catch (InvalidCastException)
                {
                }

                return value;
            }
            set
            {
                Load();
                _settings.BackupLastWarning = value;
            }
        }

        public DateTime LastBackup
        {
            get 
            { 
                DateTime value = new DateTime(0);
                Load();
                try
                {
                    value = _settings.BackupLastBackup;
                }
                catch (InvalidCastException)
                {
                }

                return value;
            }
            set
            {
                Load();
                _settings.BackupLastBackup = value;
            }
        }
        
        private void Load()
        {
            if (_settings == null)
            {
                // An empty server name, as the parameterless constructor leaves it, selects the
                // default Settings; this runs only once, because _settings is non-null afterwards.
                if (_server.Length == 0)
                {
                    _settings = new Settings();
                }
                else
                {
                    _settings = new Settings(_server, _database, _userID, _password, _sqlAuth, _connectionApp);
                }
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            // Stops the finalizer from running after Dispose.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The finalizer passes false, so Save only happens on an explicit Dispose, and nothing
            // is done if neither timestamp was ever read or written.
            if (disposing && _settings != null)
            {
                _settings.Save();
                _settings.Dispose();
            }
        }
        #endregion


    }
}
