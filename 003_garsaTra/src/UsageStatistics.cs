/*
 * Keeps usage counters keyed by type and ID in the local store, sends them to a web service, and
 * processes incoming usage-stat XML. Upsert creates a counter row or adds to an existing one, and
 * Insert is its count-of-one form with all exceptions swallowed. Upload runs only when at least
 * seven whole days have passed since the time stored in Settings. It records snapshot counts,
 * device-license rows and a company entry, serializes the stored stats to XML, tags them with the
 * entry assembly version, and uploads them. On success it deletes the local rows and stamps the
 * time. ProcessXML feeds usageStat nodes to the DataLayer and raises Status for progress.
 */
using System;
using System.Xml;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Configuration;

using garsaTra.Common;
using garsaTra.DataLayer;
using garsaTra.DataLayer.garsaTraDataSetTableAdapters;
using static garsaTra.DataLayer.garsaTraDataSet;
using garsaTra.Logging;
using garsaTra.AddIns;

using garsaTra.EntityFramework;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Interfaces;
using garsaTra.EntityFramework.QueryRepository;

using garsaTra.EntityFramework.UsageStatisticsWS;
using System.Linq;

namespace garsaTra
{
    public class UsageStatistics : IDisposable
    {
        #region Events
        /// <summary>
        /// Raised through OnStatusEvent with min, max and current values while ProcessXML walks its
        /// nodes.
        /// </summary>
        public event AddInsStatusEventHandler Status;
        #endregion


        public static void Upsert(string type, string id, int count, IGenericQueryRepository q = null, bool CallSave = true)
        {
            // Records whether this call created the repository, so that only a repository it owns
            // is disposed and a caller's q stays open.
            bool disposeQ = false;

            if (q == null) 
            {
                q = new garsaTra.EntityFramework.QueryRepository.QueryRepository();
                disposeQ = true;
            }

            // The key is the pair of type and id, so each distinct pair maps to one counter row.
            var us = q.GetById<garsaTra.EntityFramework.Entities.UsageStatistics>(type, id);

            // A new pair starts at count. For an existing row, count is added (stored 3 plus count
            // 1 gives 4), and LastAccessed is set to the current UTC time either way.
            if (us == null)
            {
                us = new garsaTra.EntityFramework.Entities.UsageStatistics() 
                { 
                    Type = type, 
                    ID = id, 
                    Count = count, 
                    LastAccessed = DateTime.UtcNow 
                };

                q.Add<garsaTra.EntityFramework.Entities.UsageStatistics>(us);
            }
            else 
            {
                us.LastAccessed = DateTime.UtcNow;
                us.Count += count;
            }

            // With CallSave false, callers can batch several upserts on one repository and save
            // later. A failed save is logged, not rethrown.
            if (CallSave) 
            {
                try
                {
                    q.Save();
                }
                catch (Exception ex) 
                {
                    Log.Error(ex);
                }
            }

            if (disposeQ)
                q.Dispose();
        }
        
        /// <summary>
        /// Catches every exception, so recording usage cannot interrupt the caller.
        /// </summary>
        public static void Insert(string type, string id, GenericQueryRepository q = null, bool CallSave = true)
        {
            try
            {
                Upsert(type, id, 1, q, CallSave);
            }
            catch { }
        }

        public static bool Upload()
        {
            // Becomes true as soon as the seven-day window has passed. It is returned even if the
            // network is down or the upload then fails.
            bool update = false;
            
            try
            {
                #region Gather stats

                UsageStatisticsQueryRepository q = new UsageStatisticsQueryRepository();

                using (Settings set = new Settings())
                {
                    // TimeSpan.Days counts whole days, so a gap of 6 days 23 hours gives 6 and
                    // skips the whole upload.
                    if ((DateTime.Now - set.UsageStatistics).Days >= 7)
                    {
                        update = true;
                        string proxyUrl = string.Format("{0}/UsageStatistics.asmx", ConfigurationManager.AppSettings["applications"]);

                        // With no network available, this returns true without gathering or
                        // sending anything.
                        if (!NetworkInterface.GetIsNetworkAvailable())
                            return update;
                            

                        // Each snapshot is stored as a counter whose ID embeds the current count,
                        // for example "Employees: 12". Saving is deferred by passing false.
                        Insert("Stats", string.Format("Employees: {0}", q.GetAll<Employee>().Count()), q, false);
                        Insert("Stats", string.Format("Jobsites: {0}", q.GetAll<Site>().Count()), q, false);
                        Insert("Stats", string.Format("Cost Codes: {0}", q.GetAll<Activity>().Count()), q, false);
                        Insert("Stats", string.Format("JobClocks: {0}", q.GetAll<Clock>().Count()), q, false);
                        Insert("Stats", string.Format("Keytabs: {0}", q.GetAll<Keytab>().Count()), q, false);
                        Insert("Stats", string.Format("Equipment: {0}", q.GetAll<Equipment>().Count()), q, false);
                        Insert("Stats", string.Format("Materials: {0}", q.GetAll<Material>().Count()), q, false);
                        Insert("Stats", string.Format("Vendors: {0}", q.GetAll<Vendor>().Count()), q, false);
                        Insert("Stats", string.Format("Budgets: {0}", q.GetAll<Budget>().Count()), q, false);
                        Insert("Stats", string.Format("ItemUsageRecords: {0}", q.GetAll<ItemUsage>().Count()), q, false);

                        using (DataLayer.garsaTraDataSet.DeviceLicenseDataTable dlt = DataLayer.DeviceLicense.Load())
                        {
                            foreach (DataLayer.garsaTraDataSet.DeviceLicenseRow pr in dlt.Rows)
                            {
                                // Passing null makes Upsert create its own repository, save at
                                // once and dispose it. The type is "CT:" plus the application, and
                                // the ID is "devices/licenses".
                                Insert(string.Format("CT:{0}", pr.Application), string.Format("{0}/{1}", pr.DeviceCount, pr.Licenses), null, true);
                            }
                        }

                        try
                        {
                            // Looks up one Company by a fixed GUID. Any exception, including the
                            // one raised when no such company is found, is ignored so the upload
                            // continues.
                            Company c = q.GetById<Company>(new Guid("C8D0DCEA-78FA-450e-976B-DAAEAD1A4C3D"));
                            Insert("TSCompanyGUID", string.Format("{0}:{1}", c.CompanyGUID, c.Name), q, true);
                        }
                        catch { }

                        #endregion

                        #region Send Statistics

                        using (EntityFramework.UsageStatisticsWS.UsageStatistics us = new EntityFramework.UsageStatisticsWS.UsageStatistics())
                        {
                            us.Url = proxyUrl;
                            // Sends through the system default proxy, using the current user's
                            // credentials.
                            us.Proxy = WebRequest.DefaultWebProxy;
                            us.Proxy.Credentials = CredentialCache.DefaultCredentials;

                            // An empty XML string skips sending and leaves the stored time
                            // unchanged, so the next Upload call tries again.
                            string xml = q.GetStatsXML().ToString();

                            if (xml.Length > 0)
                            {
                                XmlDocument sessions = new XmlDocument();
                                sessions.LoadXml(xml);

                                bool success = false;

                                // Sends only when the root "us" element has child nodes; otherwise
                                // success stays false.
                                if (sessions.SelectSingleNode("/us").ChildNodes.Count > 0) 
                                {
                                    // Update usage stats to reflect which version of garsaTra they are using
                                    sessions.SelectSingleNode("/us").Attributes.Append(sessions.CreateAttribute("version"));
                                    // The attribute is appended empty first, then given the entry
                                    // assembly's version string.
                                    sessions.SelectSingleNode("/us").Attributes["version"].Value = Assembly.GetEntryAssembly().GetName().Version.ToString();

                                    success = us.Upload(SerialNumber.Primary, sessions.InnerXml);
                                }
                                

                                // Local rows are removed and the timestamp advanced only after the
                                // service reports success. After a failure the rows stay, and the
                                // seven-day check still passes on the next call.
                                if (success)
                                {
                                    q.DeleteAllRows<garsaTra.EntityFramework.Entities.UsageStatistics>();

                                    set.UsageStatistics = DateTime.Now;
                                    set.Save();
                                }

                                sessions = null;
                            }

                            q.Dispose();
                            q = null;
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Failures are logged at information level together with any inner exception
                // message, and the method still returns update.
                Log.Information("Upload Statistics: {0}", ex.Message);

                if (ex.InnerException != null)
                    Log.Information("More Information: {0}", ex.InnerException.Message);
            }

            return update;
        }

        public bool ProcessXML(XmlDocument sessions)
        {
            bool retVal = true;
            int i = 0;

            try
            {
                // Strips namespaces so the unprefixed XPath below can match the elements.
                sessions = XML.RemoveNameSpace(sessions);

                XmlNodeList nodes = sessions.SelectNodes("/jobClockNET/packet/usageStats/usageStat");

                // Announces the total with Current 0, after which each node increments i, so three
                // nodes report 1, 2 and 3.
                OnStatusEvent("Processing Usage Stats", StatusType.Information, 0, nodes.Count, 0);

                DataLayer.UsageStatistics dl = new DataLayer.UsageStatistics();

                foreach (XmlNode node in nodes)
                {
                    OnStatusEvent("Processing Usage Stats", StatusType.Information, 0, nodes.Count, ++i);

                    // Stops at the first node the DataLayer rejects and returns false; nodes
                    // handled before it are not rolled back here.
                    retVal = dl.ProcessXML(node);

                    if (!retVal)
                        break;
                }

                dl = null;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                retVal = false;
            }

            return retVal;
        }

        protected void OnStatusEvent(string Message, StatusType StatusType, int Min, int Max, int Current)
        {
            // Nothing is raised when no handler is subscribed.
            if (Status != null)
                Status(this, new AddInsStatusEventArgs(Min, Max, Current, StatusType, Message));
        }

        public void Dispose()
        {

        }
    }
}
