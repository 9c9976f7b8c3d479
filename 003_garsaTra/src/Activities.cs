/*
 * Holds one activity (cost code) table, which each Load method replaces by asking a short-lived
 * data-layer Activities object that is disposed after the call. Items loads all activities lazily
 * on first access, and DataTable returns that same table. ProcessXML walks the activity nodes of
 * an XML packet and hands each one to a single data-layer Activity, raising Status events as it
 * counts through them. Update and IQuickEntry.Update write the held table back through the data
 * layer. Dispose releases the table, so the next Items access reloads it.
 */
using System;
using System.Linq;
using System.Data;
using System.Xml;
using garsaTra.DataLayer;
using garsaTra.DataLayer.garsaTraDataSetTableAdapters;
using garsaTra.AddIns;
using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra
{
    public class Activities : IDataModifiable, IData, IQuickEntry, IXmlEntity, ICurtainingList, ISelectionList, IDisposable
    {
        #region Events
            public event AddInsStatusEventHandler Status;
            /// <summary>
            /// Raises Status only when a handler is attached. Min and Max bound the progress range,
            /// and Current is the position within it.
            /// </summary>
            protected void OnStatusEvent(string Message, StatusType StatusType, int Min, int Max, int Current)
            {
                if (Status != null)
                    Status(this, new AddInsStatusEventArgs(Min, Max, Current, StatusType, Message));
            }
        #endregion Events

        #region Declarations
            private garsaTraDataSet.ActivityDataTable m_dtActivity;
        #endregion Declarations

        #region Methods

            #region Static Properties
                /// <summary>
                /// Fixed identifier. A new Guid is built on each access, but it always has the same
                /// value.
                /// </summary>
                public static Guid InGUID
                {
                    get { return new Guid("9AE187D8-BD76-4099-9472-2057E21202A4"); }
                }
                /// <summary>
                /// Fixed identifier. LoadSelectionList removes the row whose ActivityGUID equals
                /// this value.
                /// </summary>
                public static Guid OutGUID
                {
                    get { return new Guid("3E7CE3DD-CA59-4878-840B-FCA2ABB43411"); }
                }
            #endregion Static Properties

            #region Process DataTables
                /// <summary>
                /// Returns true only if every activity node is processed with a non-empty GUID. It
                /// stops at the first node whose processing returns Guid.Empty. Any exception is
                /// logged and yields false. A packet with no activity nodes returns true.
                /// </summary>
                public bool ProcessXML(bool remoteLinx, Guid packetGUID, XmlDocument activities, CollectorType deviceType, string deviceName, string appName, string version)
                {
                    bool IsOk = true;

                    int iCurrent = 0;

                    try
                    {
                        // Namespaces are stripped first so that the unprefixed XPath below can
                        // match the nodes.
                        activities = garsaTra.Common.XML.RemoveNameSpace(activities);
                        XmlNodeList activityNodes = activities.SelectNodes("/jobClockNET/packet/activities/activity");

                        // The first event, with Current 0, sets the progress range to the node
                        // count, for example 0 of 12 before the first node.
                        OnStatusEvent("Processing Cost Codes", StatusType.Processing, 0, activityNodes.Count, 0);

                        // One data-layer object is reused for every node in the loop.
                        garsaTra.DataLayer.Activity activity = new garsaTra.DataLayer.Activity();

                        foreach (XmlNode Node in activityNodes)
                        {
                            Guid ActivityGUID = Guid.Empty;
                            // The counter is incremented before reporting, so the first node
                            // reports 1 and the last node reports the node count.
                            OnStatusEvent("Processing Cost Codes", StatusType.Processing, 0, activityNodes.Count, ++iCurrent);
                            if (IsOk)
                            {
                                // The device type is passed to the data layer as a short.
                                ActivityGUID = activity.ProcessXML(packetGUID, Node, (short)deviceType, deviceName,appName,version);
                                IsOk = ActivityGUID != Guid.Empty;
                            }
                            if (!IsOk)
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        garsaTra.Logging.Log.Error(e);
                        IsOk = false;
                    }

                    return IsOk;
                }
            #endregion Process DataTables

            #region TAble
                public garsaTraDataSet.ActivityDataTable Items
                {
                    get
                    {
                        // The table is loaded lazily on first access; afterwards the held table is
                        // returned until Dispose or another Load replaces it.
                        if (m_dtActivity == null)
                            Load();

                        return m_dtActivity;
                    }
                }
            #endregion TABLE

            #region IQuickEntry Implementation
                /// <summary>
                /// Unlike Items, this creates an empty table instead of loading rows, so quick
                /// entry starts from a blank table when nothing is held.
                /// </summary>
                DataTable IQuickEntry.DataTable { get { if (m_dtActivity == null) m_dtActivity = garsaTra.DataLayer.Activities.NewDataTable(); return m_dtActivity; } }
                /// <summary>
                /// Writes the held table with the data layer's flag set to true; the public Update
                /// below passes false for the same flag.
                /// </summary>
                void IQuickEntry.Update() { using (garsaTra.DataLayer.Activities p = new garsaTra.DataLayer.Activities()) p.Update(m_dtActivity, true); }
            #endregion IQuickEntry Implementation

            #region IModfiable Implementation
                public bool IsValid { get { return false; } }
                public bool Changed { get { return false; } }
                public void Add() { }

                public void Update() { using (garsaTra.DataLayer.Activities p = new garsaTra.DataLayer.Activities()) p.Update(m_dtActivity, false); }

                public void Delete() { }  
                public DataRow DataRow { get { return null; } }
                public void Clear() { }
            #endregion IModfiable Implementation

            #region Specific Functionality

                public void LoadUnassignedSelectionList()
                {
                    using (garsaTra.DataLayer.Activities p = new garsaTra.DataLayer.Activities())
                        m_dtActivity = p.LoadUnassignedSelectionList();
                }

                public void LoadSelectionList() { LoadSelectionList(null); }
                /// <summary>
                /// CurtainGUID narrows the list when it is given, and AddAll is passed through to
                /// the data layer. After loading, the row whose ActivityGUID equals OutGUID is
                /// removed.
                /// </summary>
                public void LoadSelectionList(Guid? CurtainGUID, bool AddAll = true)
                {
                    using (garsaTra.DataLayer.Activities p = new garsaTra.DataLayer.Activities())
                    {
                        m_dtActivity = p.LoadSelectionList(AddAll, CurtainGUID);
                        // The filter compares ActivityGUID as text, and only the first matching
                        // row is removed.
                        DataRow[] OUT = m_dtActivity.Select(string.Format("ActivityGUID = '{0}'", OutGUID));
                        if (OUT.GetLength(0) > 0)
                        {
                            OUT[0].Delete(); 
                            // AcceptChanges turns the row in Deleted state into a removed row, so
                            // the table holds no pending deletion afterwards.
                            m_dtActivity.AcceptChanges();
                        }
                    }
                }

                public void Load()
                {
                    using (garsaTra.DataLayer.Activities p = new garsaTra.DataLayer.Activities())
                        m_dtActivity = p.Load(); 
                }

                /// <summary>
                /// Refills the existing table object instead of replacing it, so a reference taken
                /// earlier from Items sees the new rows. A new table is created only if none is
                /// held.
                /// </summary>
                public void ReloadAll() 
                { 
                    using (garsaTra.DataLayer.Activities p = new garsaTra.DataLayer.Activities())
                    {
                        if(m_dtActivity == null)
                            m_dtActivity = new garsaTraDataSet.ActivityDataTable();

                        // Clearing and then accepting changes leaves an empty table with no
                        // pending changes before the data layer fills it.
                        m_dtActivity.Clear();
                        m_dtActivity.AcceptChanges();
                        p.ReloadAll(m_dtActivity);
                    }
                }

                /// <summary>
                /// Returns this so calls can be chained, for example new
                /// Activities().LoadActiveOnly().Items.
                /// </summary>
                public Activities LoadActiveOnly() { using (garsaTra.DataLayer.Activities p = new garsaTra.DataLayer.Activities()) m_dtActivity = p.LoadActiveOnly(); return this; }
                /// <summary>
                /// Loads the active activities and then removes every row whose ActivityTypeID is
                /// 3, accepting the deletions so those rows leave the table.
                /// </summary>
                public void LoadActiveOnlyNoOut()
                {
                    using (garsaTra.DataLayer.Activities p = new garsaTra.DataLayer.Activities())
                    {
                        m_dtActivity = p.LoadActiveOnly();
                        DataRow[] OUT = m_dtActivity.Select(string.Format("ActivityTypeID = {0}",3));
                        if (OUT.GetLongLength(0) > 0)
                        {
                            foreach (DataRow o in OUT)
                                o.Delete();
                            m_dtActivity.AcceptChanges();
                        }
                    }
                }

                /// <summary>
                /// The date range is passed to the data layer as given. Returns this for chaining.
                /// </summary>
                public Activities LoadAccountLinx(DateTime StartDate, DateTime StopDate) 
                {
                    using (garsaTra.DataLayer.Activities p = new garsaTra.DataLayer.Activities()) m_dtActivity = p.GetAccountLinxActivities(StartDate, StopDate); 
                    return this;
                }
            #endregion Specific Functionality

            #region IDataTableInterface Members

                public DataTable DataTable { get { return Items; } }

            #endregion IDataTableInterface Members

            #region IDisposible
                /// <summary>
                /// Setting the field to null means that a later Items access loads a fresh table.
                /// </summary>
                public void Dispose()
                {
                    if (m_dtActivity != null)
                    {
                        m_dtActivity.Dispose();
                        m_dtActivity = null;
                    }
                }
            #endregion IDisposable

            #region IXMLEntity
                /// <summary>
                /// The data layer adds the activities to the given document, and the same document
                /// instance is returned.
                /// </summary>
                public XmlDocument CollectXml(XmlDocument doc) 
                {
                    using (garsaTra.DataLayer.Activities l = new garsaTra.DataLayer.Activities())
                        l.AddActivitiesXml(doc);
                    return doc;
                }
            #endregion IXMLEntity

        #endregion Methods 
    }
}
