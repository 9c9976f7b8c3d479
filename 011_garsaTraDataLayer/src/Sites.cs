/*
 * Loads, saves and merges sets of site rows, and builds the sites section of an XML packet. Most
 * loaders fill a typed site table from one stored procedure on a short-lived connection, logging
 * and rethrowing failures. The Load overloads for all sites, by name and by GUID set the _SiteGUID
 * field and then call GetSite, which reads it to choose between usp_SiteGetAll and usp_SiteGet.
 * That field must therefore be set before each GetSite call. Update hands a whole table to a
 * SqlDataAdapter using Site's command templates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using garsaTra.Logging;
using garsaTra.Common;
using System.Linq;
using System.Xml.Linq;

namespace garsaTra.DataLayer
{
    public class Sites : IDisposable
    {
        string _Connection = "";
        /// <summary>
        /// Filter consumed by GetSite. Each public caller of GetSite resets or sets it first, so a
        /// value from an earlier call never leaks into the next one.
        /// </summary>
        Guid _SiteGUID = Guid.Empty;

        #region Initialization
        public Sites()
        {
            _Connection = Connections.CurrentConnection;
        }
        #endregion

        #region NewDataTable
        public static garsaTraDataSet.SiteDataTable NewDataTable()
        {
            return new garsaTraDataSet.SiteDataTable();
        }
        #endregion

        #region Load
        public garsaTraDataSet.SiteDataTable Load()
        {
            _SiteGUID = Guid.Empty;
            // A blank name together with the empty GUID makes GetSite fall through to GetAllSites,
            // here with addAll and activeOnly both false.
            return GetSite(false, "", false);
        }

        /// <summary>
        /// Fills the caller's table instead of a new one, so rows are added to what it already
        /// holds, or merged if the table has a primary key. The 180-second timeout replaces
        /// SqlCommand's 30-second default.
        /// </summary>
        public void ReloadAll(garsaTraDataSet.SiteDataTable dt)
        {
            using (SqlConnection cn = new SqlConnection(_Connection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter("usp_SiteGetAll", cn))
                {
                    da.SelectCommand.CommandType = CommandType.StoredProcedure;
                    da.SelectCommand.CommandTimeout = 180;
                    da.SelectCommand.Parameters.Add("@ActiveOnly", SqlDbType.Bit).Value = false;
                    da.SelectCommand.Parameters.Add("@AddAll", SqlDbType.Bit).Value = false;

                    da.Fill(dt);
                }
            }
        }

        public garsaTraDataSet.SiteDataTable Load(string Name)
        {
            _SiteGUID = Guid.Empty;
            return GetSite(false, Name, false);
        }

        /// <summary>
        /// Any non-empty GUID sends GetSite to usp_SiteGet, even though the name is empty.
        /// </summary>
        public garsaTraDataSet.SiteDataTable Load(Guid SiteGUID)
        {
            _SiteGUID = SiteGUID;
            return GetSite(false, "", false);
        }

        /// <summary>
        /// Runs usp_SiteGet once per GUID, reusing one parameter object and collecting every result
        /// into the same table. The adapter opens and closes the connection around each Fill. An
        /// empty sequence returns an empty table without touching the database. This overload
        /// neither reads nor changes _SiteGUID.
        /// </summary>
        public garsaTraDataSet.SiteDataTable Load(IEnumerable<Guid> siteGuids)
        {
            garsaTraDataSet.SiteDataTable dt = new garsaTraDataSet.SiteDataTable();
            SqlConnection cn = new SqlConnection(_Connection);
            SqlDataAdapter da = new SqlDataAdapter();

            try
            {
                da.SelectCommand = new SqlCommand("usp_SiteGet", cn);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.Parameters.Add("@Name", SqlDbType.NVarChar, 150).Value = "";
                da.SelectCommand.Parameters.Add("@ActiveOnly", SqlDbType.Bit).Value = false;
                da.SelectCommand.Parameters.Add("@AddAll", SqlDbType.Bit).Value = false;
                // The GUID is sent as 36-character text, as in GetSite, and the empty initial
                // value is overwritten before any Fill.
                var siteGuidParam = da.SelectCommand.Parameters.Add("@SiteGUID", SqlDbType.VarChar, 36);
                siteGuidParam.Value = "";
                
                foreach(var siteGuid in siteGuids)
                {
                    siteGuidParam.Value = siteGuid.ToString();
                    da.Fill(dt);
                }

                return dt;
            }
            catch (Exception ex)
            {
                Log.Warning(ex.Message);
                dt.Dispose();
                throw ex;
            }
            finally
            {
                da.Dispose();
                cn.Dispose();
            }
        }

        /// <summary>
        /// Same route as the all-sites load, but with addAll and activeOnly both true, which
        /// GetAllSites passes on to usp_SiteGetAll.
        /// </summary>
        public garsaTraDataSet.SiteDataTable LoadSelectionList()
        {
            _SiteGUID = Guid.Empty;
            return GetSite(true, "", true);
        }

        public garsaTraDataSet.SiteDataTable LoadActiveOnly()
        {
            _SiteGUID = Guid.Empty;
            return GetSite(false, "", true);
        }

        /// <summary>
        /// SmallDateTime keeps only minute precision, so seconds in startDate and stopDate are
        /// rounded away. Setting CommandType after adding parameters is fine because it is read
        /// only when the command runs.
        /// </summary>
        public garsaTraDataSet.SiteDataTable LoadForTimeCard(DateTime startDate, DateTime stopDate)
        {
            garsaTraDataSet.SiteDataTable dt = new garsaTraDataSet.SiteDataTable();

            using (SqlConnection cn = new SqlConnection(_Connection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter("usp_SiteListForTimeCard", cn))
                {
                    da.SelectCommand.Parameters.Add("@StartDate", SqlDbType.SmallDateTime).Value = startDate;
                    da.SelectCommand.Parameters.Add("@StopDate", SqlDbType.SmallDateTime).Value = stopDate;
                    da.SelectCommand.CommandType = CommandType.StoredProcedure;

                    da.Fill(dt);
                }
            }

            return dt;
        }

        /// <summary>
        /// Unlike the other loaders, a failure here is logged at Information level before being
        /// rethrown.
        /// </summary>
        public garsaTraDataSet.SiteDataTable LoadTransferClocks(DateTime issuedDate)
        {
            garsaTraDataSet.SiteDataTable dt = new garsaTraDataSet.SiteDataTable();
            SqlConnection cn = new SqlConnection(_Connection);
            SqlDataAdapter da = new SqlDataAdapter("usp_SiteListForTransferClocks", cn);

            try
            {
                da.SelectCommand.Parameters.Add("@IssuedDate", SqlDbType.DateTime).Value = issuedDate;
                da.SelectCommand.CommandType = CommandType.StoredProcedure;

                da.Fill(dt);
            }
            catch (Exception ex)
            {
                Log.Information(ex.Message);
                dt.Dispose();
                dt = null;
                throw ex;
            }
            finally
            {
                da.Dispose();
                da = null;
                cn.Dispose();
                cn = null;
            }

            return dt;
        }

        public garsaTraDataSet.SiteDataTable LoadNoClocks()
        {
            garsaTraDataSet.SiteDataTable dt = new garsaTraDataSet.SiteDataTable();
            SqlConnection cn = new SqlConnection(_Connection);
            SqlDataAdapter da = new SqlDataAdapter();

            try
            {
                da.SelectCommand = new SqlCommand("usp_SiteNoClocks", cn);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;

                da.Fill(dt);
            }
            catch (Exception ex)
            {
                Log.Warning(ex.Message);
                dt.Dispose();
                dt = null;
                throw ex;
            }
            finally
            {
                da.Dispose();
                da = null;
                cn.Dispose();
                cn = null;
            }

            return dt;
        }

        public garsaTraDataSet.SiteDataTable LoadHasClock()
        {
            garsaTraDataSet.SiteDataTable dt = new garsaTraDataSet.SiteDataTable();
            SqlConnection cn = new SqlConnection(_Connection);
            SqlDataAdapter da = new SqlDataAdapter();

            try
            {
                da.SelectCommand = new SqlCommand("usp_SiteHasClock", cn);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;

                da.Fill(dt);
            }
            catch (Exception ex)
            {
                Log.Warning(ex.Message);
                dt.Dispose();
                dt = null;
                throw ex;
            }
            finally
            {
                da.Dispose();
                da = null;
                cn.Dispose();
                cn = null;
            }

            return dt;
        }

        /// <summary>
        /// The range is sent as DateTime, so times keep their seconds, unlike LoadForTimeCard's
        /// SmallDateTime parameters.
        /// </summary>
        public garsaTraDataSet.SiteDataTable GetAccountLinxSite(System.DateTime StartDate, DateTime StopDate)
        {
            garsaTraDataSet.SiteDataTable dt = new garsaTraDataSet.SiteDataTable();
            SqlConnection cn = new SqlConnection(_Connection);
            SqlDataAdapter da = new SqlDataAdapter();

            try
            {
                da.SelectCommand = new SqlCommand("usp_SiteGetAccountLinx", cn);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = StartDate;
                da.SelectCommand.Parameters.Add("@StopDate", SqlDbType.DateTime).Value = StopDate;

                da.Fill(dt);
            }
            catch (Exception ex)
            {
                Log.Warning(ex.Message);
                dt.Dispose();
                dt = null;
                throw ex;
            }
            finally
            {
                da.Dispose();
                da = null;
                cn.Dispose();
                cn = null;
            }

            return dt;
        }

        /// <summary>
        /// Shared path for unfiltered loads, passing both flags straight to usp_SiteGetAll. It is
        /// reached only through GetSite when neither the name nor _SiteGUID filters.
        /// </summary>
        private garsaTraDataSet.SiteDataTable GetAllSites(bool addAll, bool activeOnly)
        {
            garsaTraDataSet.SiteDataTable dt = new garsaTraDataSet.SiteDataTable();
            SqlConnection cn = new SqlConnection(_Connection);
            SqlDataAdapter da = new SqlDataAdapter();

            try
            {
                var action = "usp_SiteGetAll";
                da.SelectCommand = new SqlCommand(action, cn);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.Parameters.Add("@ActiveOnly", SqlDbType.Bit).Value = activeOnly;
                da.SelectCommand.Parameters.Add("@AddAll", SqlDbType.Bit).Value = addAll;

                da.Fill(dt);
            }
            catch (Exception ex)
            {
                Log.Warning(ex.Message);
                dt.Dispose();
                dt = null;
                throw ex;
            }
            finally
            {
                da.Dispose();
                da = null;
                cn.Dispose();
                cn = null;
            }

            return dt;
        }

        private garsaTraDataSet.SiteDataTable GetSite(bool addAll, string name, bool activeOnly)
        {
            if (String.IsNullOrWhiteSpace(name) && _SiteGUID == Guid.Empty)
            {
                return GetAllSites(addAll, activeOnly);
            }

            garsaTraDataSet.SiteDataTable dt = new garsaTraDataSet.SiteDataTable();
            SqlConnection cn = new SqlConnection(_Connection);
            SqlDataAdapter da = new SqlDataAdapter();

            try
            {
                da.SelectCommand = new SqlCommand("usp_SiteGet", cn);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.Parameters.Add("@Name", SqlDbType.NVarChar, 150).Value = name;
                da.SelectCommand.Parameters.Add("@SiteGUID", SqlDbType.VarChar, 36).Value = _SiteGUID.ToString();
                da.SelectCommand.Parameters.Add("@ActiveOnly", SqlDbType.Bit).Value = activeOnly;
                da.SelectCommand.Parameters.Add("@AddAll", SqlDbType.Bit).Value = addAll;

                da.Fill(dt);
            }
            catch (Exception ex)
            {
                Log.Warning(ex.Message);
                dt.Dispose();
                dt = null;
                throw ex;
            }
            finally
            {
                da.Dispose();
                da = null;
                cn.Dispose();
                cn = null;
            }

            return dt;
        }
        #endregion

        #region Update
        /// <summary>
        /// Sends each changed row to the matching Site template: Added rows to the insert, Modified
        /// rows to the update and Deleted rows to the delete, with values taken through each
        /// parameter's SourceColumn. With continueOnError true, a failing row gets a RowError and
        /// the rest still run without an exception. Otherwise the first failure stops the batch.
        /// </summary>
        public void Update(garsaTraDataSet.SiteDataTable sites, bool continueOnError)
        {
            SqlConnection cn = new SqlConnection(_Connection);
            SqlDataAdapter da = new SqlDataAdapter();

            try
            {
                da.ContinueUpdateOnError = continueOnError;

                da.InsertCommand = Site.InsertCommand(cn);
                da.UpdateCommand = Site.UpdateCommand(cn);
                da.DeleteCommand = Site.DeleteCommand(cn);

                da.Update(sites);
            }
            catch (SqlException ex)
            {
                Log.Warning(ex.Message);
                // As in Site.Add, unique-key violations become DuplicateRecordFound and any other
                // SqlException is rethrown.
                if (ex.Message.ToUpper().IndexOf("VIOLATION OF UNIQUE KEY CONSTRAINT") != -1)
                {
                    throw new DuplicateRecordFound();
                }
                else
                { throw ex; }
            }
            finally
            {
                da.Dispose();
                da = null;
                cn.Dispose();
                cn = null;
            }
        }
        #endregion

        #region Merge
        /// <summary>
        /// Sends the whole XML document as text, together with the target site GUID, to
        /// usp_SiteMerge in a single call.
        /// </summary>
        public void Merge(XmlDocument sites, Guid toSiteGUID)
        {
            using (SqlConnection cn = new SqlConnection(_Connection))
            {
                using (SqlCommand cmd = new SqlCommand("usp_SiteMerge", cn))
                {
                    cn.Open();

                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@FromSites", SqlDbType.Text).Value = sites.InnerXml;
                    cmd.Parameters.Add("@ToSiteGUID", SqlDbType.VarChar, 36).Value = toSiteGUID.ToString();

                    cmd.ExecuteNonQuery();
                }
            }
        }
        #endregion
        #region AddSitesXml
        /// <summary>
        /// Adds a sites element under /jobClockNET/packet whose count attribute holds the total
        /// number of GUIDs, then fetches site data in chunks of at most 1000. With 2500 GUIDs,
        /// index / 1000 groups indexes 0–999, 1000–1999 and 2000–2499 into chunks of 1000, 1000 and
        /// 500. The packet node must already exist, or AppendChild is called on null and throws.
        /// </summary>
        public void AddSitesXml(XmlDocument doc, List<Guid> siteGuidsToProcess)
        {
            var guidChunks = siteGuidsToProcess
                .Select((item, index) => new { item, index })
                .GroupBy(x => x.index / 1000)
                .Select(x => x.Select(y => y.item));

            XmlElement xeSites = doc.CreateElement("sites");
            xeSites.SetAttribute("schemaID", "100");
            xeSites.SetAttribute("count", siteGuidsToProcess.Count.ToString());
            // The sites element is attached before any chunk runs, because each chunk targets
            // /jobClockNET/packet/sites.
            doc.SelectSingleNode("/jobClockNET/packet").AppendChild(xeSites);

            // The grouping is lazy and is evaluated only here. An empty list yields no chunks and
            // leaves an empty sites element with count 0.
            foreach (var chunk in guidChunks)
            {
                AppendToSitesNodeInDocument(chunk, doc);
            }
        }

        /// <summary>
        /// Wraps one chunk as a sites element with one site child per GUID and sends it as an xml
        /// parameter. It passes that parameter, the procedure name, the source path /sites and the
        /// packet's sites path to Common.AppendChildNodesOfXmlNodeToDocument.
        /// </summary>
        static void AppendToSitesNodeInDocument(IEnumerable<Guid> group, XmlDocument doc)
        {
            XDocument xDoc = new XDocument();
            xDoc.Add(new XElement("sites"));

            foreach (Guid guid in group)
            {
                xDoc.Element("sites").Add(new XElement("site", guid));
            }
            SqlParameter param = new SqlParameter("@sites", SqlDbType.Xml) { Value = xDoc.ToString() };

            Common.AppendChildNodesOfXmlNodeToDocument(doc, "usp_SitesGetXml", "/sites", "/jobClockNET/packet/sites", param);
        }
        #endregion

        #region Dispose
        /// <summary>
        /// There is nothing to release: the class holds only a string and a GUID, and each method
        /// that opens a connection disposes it itself.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
