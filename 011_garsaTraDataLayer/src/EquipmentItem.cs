/*
 * Saves equipment rows and their images through stored procedures, and upserts one equipment
 * record from an XML element. EquipmentItem builds its insert, update and delete commands in the
 * constructor from one parameter list, where delete gets only the key. UpdateCommandParameters
 * copies a typed row into a command built from the full list. ProcessXML works apart from those
 * commands: it opens its own connection, adds a parameter only for each element or attribute that
 * is present, and returns the key the procedure writes back. EquipmentItemImages loads the images
 * for one equipment key and saves a changed image table, stamping new rows with that key first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Xml;

using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class EquipmentItem : DataModifiable<garsaTraDataSet.EquipmentRow>
    {
        public EquipmentItem(SqlConnection Connection)
            : base()
        {
            //Insert
            SetInsertCommand("usp_EquipmentInsert",
                GetCommandParameters(), Connection);

            //Update
            SetUpdateCommand("usp_EquipmentUpdate",
                GetCommandParameters(), Connection);

            //Delete
            SetDeleteCommand("usp_EquipmentDelete",
                GetCommandParameters(true), Connection);
        }
        /// <summary>
        /// Chains to the connection constructor with null, so all three commands are built without
        /// a connection from here.
        /// </summary>
        public EquipmentItem()
            : this(null)
        {
        }

        /// <summary>
        /// Delete the record by guid
        /// </summary>
        /// <param name="EquipmentGUID">Guid key for the record.</param>
        public void Delete(Guid EquipmentGUID)
        {
            // The name matches the single parameter in the key-only list that
            // GetCommandParameters(true) builds for the delete command.
            Delete("@EquipmentGUID", EquipmentGUID);
        }
        internal override SqlParameter[] GetCommandParameters(bool PrimaryKeyColumnOnly = false)
        {
            List<SqlParameter> Params = new List<SqlParameter>();

            Params.Add(new SqlParameter("@EquipmentGUID", SqlDbType.UniqueIdentifier, 0, "EquipmentGUID"));
            if (!PrimaryKeyColumnOnly)
            {
                Params.Add(new SqlParameter("@EquipmentNumber", SqlDbType.NVarChar, 50, "EquipmentNumber"));
                Params.Add(new SqlParameter("@Name", SqlDbType.NVarChar, 100, "Name"));
                Params.Add(new SqlParameter("@Description", SqlDbType.NVarChar, -1, "Description"));
                Params.Add(new SqlParameter("@Notes", SqlDbType.NVarChar, -1, "Notes"));
                Params.Add(new SqlParameter("@EquipmentTypeGUID", SqlDbType.UniqueIdentifier, 0, "EquipmentTypeGUID"));
                Params.Add(new SqlParameter("@AlternateID", SqlDbType.NVarChar, 100, "AlternateID"));
                Params.Add(new SqlParameter("@Rate", SqlDbType.Decimal, 0, "Rate"));
                // @SiteGUID is bound as a 36-character string here, the length of a GUID in its
                // hyphenated text form.
                Params.Add(new SqlParameter("@SiteGUID", SqlDbType.VarChar, 36, "SiteGUID"));
                Params.Add(new SqlParameter("@Status", SqlDbType.SmallInt, 0, "Status"));
                Params.Add(new SqlParameter("@ByGUID", SqlDbType.UniqueIdentifier, 0, "ByGUID"));
                // The parameter is named @DeviceTypeID but reads the column DeviceType, so
                // renaming either side alone breaks the mapping.
                Params.Add(new SqlParameter("@DeviceTypeID", SqlDbType.SmallInt, 0, "DeviceType"));
                Params.Add(new SqlParameter("@DeviceName", SqlDbType.NVarChar, 255, "DeviceName"));
            }

            return Params.ToArray();
        }
        /// <summary>
        /// Copies one row's values straight into Cmd, outside the adapter's column mapping. Cmd
        /// must hold every parameter named here, so a command built from the key-only delete list
        /// fails on the first missing name.
        /// </summary>
        internal override void UpdateCommandParameters(garsaTraDataSet.EquipmentRow DataRow, SqlCommand Cmd)
        {
            Cmd.Parameters["@EquipmentGUID"].Value = DataRow.EquipmentGUID;
            Cmd.Parameters["@EquipmentNumber"].Value = DataRow.EquipmentNumber;
            Cmd.Parameters["@Name"].Value = DataRow.Name;
            Cmd.Parameters["@Description"].Value = DataRow.Description;
            Cmd.Parameters["@Notes"].Value = DataRow.Notes;
            // Nullable columns are read through the row indexer, which hands a DBNull value on
            // unchanged; the generated typed properties used on the other lines throw when their
            // column holds DBNull.
            Cmd.Parameters["@EquipmentTypeGUID"].Value = DataRow["EquipmentTypeGUID"];
            Cmd.Parameters["@AlternateID"].Value = DataRow.AlternateID;
            Cmd.Parameters["@Rate"].Value = DataRow.Rate;
            Cmd.Parameters["@SiteGUID"].Value = DataRow["SiteGUID"];
            Cmd.Parameters["@Status"].Value = DataRow.Status;
            Cmd.Parameters["@ByGUID"].Value = DataRow["ByGUID"];
            Cmd.Parameters["@DeviceTypeID"].Value = DataRow["DeviceType"];
            Cmd.Parameters["@DeviceName"].Value = DataRow["DeviceName"];
        }

        /// <summary>
        /// Reads one equipment XML element and saves it through usp_EquipmentUpsertFromXML,
        /// returning the key the procedure reports. Any exception is logged and becomes a return of
        /// Guid.Empty, so Guid.Empty is how a caller sees failure. Examples are a missing name
        /// element, an unparsable guid, or a status too large for Int16.
        /// </summary>
        public Guid ProcessXML(Guid packetGUID, XmlNode equipement, Int16 deviceTypeID, string deviceName, string appName, string version)
        {
            Guid equipmentGUID = Guid.Empty;

            try
            {
                //Update databstore                
                using (SqlConnection conn = new SqlConnection(_connection))
                {
                    using (SqlCommand command = new SqlCommand("usp_EquipmentUpsertFromXML", conn))
                    {
                        conn.Open();

                        command.CommandType = CommandType.StoredProcedure;

                        // An empty packetGUID adds no @PacketGUID parameter at all rather than
                        // sending an empty key.
                        if (packetGUID != Guid.Empty)
                        {
                            command.Parameters.Add("@PacketGUID", SqlDbType.UniqueIdentifier).Value = packetGUID;
                        }

                        // The guid attribute is required: without it Attributes["guid"] is null
                        // and this line throws. InputOutput lets the procedure write back the key
                        // it actually used, and that value is the one read after execution.
                        command.Parameters.Add("@EquipmentGUID", SqlDbType.UniqueIdentifier).Value = new Guid(equipement.Attributes["guid"].Value);
                        command.Parameters["@EquipmentGUID"].Direction = ParameterDirection.InputOutput;
                        // The name child is also required; SelectSingleNode returns null when it
                        // is missing, and InnerText then throws.
                        command.Parameters.Add("@Name", SqlDbType.NVarChar, 100).Value = equipement.SelectSingleNode("name").InnerText;

                        // From here on, each optional child or attribute adds its parameter only
                        // when it is present, so the procedure receives just what the element
                        // carries.
                        if (equipement.SelectSingleNode("number") != null)
                        {
                            command.Parameters.Add("@EquipmentNumber", SqlDbType.NVarChar, 50).Value = equipement.SelectSingleNode("number").InnerText;
                        }

                        if (equipement.SelectSingleNode("description") != null)
                        {
                            command.Parameters.Add("@Description", SqlDbType.NVarChar, -1).Value = equipement.SelectSingleNode("description").InnerText;
                        }

                        if (equipement.SelectSingleNode("siteGuid") != null)
                        {
                            command.Parameters.Add("@SiteGUID", SqlDbType.UniqueIdentifier).Value = new Guid(equipement.SelectSingleNode("siteGuid").InnerText);
                        }

                        if (equipement.SelectSingleNode("comment") != null)
                        {
                            command.Parameters.Add("@Notes", SqlDbType.NVarChar, -1).Value = equipement.SelectSingleNode("comment").InnerText;
                        }

                        XmlNode type = equipement.SelectSingleNode("type");
                        // The type key comes from the guid attribute of the type child; a type
                        // child without that attribute is skipped just like a missing one.
                        if (type != null && type.Attributes["guid"] != null)
                        {
                            command.Parameters.Add("@EquipmentTypeGUID", SqlDbType.UniqueIdentifier).Value = new Guid(type.Attributes["guid"].Value);
                        }

                        if (equipement.SelectSingleNode("alternateID") != null)
                        {
                            command.Parameters.Add("@AlternateID", SqlDbType.NVarChar, 100).Value = equipement.SelectSingleNode("alternateID").InnerText;
                        }

                        if (equipement.Attributes["status"] != null)
                        {
                            // Convert.ToInt16 throws for text outside -32768 to 32767. For
                            // example, status="40000" ends in the catch below, and the method
                            // returns Guid.Empty.
                            command.Parameters.Add("@Status", SqlDbType.SmallInt).Value = Convert.ToInt16(equipement.Attributes["status"].Value);
                        }

                        if (equipement.Attributes["rate"] != null)
                        {
                            command.Parameters.Add("@Rate", SqlDbType.Decimal).Value = Convert.ToDecimal(equipement.Attributes["rate"].Value);
                        }

                        if (equipement.Attributes["createdDate"] != null)
                        {
                            // Convert.ToDateTime parses with the current culture, so the same date
                            // text can read differently under different regional settings.
                            command.Parameters.Add("@CreatedDate", SqlDbType.DateTime).Value = Convert.ToDateTime(equipement.Attributes["createdDate"].Value);
                        }

                        if (equipement.Attributes["createdByGuid"] != null)
                        {
                            command.Parameters.Add("@createdByGuid", SqlDbType.UniqueIdentifier).Value = new Guid(equipement.Attributes["createdByGuid"].Value);
                        }

                        if (equipement.Attributes["modifiedDate"] != null)
                        {
                            command.Parameters.Add("@ModifiedDate", SqlDbType.DateTime).Value = Convert.ToDateTime(equipement.Attributes["modifiedDate"].Value);
                        }

                        if (equipement.Attributes["modifiedByGuid"] != null)
                        {
                            command.Parameters.Add("@ModifiedByGuid", SqlDbType.UniqueIdentifier).Value = new Guid(equipement.Attributes["modifiedByGuid"].Value);
                        }

                        // A deviceTypeID of 0 means no device, and both device parameters are left
                        // out together even when deviceName is set.
                        if (deviceTypeID != 0)
                        {
                            command.Parameters.Add("@DeviceTypeID", SqlDbType.SmallInt).Value = deviceTypeID;
                            command.Parameters.Add("@DeviceName", SqlDbType.NVarChar, 255).Value = deviceName;
                        }

                        // An empty appName leaves out both application parameters. A null appName
                        // throws on Length, and the method returns Guid.Empty.
                        if (appName.Length > 0)
                        {
                            command.Parameters.Add("@Application", SqlDbType.VarChar, 100).Value = appName;
                            command.Parameters.Add("@Version", SqlDbType.VarChar, 50).Value = version;
                        }

                        command.ExecuteNonQuery();
                        // The output value is parsed from its text form. If the procedure set it
                        // to NULL, that text is empty, the Guid constructor throws, and the catch
                        // makes the method return Guid.Empty.
                        equipmentGUID = new Guid(command.Parameters["@EquipmentGUID"].Value.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // The log gets an empty message plus the exception object, and control falls
                // through to return the still-empty equipmentGUID.
                Logging.Log.Error(string.Empty, ex);
            }

            return equipmentGUID;
        }
    }

    /// <summary>
    /// Reads and saves the image rows tied to one equipment key, each call on its own connection
    /// from Connections.CurrentConnection.
    /// </summary>
    public class EquipmentItemImages
    {
        public garsaTraDataSet.ImageDataTable Load(Guid EquipmentItemGUID)
        {
            garsaTraDataSet.ImageDataTable DT = new garsaTraDataSet.ImageDataTable();

            using (SqlConnection Conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlDataAdapter DA = new SqlDataAdapter("usp_EquipmentImageGet", Conn))
                {
                    DA.SelectCommand.CommandType = CommandType.StoredProcedure;
                    DA.SelectCommand.Parameters.Add("@EquipmentGUID", SqlDbType.UniqueIdentifier).Value = EquipmentItemGUID;

                    // Fill opens and closes the connection itself when it is closed, so no
                    // explicit Open is needed.
                    DA.Fill(DT);
                }
            }
            return DT;
        }

        public void Update(Guid EquipmentItemGUID, garsaTraDataSet.ImageDataTable dt)
        {
            using (SqlConnection Conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlDataAdapter DA = new SqlDataAdapter())
                {
                    // The column must exist before the loop below writes to it. It is added to the
                    // caller's table, which keeps it afterwards.
                    if (!dt.Columns.Contains("EquipmentItemGUID"))
                    { dt.Columns.Add(new DataColumn("EquipmentItemGUID", typeof(Guid))); }

                    foreach (garsaTraDataSet.ImageRow Row in dt.Rows)
                    {
                        // Only Added rows are stamped with the owner key, because only the insert
                        // command reads EquipmentItemGUID; modified and deleted rows go through
                        // the StoredImage commands.
                        if (Row.RowState == DataRowState.Added)
                        { Row["EquipmentItemGUID"] = EquipmentItemGUID; }
                    }

                    DA.InsertCommand = new SqlCommand("usp_EquipmentImageInsert", Conn);
                    DA.InsertCommand.CommandType = CommandType.StoredProcedure;
                    DA.InsertCommand.Parameters.Add("@ImageGUID", SqlDbType.UniqueIdentifier).SourceColumn = "ImageGUID";
                    DA.InsertCommand.Parameters.Add("@EquipmentGUID", SqlDbType.UniqueIdentifier).SourceColumn = "EquipmentItemGUID";
                    DA.InsertCommand.Parameters.Add("@Image", SqlDbType.Image).SourceColumn = "Image";

                    // The update and delete commands come from StoredImage and are built on the
                    // same connection as the insert command.
                    DA.UpdateCommand = StoredImage.UpdateCommand(Conn);
                    DA.DeleteCommand = StoredImage.DeleteCommand(Conn);

                    // DA.Update sends each Added, Modified and Deleted row through the matching
                    // command and accepts the changes on each row that succeeds.
                    DA.Update(dt);
                }
            }
        }
    }
}
