/*
 * Wraps a typed table of site rows fetched through the data-layer Sites class. It offers one
 * loader per filter, and each loader replaces the held table. It also imports sites from an XML
 * packet node by node through the address, site, contact and device-holder processors, reporting
 * progress through the Status event. It exports all sites plus curtaining data as XML. Items and
 * DataTable load all sites when nothing is held yet, while the quick-entry view starts from an
 * empty table instead.
 */
using System;
using System.Data;
using System.Linq;
using garsaTra.Logging;
using garsaTra.AddIns;
using garsaTra.EntityFramework;
using garsaTra.Common;
using garsaTra.Common.ExtensionMethods;
using garsaTra.DataLayer;
using garsaTra.EntityFramework.QueryRepository;
using System.Xml;
using garsaTra.DataLayer.garsaTraDataSetTableAdapters;

namespace garsaTra
{
    public class Sites : IDataModifiable, IQuickEntry, ISelectionList, System.IDisposable, IXmlEntity
    {
        /// <summary>
        /// Holds whichever result the last loader produced.
        /// </summary>
        private garsaTraDataSet.SiteDataTable m_dtSites;
        public event AddInsStatusEventHandler Status;

        public Sites()
        {
        }

        #region Arbiter XML
        /// <summary>
        /// Processes a collection of Arbiter sites
        /// </summary>
        /// <param name="sites"></param>
        /// <returns></returns>
        public bool ProcessXML(bool remoteLinx, Guid packetGUID, XmlDocument sites, CollectorType deviceType, string deviceName, string appName, string version)
        {
            XmlNodeList nodes;
            // Stays true when the packet holds no site nodes, so an empty packet counts as
            // success.
            bool success = true;
            int maxCount = 0;
            int count = 0;

            try
            {
                // Namespaces are stripped first so the unqualified XPath can match.
                sites = XML.RemoveNameSpace(sites);
                nodes = sites.SelectNodes("/jobClockNET/packet/sites/site");
                maxCount = nodes.Count;
				OnStatusEvent(EntityDisplayNames.UpdateAnyDisplayName("Processing $sites$"), StatusType.Log, 0, maxCount, 0);
                // One processor of each kind is created here and reused for every node.
                garsaTra.DataLayer.Site s = new garsaTra.DataLayer.Site();
                using (Address a = new Address())
                {
                    using (ContactInformation contact = new ContactInformation())
                    {
                        using (DevicesAndHolders tags = new DevicesAndHolders())
                        {
                            Guid siteGUID;
                            foreach (XmlNode xn in nodes)
                            {
                                siteGUID = Guid.Empty;
								// The count is incremented before the event. With three nodes, the
								// events report 1, 2 and 3 against a maximum of 3.
								OnStatusEvent(EntityDisplayNames.UpdateAnyDisplayName("Processing $sites$"), StatusType.Log, 0, maxCount, ++count);
                                // Each node passes through four steps in order: address, site row,
                                // contact information and device-holder tags. Each step runs only
                                // if the previous one succeeded. The site step yields the GUID the
                                // later steps attach to, and an empty GUID counts as failure.
                                success = a.ProcessXML(xn);
                                if (success)
                                {
                                    siteGUID = s.ProcessXML(packetGUID, xn, (short)deviceType, deviceName, appName, version);
                                    success = (siteGUID != Guid.Empty);
                                }
                                if (success)
                                {
                                    success = contact.ProcessXML(HolderType.Site, siteGUID, xn);
                                }
                                if (success)
                                {
                                    success = tags.ProcessXML(siteGUID, HolderType.Site, xn);
                                }
                                // The first failing node stops the loop. Earlier nodes stay
                                // processed and later ones are not touched.
                                if (!success)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and become a false result instead of reaching the caller.
                Log.Error(ex);
                success = false;
            }
            return (success);
        }

        protected void OnStatusEvent(string Message, StatusType StatusType, int Min, int Max, int Current)
        {
            // Raised only when a handler is subscribed.
            if (Status != null)
            {
                Status(this, new AddInsStatusEventArgs(Min, Max, Current, StatusType, Message));
            }
        }
        #endregion

        #region SIS Specific methods
        public void Merge(DataView sites, System.Guid toSiteGUID)
        {
            using (garsaTra.DataLayer.Sites s = new garsaTra.DataLayer.Sites())
            {
                // The view's rows become XML keyed by SiteGUID, which the data layer merges into
                // the site given by toSiteGUID.
                s.Merge(XML.GenerateSQLXML("sites", "site", sites, "SiteGUID"), toSiteGUID);
            }
        }
        #endregion

        #region IDataModifiable Members

        public bool Changed
        {
            // Always false, whatever the table holds.
            get { return (false); }
        }

        public garsaTraDataSet.SiteDataTable Items
        {
            get
            {
                // The first read loads all sites.
                if (m_dtSites == null)
                {
                    Load();
                }
                return (m_dtSites);
            }

        }

        #endregion

        #region IQuickEntry Members

        DataTable IQuickEntry.DataTable
        {
            get
            {
                // Creates an empty typed table for entry when none is held, without loading. If a
                // loader ran first, that table is returned.
                if (null == m_dtSites)
                {
                    m_dtSites = garsaTra.DataLayer.Sites.NewDataTable();
                }
                return (m_dtSites);
            }
        }

        void IQuickEntry.Update()
        {
            using (garsaTra.DataLayer.Sites s = new garsaTra.DataLayer.Sites())
            {
                // Sends the held table with the flag true, while the public Update passes false.
                s.Update(m_dtSites, true);
            }
        }

        public bool IsValid
        {
            get { return (false); }
        }
        #endregion

        #region IData Members
        /// <summary>
        /// Add, Delete and Clear do nothing for this collection, and DataRow is always null.
        /// </summary>
        public void Add() { }
        public void Update()
        {
            using (garsaTra.DataLayer.Sites s = new garsaTra.DataLayer.Sites())
            {
                s.Update(m_dtSites, false);
            }
        }
        public void Delete() { }
        public DataRow DataRow
        {
            get { return (null); }
        }

        public void Clear() { }

        public DataTable DataTable
        {
            // Goes through Items, so reading it loads all sites when nothing is held.
            get { return (Items); }
        }

        public void Load()
        {
            using (garsaTra.DataLayer.Sites s = new garsaTra.DataLayer.Sites())
            {
                m_dtSites = s.Load();
            }
        }

        /// <summary>
        /// Refills the existing table object in place. Rows are removed and AcceptChanges drops
        /// their pending deletions, so the reload starts clean and holders of this same instance
        /// see the new rows.
        /// </summary>
        public void ReloadAll()
        {
            using (garsaTra.DataLayer.Sites s = new garsaTra.DataLayer.Sites())
            {
                if (null == m_dtSites)
                {
                    m_dtSites = new garsaTraDataSet.SiteDataTable();
                }
                m_dtSites.Clear();
                m_dtSites.AcceptChanges();
                s.ReloadAll(m_dtSites);
            }
        }

        public Sites LoadAccountLinx(DateTime StartDate, DateTime StopDate)
        {
            using (garsaTra.DataLayer.Sites s = new garsaTra.DataLayer.Sites())
            {
                m_dtSites = s.GetAccountLinxSite(StartDate, StopDate);
            }
            // Returns this so the call can be chained; LoadActiveOnly does the same.
            return (this);
        }

        /// <summary>
        /// Like the other loaders below, this replaces the held table with the data layer's result
        /// for its filter.
        /// </summary>
        public void LoadSelectionList()
        {
            using (garsaTra.DataLayer.Sites s = new garsaTra.DataLayer.Sites())
            {
                m_dtSites = s.LoadSelectionList();
            }
        }

        public Sites LoadActiveOnly()
        {
            using (garsaTra.DataLayer.Sites s = new garsaTra.DataLayer.Sites())
            {
                m_dtSites = s.LoadActiveOnly();
            }
            return (this);
        }

        public void LoadHasClock()
        {
            using (garsaTra.DataLayer.Sites s = new garsaTra.DataLayer.Sites())
            {
                m_dtSites = s.LoadHasClock();
            }
        }

        public void LoadNoClocks()
        {
            using (garsaTra.DataLayer.Sites s = new garsaTra.DataLayer.Sites())
            {
                m_dtSites = s.LoadNoClocks();
            }
        }

        public void LoadTransferClocks(DateTime issuedDate)
        {
            using (garsaTra.DataLayer.Sites s = new garsaTra.DataLayer.Sites())
            {
                m_dtSites = s.LoadTransferClocks(issuedDate);
            }
        }

        public void LoadForTimeCard(DateTime startDate, DateTime stopDate)
        {
            using (garsaTra.DataLayer.Sites s = new garsaTra.DataLayer.Sites())
            {
                m_dtSites = s.LoadForTimeCard(startDate, stopDate);
            }
        }
        #endregion

        #region IDisposable
        public void Dispose()
        {
            if (null != m_dtSites)
            {
                m_dtSites.Dispose();
                m_dtSites = null;
            }
        }

        #endregion

        #region IXmlEntity Members

        public XmlDocument CollectXml(XmlDocument doc)
        {
            using (garsaTra.DataLayer.Sites emp = new garsaTra.DataLayer.Sites())
            {
                // Every site found by a full load is added to the document.
                emp.AddSitesXml(doc, emp.Load().Select(s => new Guid(s.SiteGUID)).ToList());
            }
            using (LocationCostCodeCurtainingQueryRepository curtain = new LocationCostCodeCurtainingQueryRepository())
            {
                // The document goes through XDocument to receive the curtaining data and is
                // converted back. The method returns this converted document, not the object
                // passed in.
                doc = curtain.AddCurtaining(doc.ToXDocument()).ToXmlDocument();
            }
            return (doc);
        }

        #endregion
    }
}
