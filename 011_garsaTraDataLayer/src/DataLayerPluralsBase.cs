using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    /// <summary>
    /// Generic loader that fills a typed DataTable T from a configurable command; derived classes
    /// set the procedure name.
    /// </summary>
    public class DataLayerPluralsBase<T>
        where T : DataTable, new()
    {
        protected static readonly int DefaultCommandTimeout = 180;
        protected static readonly CommandType DefaultCommandType = CommandType.StoredProcedure;

        /// <summary>
        /// ConnectionString and Connection both read and write this one field.
        /// </summary>
        private string _connection = string.Empty;

        #region Constructors

        /// <summary>
        /// Constructs the base Data Layer object with the 
        /// Default.
        /// </summary>
        public DataLayerPluralsBase()
        {
            _connection = Connections.CurrentConnection;
            CommandType = DefaultCommandType;
            CommandTimeout = DefaultCommandTimeout;
        }

        /// <summary>
        /// Constructs the base Data layer Object with the specified Stored Procedure
        /// </summary>
        /// <param name="StoredProcName"></param>
        protected DataLayerPluralsBase(string StoredProcName)
            : this(StoredProcName, CommandType.StoredProcedure, 180)
        { }

        /// <summary>
        /// Constructs the base Data layer Object with the specified Stored Procedure, and
        /// Command Type
        /// </summary>
        /// <param name="StoredProcName">Name of the Stored Procedure to Call</param>
        /// <param name="CommandType">Treatment of the string for Sql Command</param>
        protected DataLayerPluralsBase(string StoredProcName, CommandType CommandType)
            : this(StoredProcName, CommandType, DefaultCommandTimeout)
        {
        }

        /// <summary>
        /// Calls this() first so the connection string is captured, and then replaces the defaults.
        /// </summary>
        protected DataLayerPluralsBase(string StoredProcName, CommandType CommandType, int CommandTimeout)
            : this()
        {
            this.CommandType = CommandType;
            this.StoredProcName = StoredProcName;
            this.CommandTimeout = CommandTimeout;
        }
        #endregion

        #region Properties
        public int CommandTimeout { get; set; }
        public string StoredProcName { get; set; }
        public string ConnectionString
        {
            get
            {
                return _connection;
            }
            set
            {
                _connection = value;
            }
        }
        public CommandType CommandType { get; set; }
        public string Connection
        {
            get
            {
                return _connection;
            }
            set
            {
                _connection = value;
            }
        }
        #endregion

        /// <summary>
        /// Simply calls the constructor for T.
        /// </summary>
        /// <returns>A new Instance of T.</returns>
        public static T NewDataTable()
        {
            return new T();
        }

        public virtual T Load()
        {
            return GetData(GetSelectCommand());
        }

        public virtual T Load(List<SqlParameter> SqlParameters)
        {
            var selectCommand = GetSelectCommand();
            // Clears the fresh command's parameters and adds the caller's list; a parameter still
            // attached to another command makes AddRange throw.
            selectCommand.Parameters.Clear();
            selectCommand.Parameters.AddRange(SqlParameters.ToArray());
            return Load(selectCommand);
        }

        public virtual T Load(SqlCommand SelectCommand)
        {
            return GetData(SelectCommand);
        }

        public SqlCommand GetSelectCommand()
        {
            // No connection is attached; GetData supplies one when the command has none.
            return new SqlCommand(StoredProcName) { CommandType = CommandType, CommandTimeout = CommandTimeout };
        }

        /// <summary>
        /// This routine must be overridden by the inherited class.
        /// </summary>
        /// <param name="parameters">Dependent upon the inherited class, will require different values.</param>
        /// <returns>Generic List of types SqlParameters.</returns>
        public virtual List<SqlParameter> GetParameters(params object[] parameters)
        {
            throw new NotImplementedException("Base class method 'GetParameters' must be overridden by the inherited class.");
        }

        protected virtual T GetData(SqlCommand SelectCommand)
        {
            T Data = new T();

            using (SqlConnection sqlCon = new SqlConnection(_connection))
            {
                // A command that already has a connection keeps it, and that connection is not
                // disposed of here.
                if (SelectCommand.Connection == null)
                {
                    SelectCommand.Connection = sqlCon;
                }

                using (SqlDataAdapter sqlAdp = new SqlDataAdapter())
                {
                    try
                    {
                        sqlAdp.SelectCommand = SelectCommand;

                        sqlAdp.Fill(Data);
                    }
                    catch (Exception Ex)
                    {
                        Log.Warning(Ex.Message);
                        Data.Dispose();
                        Data = null;
                    }
                }
            }
            return Data;
        }
    }
}
