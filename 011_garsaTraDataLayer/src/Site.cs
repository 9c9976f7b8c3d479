/*
 * Writes single site records to the database through stored procedures, and supplies the insert,
 * update and delete command templates that Sites.Update also plugs into a SqlDataAdapter. The
 * static builders only create parameters with source-column mappings. Add and Update fill those
 * parameters by name from a typed site row, and Delete fills its one parameter from a GUID, each
 * on a connection opened and disposed within the call. ProcessXML builds its upsert parameters
 * from an XML site node and reads the stored GUID back from an input-output parameter. Unique-key
 * violations from Add and Update surface as DuplicateRecordFound.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using garsaTra.Logging;
using garsaTra.Common;

namespace garsaTra.DataLayer
{
    public class Site
    {
        /// <summary>
        /// Connection string captured once at construction from Connections.CurrentConnection, so
        /// an existing instance keeps using it even if the current connection later changes.
        /// </summary>
        string _Connection = "";

        #region Initialization
        public Site()
        {
            _Connection = Connections.CurrentConnection;
        }
        #endregion

        #region Check for proper data store objects
        public static SqlCommand InsertCommand(SqlConnection conn)
        {
            SqlCommand cmd;

            cmd = new SqlCommand("usp_SiteInsert", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            // A length of 36 fits a GUID's default string form: 32 hex digits plus 4 hyphens.
            cmd.Parameters.Add("@SiteGUID", SqlDbType.VarChar, 36).SourceColumn = "SiteGUID";
            cmd.Parameters.Add("@Name", SqlDbType.NVarChar, 150, "Name");
            cmd.Parameters.Add("@SiteNumber", SqlDbType.NVarChar, 50, "SiteNumber");
            cmd.Parameters.Add("@AddressGUID", SqlDbType.VarChar, 36).SourceColumn = "AddressGUID";
            cmd.Parameters.Add("@ContactName", SqlDbType.NVarChar, 150, "ContactName");
            cmd.Parameters.Add("@Status", SqlDbType.SmallInt).SourceColumn = "Status";
            cmd.Parameters.Add("@Notes", SqlDbType.NText).SourceColumn = "Notes";
            cmd.Parameters.Add("@Cost", SqlDbType.Money).SourceColumn = "Cost";
            cmd.Parameters.Add("@Certified", SqlDbType.Bit).SourceColumn = "Certified";
            cmd.Parameters.Add("@FollowsDST", SqlDbType.Bit).SourceColumn = "FollowsDST";
            cmd.Parameters.Add("@ByGUID", SqlDbType.UniqueIdentifier).SourceColumn = "ByGUID";
            cmd.Parameters.Add("@DeviceTypeID", SqlDbType.SmallInt).SourceColumn = "DeviceType";
            cmd.Parameters.Add("@DeviceName", SqlDbType.NVarChar, 266, "DeviceName");

            return cmd;
        }

        /// <summary>
        /// Has the same parameters as InsertCommand in a different order. For a stored-procedure
        /// command SqlClient binds parameters by name, so the order is irrelevant, but the names
        /// must keep matching Update's assignments.
        /// </summary>
        public static SqlCommand UpdateCommand(SqlConnection conn)
        {
            SqlCommand cmd;

            cmd = new SqlCommand("usp_SiteUpdate", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            //Add the parameters
            cmd.Parameters.Add("@Name", SqlDbType.NVarChar, 150, "Name");
            cmd.Parameters.Add("@SiteNumber", SqlDbType.NVarChar, 50, "SiteNumber");
            cmd.Parameters.Add("@AddressGUID", SqlDbType.VarChar, 36).SourceColumn = "AddressGUID";
            cmd.Parameters.Add("@ContactName", SqlDbType.NVarChar, 150, "ContactName");
            cmd.Parameters.Add("@Status", SqlDbType.SmallInt).SourceColumn = "Status";
            cmd.Parameters.Add("@Notes", SqlDbType.NText).SourceColumn = "Notes";
            cmd.Parameters.Add("@SiteGUID", SqlDbType.VarChar, 36).SourceColumn = "SiteGUID";
            cmd.Parameters.Add("@Cost", SqlDbType.Money).SourceColumn = "Cost";
            cmd.Parameters.Add("@Certified", SqlDbType.Bit).SourceColumn = "Certified";
            cmd.Parameters.Add("@FollowsDST", SqlDbType.Bit).SourceColumn = "FollowsDST";
            cmd.Parameters.Add("@ByGUID", SqlDbType.UniqueIdentifier).SourceColumn = "ByGUID";
            cmd.Parameters.Add("@DeviceTypeID", SqlDbType.SmallInt).SourceColumn = "DeviceType";
            cmd.Parameters.Add("@DeviceName", SqlDbType.NVarChar, 266, "DeviceName");

            return cmd;
        }

        public static SqlCommand DeleteCommand(SqlConnection conn)
        {
            SqlCommand cmd;

            cmd = new SqlCommand("usp_SiteDelete", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add("@SiteGUID", SqlDbType.VarChar, 36).SourceColumn = "SiteGUID";

            return cmd;
        }
        #endregion

        #region Add, Update, Delete
        /// <summary>
        /// The command is built before the connection opens, and the finally block disposes both.
        /// cmd starts as null so that the null-conditional Dispose still works if InsertCommand
        /// itself fails.
        /// </summary>
        public void Add(garsaTraDataSet.SiteRow drSite)
        {
            SqlConnection cn = new SqlConnection(_Connection);
			SqlCommand cmd = null;

            try
            {
                cmd = InsertCommand(cn);
                cn.Open();

                cmd.Parameters["@SiteGUID"].Value = drSite.SiteGUID;
                cmd.Parameters["@Name"].Value = drSite.Name;
                cmd.Parameters["@SiteNumber"].Value = drSite.SiteNumber;
                // The AddressGUID text is parsed only when
                // Connections.IsTimeSummitConnectConnection is true, and an address equal to
                // Guid.Empty is then sent as SQL NULL. The && short-circuits, so in every other
                // case the column value passes through unchanged. When parsing does run, text that
                // is not a GUID makes new Guid throw FormatException, which the SqlException
                // handler does not catch.
                if ((Connections.IsTimeSummitConnectConnection) && new Guid(drSite["AddressGUID"].ToString()) == Guid.Empty)
                {
                    cmd.Parameters["@AddressGUID"].Value = DBNull.Value;
                }
                else
                {
                    cmd.Parameters["@AddressGUID"].Value = drSite["AddressGUID"];
                }
                cmd.Parameters["@ContactName"].Value = drSite.ContactName;
                cmd.Parameters["@Status"].Value = drSite.Status;
                cmd.Parameters["@Notes"].Value = drSite.Notes;
                cmd.Parameters["@Cost"].Value = drSite.Cost;
                cmd.Parameters["@Certified"].Value = drSite.Certified;
                cmd.Parameters["@FollowsDST"].Value = drSite.FollowsDST;
                // These values go through the untyped indexer, so a DBNull in the row reaches the
                // procedure as NULL instead of making a typed accessor throw.
                cmd.Parameters["@ByGUID"].Value = drSite["ByGUID"];
                cmd.Parameters["@DeviceTypeID"].Value = drSite["DeviceType"];
                cmd.Parameters["@DeviceName"].Value = drSite["DeviceName"];

                cmd.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                // Every SqlException is logged first. One whose upper-cased message contains the
                // unique-key violation phrase becomes DuplicateRecordFound, and any other is
                // rethrown.
                Log.Warning(ex.Message);
                if (ex.Message.ToUpper().IndexOf("VIOLATION OF UNIQUE KEY CONSTRAINT") != -1)
                {
                    throw new DuplicateRecordFound();
                }
                else
                { throw ex; }
            }
            finally
            {
                cmd?.Dispose();
                cn.Dispose();
            }

        }

        /// <summary>
        /// Follows the same flow as Add but uses UpdateCommand, so the row's SiteGUID selects the
        /// record to change. The empty-address rule and duplicate-key translation behave exactly as
        /// in Add.
        /// </summary>
        public void Update(garsaTraDataSet.SiteRow drSite)
        {
            SqlConnection cn = new SqlConnection(_Connection);
			SqlCommand cmd = null;

            try
            {
                cmd = UpdateCommand(cn);
                cn.Open();

                cmd.Parameters["@SiteGUID"].Value = drSite.SiteGUID;
                cmd.Parameters["@Name"].Value = drSite.Name;
                cmd.Parameters["@SiteNumber"].Value = drSite.SiteNumber;
                if ((Connections.IsTimeSummitConnectConnection) && new Guid(drSite["AddressGUID"].ToString()) == Guid.Empty)
                {
                    cmd.Parameters["@AddressGUID"].Value = DBNull.Value;
                }
                else
                {
                    cmd.Parameters["@AddressGUID"].Value = drSite["AddressGUID"];
                }
                cmd.Parameters["@ContactName"].Value = drSite.ContactName;
                cmd.Parameters["@Status"].Value = drSite.Status;
                cmd.Parameters["@Notes"].Value = drSite.Notes;
                cmd.Parameters["@Cost"].Value = drSite.Cost;
                cmd.Parameters["@Certified"].Value = drSite.Certified;
                cmd.Parameters["@FollowsDST"].Value = drSite.FollowsDST;
                cmd.Parameters["@ByGUID"].Value = drSite["ByGUID"];
                cmd.Parameters["@DeviceTypeID"].Value = drSite["DeviceType"];
                cmd.Parameters["@DeviceName"].Value = drSite["DeviceName"];

                cmd.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                Log.Warning(ex.Message);
                if (ex.Message.ToUpper().IndexOf("VIOLATION OF UNIQUE KEY CONSTRAINT") != -1)
                {
                    throw new DuplicateRecordFound();
                }
                else
                { throw ex; }
            }
            finally
            {
                cmd?.Dispose();
                cn.Dispose();
            }
        }

        /// <summary>
        /// Unlike Add and Update, this catches every exception type, logs it and rethrows it, so a
        /// caller never gets DuplicateRecordFound from here.
        /// </summary>
        public void Delete(Guid SiteGUID)
        {
            SqlConnection cn = new SqlConnection(_Connection);
			SqlCommand cmd = null;

            try
            {
                cmd = DeleteCommand(cn);
                cn.Open();

                cmd.Parameters["@SiteGUID"].Value = SiteGUID.ToString();

                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Log.Warning(ex.Message);
                throw ex;
            }
            finally
            {
                cmd?.Dispose();
                cn.Dispose();
            }
        }
        #endregion

        #region ProcessXML
        /// <summary>
        /// Upserts one site described by an XML node and returns the GUID the procedure reports
        /// back. Any failure, whether missing required XML, unparsable values or a database error,
        /// is logged as an error and returns Guid.Empty instead of throwing. Callers must therefore
        /// treat Guid.Empty as failure.
        /// </summary>
        public Guid ProcessXML(Guid packetGUID, XmlNode site, short deviceTypeID, string deviceName, string appName, string version)
        {
            Guid siteGUID = Guid.Empty;

            try
            {
                using (SqlConnection conn = new SqlConnection(_Connection))
                {
                    using (SqlCommand cmd = new SqlCommand("usp_SiteUpsertFromXML", conn))
                    {
                        conn.Open();

                        cmd.CommandType = CommandType.StoredProcedure;

                        // An empty packet GUID adds no @PacketGUID parameter at all. The same
                        // pattern below leaves every absent optional element or attribute out of
                        // the procedure call.
                        if (packetGUID != Guid.Empty)
                        {
                            cmd.Parameters.Add("@PacketGUID", SqlDbType.UniqueIdentifier).Value = packetGUID;
                        }
                        // The guid attribute and the name child are required. If either is
                        // missing, the chained access throws NullReferenceException, which is
                        // caught below, and the method returns Guid.Empty. InputOutput lets the
                        // procedure send back the GUID it actually stored.
                        cmd.Parameters.Add("@SiteGUID", SqlDbType.UniqueIdentifier).Value = new Guid(site.Attributes["guid"].Value);
                        cmd.Parameters["@SiteGUID"].Direction = ParameterDirection.InputOutput;
                        if (site.SelectSingleNode("number") != null)
                        {
                            cmd.Parameters.Add("@Number", SqlDbType.NVarChar, 50).Value = site.SelectSingleNode("number").InnerText;
                        }
                        cmd.Parameters.Add("@Name", SqlDbType.NVarChar, 50).Value = site.SelectSingleNode("name").InnerText;
                        if (site.SelectSingleNode("contactName") != null)
                        {
                            cmd.Parameters.Add("@ContactName", SqlDbType.VarChar, 200).Value = site.SelectSingleNode("contactName").InnerText;
                        }
                        if (site.Attributes["followsDST"] != null)
                        {
                            // Convert.ToBoolean accepts only true or false text, in any case, so a
                            // value such as 1 throws and the upsert is abandoned.
                            cmd.Parameters.Add("@FollowsDST", SqlDbType.Bit).Value = Convert.ToBoolean(site.Attributes["followsDST"].Value);
                        }
                        if (site.SelectSingleNode("address") != null)
                        {
                            cmd.Parameters.Add("@AddressGUID", SqlDbType.UniqueIdentifier).Value = new Guid(site.SelectSingleNode("address").Attributes["guid"].Value);
                        }
                        if (site.SelectSingleNode("comment") != null)
                        {
                            cmd.Parameters.Add("@Comment", SqlDbType.VarChar).Value = site.SelectSingleNode("comment").InnerText;
                        }
                        if (site.Attributes["status"] != null)
                        {
                            // The text is parsed as unsigned 16-bit, so negative or non-numeric
                            // status text throws and the method returns Guid.Empty.
                            cmd.Parameters.Add("@Status", SqlDbType.SmallInt).Value = Convert.ToUInt16(site.Attributes["status"].Value);
                        }
                        if (site.Attributes["createdDate"] != null)
                        {
                            // Convert.ToDateTime parses with the current culture, so the date text
                            // must suit the machine's culture settings.
                            cmd.Parameters.Add("@CreatedDate", SqlDbType.DateTime).Value = Convert.ToDateTime(site.Attributes["createdDate"].Value);
                        }
                        if (site.Attributes["createdByGuid"] != null)
                        {
                            cmd.Parameters.Add("@createdByGuid", SqlDbType.UniqueIdentifier).Value = new Guid(site.Attributes["createdByGuid"].Value);
                        }
                        if (site.Attributes["modifiedDate"] != null)
                        {
                            cmd.Parameters.Add("@ModifiedDate", SqlDbType.DateTime).Value = Convert.ToDateTime(site.Attributes["modifiedDate"].Value);
                        }
                        if (site.Attributes["modifiedByGuid"] != null)
                        {
                            cmd.Parameters.Add("@ModifiedByGuid", SqlDbType.UniqueIdentifier).Value = new Guid(site.Attributes["modifiedByGuid"].Value);
                        }
                        // A zero device type means no device is sent, so the device type and name
                        // are passed together or not at all.
                        if (deviceTypeID != 0)
                        {
                            cmd.Parameters.Add("@DeviceTypeID", SqlDbType.SmallInt).Value = deviceTypeID;
                            cmd.Parameters.Add("@DeviceName", SqlDbType.NVarChar, 255).Value = deviceName;
                        }
                        // appName must not be null, because .Length on null throws and ends the
                        // call with Guid.Empty. An empty name omits both the application and the
                        // version.
                        if (appName.Length > 0)
                        {
                            cmd.Parameters.Add("@Application", SqlDbType.VarChar, 100).Value = appName;
                            cmd.Parameters.Add("@Version", SqlDbType.VarChar, 50).Value = version;
                        }

                        cmd.ExecuteNonQuery();
                        // The parameter is read after execution so that the value set by the
                        // procedure is what gets parsed back into a Guid.
                        siteGUID = new Guid(cmd.Parameters["@SiteGUID"].Value.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Empty, ex);
            }

            return siteGUID;
        }
        #endregion
    }
}
