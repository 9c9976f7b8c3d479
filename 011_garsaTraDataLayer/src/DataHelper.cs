/*
 * Runs a stored procedure that returns no result set, retrying when it is picked as a deadlock
 * victim, and offers small factories for SqlParameter objects. ExecuteStoredProc opens a new
 * connection for each attempt and hands it to ExecuteCommand, which attaches parameters through
 * AddParameters. The loop ends after a success, after a non-deadlock SqlException, or after the
 * second deadlock.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using garsaTra.Common.ExtensionMethods;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class DataHelper
    {
        public static void ExecuteStoredProc(string storedProcName, List<SqlParameter> sqlParameters = null)
        {
            int retryCount = 0;
            bool wasCompleted = false;
            // With maxNumberTries set to 2 there are at most two attempts. Trace: the first
            // attempt deadlocks and retryCount becomes 1, and 1 >= 2 is false, so the loop runs
            // again. A second deadlock makes it 2, which is logged as an error and rethrown.
            while (!wasCompleted && !ExceededNumberOfTries(retryCount, maxNumberTries: 2))
            {
                try
                {
                    using (var connection = new SqlConnection(Connections.CurrentConnection))
                    {
                        ExecuteCommand(storedProcName, sqlParameters, connection, retryCount);
                    }
                    wasCompleted = true;
                }
                catch (SqlException sqlException)
                {
                    // Any SqlException whose number is not 1205 is rethrown at once without a
                    // retry. Exceptions of other types are not caught here and also end the loop.
                    if (IsNotADeadLockException(sqlException))
                    {
                        throw;
                    }
                    retryCount++;
                    if (ExceededNumberOfTries(retryCount, maxNumberTries: 2))
                    {
                        Log.Error(string.Format("Unable to execute sql statement {0}. Tried {1} times", storedProcName, retryCount), sqlException);
                        throw;
                    }
                }
            }
        }

        private static void ExecuteCommand(string storedProcName, IEnumerable<SqlParameter> sqlParameters, SqlConnection connection, int retryCount)
        {
            using (var command = new SqlCommand(storedProcName, connection))
            {
                // Each attempt may run for up to 180 seconds.
                command.CommandTimeout = 180;
                command.CommandType = System.Data.CommandType.StoredProcedure;
                AddParameters(command, sqlParameters, retryCount);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        private static void AddParameters(SqlCommand command, IEnumerable<SqlParameter> sqlParameters, int retryCount)
        {
            if (sqlParameters != null)
            {
                foreach (var sqlParameter in sqlParameters)
                {
                    // On a retry the caller's parameter objects are still held by the first
                    // attempt's command collection, and a SqlParameter cannot join a second
                    // collection, so clones are added instead. Output values from a retried
                    // attempt therefore land in the clones, not in the caller's list.
                    if (retryCount > 0)
                    {
                        command.Parameters.Add(((System.ICloneable)sqlParameter).Clone());
                    }
                    else
                    {
                        command.Parameters.Add(sqlParameter);
                    }
                }
            }
        }

        private static bool ExceededNumberOfTries(int retryCount, int maxNumberTries)
        {
            return retryCount >= maxNumberTries;
        }

        private static bool IsNotADeadLockException(SqlException sqlException)
        {
            return sqlException.Number != 1205;
        }

        public static SqlParameter CreateParameter(string parameterName, SqlDbType sqlDbType, object value)
        {
            return new SqlParameter(parameterName, sqlDbType) { Value = value };
        }

        /// <summary>
        /// With no SqlDbType given, the type is inferred from the value's runtime type.
        /// </summary>
        public static SqlParameter CreateParameter(string parameterName, object value)
        {
            return new SqlParameter(parameterName, value);
        }

        /// <summary>
        /// Sets name, type and size but no value; the caller assigns Value or Direction afterwards.
        /// </summary>
        public static SqlParameter CreateParameter(string parameterName, SqlDbType sqlDbType, int size)
        {
            return new SqlParameter(parameterName, sqlDbType, size);
        }
    }
}
