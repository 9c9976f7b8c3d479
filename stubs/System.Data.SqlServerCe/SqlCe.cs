// Stands in for SQL Server Compact (System.Data.SqlServerCe) on Mono: the connection, command, reader, parameters,
// transaction and engine hand every call on to SQLite through Mono.Data.Sqlite (Debian's libsqlite3).
// TableDirect reads the table ordered by the named index's columns; UPDATE STATISTICS is accepted and does nothing;
// a missing table raises SqlCeException with HResult 0x80040E37 (DB_E_NOTABLE), a file that is no database NativeError 25138.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeException : DbException
    {
        private const int TableNotFound = -2147217865;
        private const int OlderVersion = 25138;

        internal SqlCeException(string message, int hresult, int nativeError, Exception inner)
            : base(message, inner)
        {
            HResult = hresult;
            NativeError = nativeError;
            Source = "SQL Server Compact ADO.NET Data Provider";
        }

        public int NativeError { get; private set; }

        internal static Exception From(Exception e)
        {
            SqliteException se = e as SqliteException;
            if (se == null)
            {
                return e;
            }
            if (se.Message.IndexOf("no such table", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return new SqlCeException("The specified table does not exist. " + se.Message, TableNotFound, 0, se);
            }
            if (se.ErrorCode == SQLiteErrorCode.NotADatabase)
            {
                return new SqlCeException("The database file is of an older version. " + se.Message, -2147467259, OlderVersion, se);
            }
            return new SqlCeException(se.Message, -2147467259, (int)se.ErrorCode, se);
        }
    }

    internal static class SqlCeConnectionString
    {
        // "Data Source=<file>" as SQL CE takes it, for SQLite with GUIDs kept as text so that literals compare.
        internal static string DataSource(string connectionString)
        {
            foreach (string part in connectionString.Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0 && part.Substring(0, eq).Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                {
                    return part.Substring(eq + 1).Trim();
                }
            }
            throw new ArgumentException("Data Source missing: " + connectionString);
        }

        internal static string ToSqlite(string connectionString, bool failIfMissing)
        {
            return String.Format("Data Source={0};Version=3;BinaryGUID=False;FailIfMissing={1}", DataSource(connectionString), failIfMissing);
        }
    }

    /// <summary>
    /// Unlike the real SqlCeConnection, which derives from DbConnection, this class only implements
    /// IDisposable, so it can't be handed to code that takes a DbConnection or IDbConnection.
    /// </summary>
    public sealed class SqlCeConnection : IDisposable
    {
        internal readonly SqliteConnection Inner;

        public SqlCeConnection(string connectionString)
        {
            Inner = new SqliteConnection(SqlCeConnectionString.ToSqlite(connectionString, true));
        }

        public ConnectionState State
        {
            get { return Inner.State; }
        }

        public void Open()
        {
            try
            {
                Inner.Open();
                // SQLite opens lazily: read the schema now so that a file that is no database fails here as in SQL CE.
                using (SqliteCommand cmd = new SqliteCommand("SELECT COUNT(*) FROM sqlite_master", Inner))
                {
                    cmd.ExecuteScalar();
                }
            }
            catch (SqliteException e)
            {
                Inner.Close();
                throw SqlCeException.From(e);
            }
        }

        public void Close()
        {
            Inner.Close();
        }

        public SqlCeTransaction BeginTransaction()
        {
            return new SqlCeTransaction(Inner.BeginTransaction());
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    public sealed class SqlCeTransaction : IDisposable
    {
        internal readonly SqliteTransaction Inner;

        internal SqlCeTransaction(SqliteTransaction inner)
        {
            Inner = inner;
        }

        public void Commit()
        {
            Inner.Commit();
        }

        public void Rollback()
        {
            Inner.Rollback();
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    public sealed class SqlCeParameter
    {
        /// <summary>
        /// Only the collection's Add methods can make a parameter here, and its name can't be read
        /// from outside the assembly. The real SqlCeParameter has public constructors and a public
        /// ParameterName.
        /// </summary>
        internal SqlCeParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
        }

        internal string ParameterName { get; private set; }

        public object Value { get; set; }
    }

    public sealed class SqlCeParameterCollection : List<SqlCeParameter>
    {
        public SqlCeParameter Add(string name, object value)
        {
            SqlCeParameter p = new SqlCeParameter(name, value);
            Add(p);
            return p;
        }

        /// <summary>
        /// The type and size are ignored, and the value starts as DBNull, while the real collection
        /// sets SqlDbType and Size on the new parameter.
        /// </summary>
        public SqlCeParameter Add(string name, SqlDbType type, int size)
        {
            return Add(name, (object)DBNull.Value);
        }

        public SqlCeParameter AddWithValue(string name, object value)
        {
            return Add(name, value);
        }
    }

    public sealed class SqlCeCommand : IDisposable
    {
        private static readonly Regex UpdateStatistics = new Regex(@"^\s*UPDATE\s+STATISTICS\s", RegexOptions.IgnoreCase);

        public SqlCeCommand()
        {
            CommandText = "";
            CommandType = CommandType.Text;
            Parameters = new SqlCeParameterCollection();
        }

        public SqlCeCommand(string commandText, SqlCeConnection connection)
            : this()
        {
            CommandText = commandText;
            Connection = connection;
        }

        public string CommandText { get; set; }

        public CommandType CommandType { get; set; }

        public string IndexName { get; set; }

        public SqlCeConnection Connection { get; set; }

        public SqlCeTransaction Transaction { get; set; }

        public SqlCeParameterCollection Parameters { get; private set; }

        public int ExecuteNonQuery()
        {
            if (CommandType == CommandType.Text && UpdateStatistics.IsMatch(CommandText))
            {
                // SQLite keeps no statistics to refresh on demand; the statement is accepted as in SQL CE.
                return -1;
            }
            using (SqliteCommand cmd = Build())
            {
                try
                {
                    return cmd.ExecuteNonQuery();
                }
                catch (SqliteException e)
                {
                    throw SqlCeException.From(e);
                }
            }
        }

        public object ExecuteScalar()
        {
            using (SqliteCommand cmd = Build())
            {
                try
                {
                    object value = cmd.ExecuteScalar();
                    // SQL CE returns COUNT(*) and other integer results as INT.
                    if (value is long && (long)value >= Int32.MinValue && (long)value <= Int32.MaxValue)
                    {
                        // Every long that fits is narrowed, so a BIGINT value of 5 comes back as
                        // an int 5, where the real SQL CE returns Int64 for a BIGINT column.
                        return (int)(long)value;
                    }
                    // No row gives null, as in SQL CE; a NULL value comes back as DBNull.
                    return value;
                }
                catch (SqliteException e)
                {
                    throw SqlCeException.From(e);
                }
            }
        }

        public SqlCeDataReader ExecuteReader()
        {
            SqliteCommand cmd = Build();
            try
            {
                return new SqlCeDataReader(cmd, cmd.ExecuteReader());
            }
            catch (SqliteException e)
            {
                cmd.Dispose();
                throw SqlCeException.From(e);
            }
        }

        /// <summary>
        /// Empty, unlike the real SqlCeCommand, whose Dispose releases the command. Here each
        /// Execute call makes and disposes its own SQLite command, and SqlCeDataReader.Close
        /// disposes the one a reader holds.
        /// </summary>
        public void Dispose()
        {
        }

        private SqliteCommand Build()
        {
            string sql = CommandText;
            if (CommandType == CommandType.TableDirect)
            {
                sql = TableDirectSelect();
            }
            // A command with no Connection fails here with NullReferenceException, where the real
            // SQL CE command throws InvalidOperationException.
            SqliteCommand cmd = new SqliteCommand(sql, Connection.Inner);
            if (Transaction != null)
            {
                cmd.Transaction = Transaction.Inner;
            }
            foreach (SqlCeParameter p in Parameters)
            {
                cmd.Parameters.Add(new SqliteParameter(p.ParameterName, p.Value ?? DBNull.Value));
            }
            return cmd;
        }

        // TableDirect opens the table CommandText names, in the order of the index IndexName names.
        private string TableDirectSelect()
        {
            StringBuilder sql = new StringBuilder("SELECT * FROM [").Append(CommandText).Append("]");
            if (!String.IsNullOrEmpty(IndexName))
            {
                List<string> columns = new List<string>();
                using (SqliteCommand cmd = new SqliteCommand("PRAGMA index_info([" + IndexName + "])", Connection.Inner))
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        columns.Add("[" + r.GetString(2) + "]");
                    }
                }
                if (columns.Count == 0)
                {
                    throw new SqlCeException("The specified index does not exist. [ " + IndexName + " ]", -2147217865, 0, null);
                }
                sql.Append(" ORDER BY ").Append(String.Join(",", columns.ToArray()));
            }
            return sql.ToString();
        }
    }

    public sealed class SqlCeDataReader : IDisposable
    {
        private readonly SqliteCommand _command;
        private readonly SqliteDataReader _reader;

        internal SqlCeDataReader(SqliteCommand command, SqliteDataReader reader)
        {
            _command = command;
            _reader = reader;
        }

        public int FieldCount
        {
            get { return _reader.FieldCount; }
        }

        // Values come typed by the declared column type (INT Int32, SMALLINT Int16, UNIQUEIDENTIFIER Guid, ...).
        public object this[int i]
        {
            get { return _reader.GetValue(i); }
        }

        public bool Read()
        {
            return _reader.Read();
        }

        public void Close()
        {
            _reader.Close();
            _command.Dispose();
        }

        public void Dispose()
        {
            Close();
        }
    }

    public sealed class SqlCeEngine : IDisposable
    {
        private readonly string _connectionString;

        public SqlCeEngine(string connectionString)
        {
            _connectionString = connectionString;
        }

        public void CreateDatabase()
        {
            string path = SqlCeConnectionString.DataSource(_connectionString);
            if (File.Exists(path))
            {
                throw new SqlCeException("File already exists. [ " + path + " ]", -2147467259, 25114, null);
            }
            using (SqliteConnection conn = new SqliteConnection(SqlCeConnectionString.ToSqlite(_connectionString, false)))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand("PRAGMA user_version = 1", conn))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }

        // A file of this engine needs no conversion; one that is no SQLite database can't be converted.
        public void Upgrade()
        {
            using (SqlCeConnection conn = new SqlCeConnection(_connectionString))
            {
                conn.Open();
            }
        }

        public void Dispose()
        {
        }
    }
}
