/*
 * Loads and saves the group table as a whole and adds group data to an XML document. Load fills a
 * typed table from usp_VKDGroupGet. Update reuses VKDGroup's command factories, so single-row and
 * batch saves call the same procedures with the same parameter bindings.
 */
using System;
using System.Data.SqlClient;
using System.Xml;
using DataSet = System.Data.DataSet;

namespace garsaTra.DataLayer
{
    public class VKDGroups
    {
        public VKDDataSet.VKDGroupDataTable Load()
        {
            return Load(Guid.Empty);
        }

        /// <summary>
        /// Fill opens and closes the connection itself, so the table is fully populated and
        /// detached from the connection when it is returned.
        /// </summary>
        public VKDDataSet.VKDGroupDataTable Load(Guid VKGGroupGUID)
        {
            VKDDataSet.VKDGroupDataTable dt = new VKDDataSet.VKDGroupDataTable();
            using (var conn = new SqlConnection(Connections.CurrentConnection)) {
                using (var da = new SqlDataAdapter("usp_VKDGroupGet", conn)) {
                    da.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    da.SelectCommand.Parameters.Add("@VKDGroupGUID", System.Data.SqlDbType.UniqueIdentifier).Value = VKGGroupGUID;
                    da.Fill(dt);
                }
            }
            return dt;
        }

        public void Update(VKDDataSet.VKDGroupDataTable dt)
        {
            using (var conn = new SqlConnection(Connections.CurrentConnection)) {
                using (var da = new SqlDataAdapter()) {
                    // All three commands share one unopened connection. The adapter opens it for
                    // the batch and routes each row to a command by its RowState.
                    da.InsertCommand = VKDGroup.InsertCommand(conn);
                    da.UpdateCommand = VKDGroup.UpdateCommand(conn);
                    da.DeleteCommand = VKDGroup.DeleteCommand(conn);

                    da.Update(dt);
                }
            }
        }

        public void AddVKDGroupsXml(XmlDocument Doc)
        {
            // All of the work happens in Common.MergeXmlTwoPacketSiglings. This method only
            // supplies the procedure name and the two path strings along with Doc.
            Common.MergeXmlTwoPacketSiglings(Doc,
                                             "usp_VKDGroupsGetXml",
                                             "/vkdGroups",
                                             "/jobClockNET/packet"
                                            );
        }
    }
}
