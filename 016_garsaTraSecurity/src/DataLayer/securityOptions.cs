using System;
using garsaTra.Security.DataLayer.securityDataSetTableAdapters;
using garsaTra.Logging;
using System.Data.SqlClient;
using System.Data;

namespace garsaTra.Security.DataLayer
{
    /// <summary>
    /// Loads and saves the options granted to a role within one interface group, calling the stored
    /// procedures directly instead of through a generated table adapter.
    /// </summary>
    public class SecurityOptions
    {
        public securityDataSet.SecurityOptionsDataTable Load(Guid uiGroupGUID, Guid securityRole)
        {
            securityDataSet.SecurityOptionsDataTable securityOptionDataTable = new securityDataSet.SecurityOptionsDataTable();
            
            //Create the connection to the database and the adapter stored procedure to get the data
            using (SqlConnection sqlConnection = new SqlConnection(Connection.CurrentConnection))
            {
                using (SqlDataAdapter dataAdapter = new SqlDataAdapter("usp_SecurityRoleOptionsGet", sqlConnection))
                {
                    dataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    
                    //Add the guid params
                    dataAdapter.SelectCommand.Parameters.Add("@UIGroupGUID", SqlDbType.UniqueIdentifier).Value = uiGroupGUID;
                    dataAdapter.SelectCommand.Parameters.Add("@SecurityRole", SqlDbType.UniqueIdentifier).Value = securityRole;

                    // Fill opens and closes the connection itself, so no explicit Open is needed
                    // here.
                    dataAdapter.Fill(securityOptionDataTable);
                    return securityOptionDataTable;
                }
            }
        }

        public void Update(securityDataSet.SecurityOptionsDataTable dataTable)
        {

            //Create the connection to the database and the adapter stored procedure to get the data
            using (SqlConnection sqlConnection = new SqlConnection(Connection.CurrentConnection))
            {
                using (SqlDataAdapter dataAdapter = new SqlDataAdapter())
                {
                    //Loop through the data table
                    foreach (securityDataSet.SecurityOptionsRow row in dataTable.Rows)
                    {
                        //Record was modified, but checked wasn't changed. This should be a dummy
                        if (row.RowState == DataRowState.Modified && object.Equals(row["Checked", DataRowVersion.Current], row["Checked", DataRowVersion.Original]))
                        {
                            // Accepting the row returns it to Unchanged, so the adapter sends no
                            // update for an edit that left Checked at its original value.
                            row.AcceptChanges();
                        }
                    }

                    //Create the update command
                    dataAdapter.UpdateCommand = new SqlCommand("usp_SecurityRoleOptionsUpdate", sqlConnection);
                    // Only an update command is set; added or deleted rows in the table would make
                    // Update throw for lack of an insert or delete command.
                    dataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

                    //Create the parms
                    dataAdapter.UpdateCommand.Parameters.Add("@SecurityRoleGUID", SqlDbType.UniqueIdentifier).SourceColumn = "SecurityRoleGUID";
                    dataAdapter.UpdateCommand.Parameters.Add("@SecurityOptionGUID", SqlDbType.UniqueIdentifier).SourceColumn = "SecurityOptionGUID";
                    // Parameters read the current version of each mapped column, so the procedure
                    // receives the new Checked value keyed by role and option.
                    dataAdapter.UpdateCommand.Parameters.Add("@Checked", SqlDbType.Bit).SourceColumn = "Checked";

                    //Update the dataset
                    dataAdapter.Update(dataTable);
                }
            }
        }
    }
}
