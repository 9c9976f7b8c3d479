/*
 * Holds a table of employee rows for selection lists and quick entry. The various Load methods
 * fill it from DataLayer.Employees, and most of them first drop the current table through Dispose.
 * Items loads the default list on first read. ProcessXML imports an employees packet node by node,
 * running the address, photo resizing, employee record, contact information and device/holder
 * steps in a fixed order and stopping at the first step that fails. The employee GUID returned by
 * the record step feeds the two steps after it, and Status events report progress as the node
 * count advances.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;

using garsaTra.AddIns;
using garsaTra.Common;
using garsaTra.DataLayer;

namespace garsaTra
{
	public class Employees : IDataModifiable, IQuickEntry, ISelectionList, IDisposable, IXmlEntity
	{
		public Employees() {}

		#region Private Variables

		private garsaTraDataSet.EmployeeDataTable m_dtEmployee;

		#endregion

        #region Status Event

        public event AddInsStatusEventHandler Status;

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns true only when each employee node passed all its steps; an empty node list
        /// leaves the result true. Any exception is logged and turned into false, so callers see
        /// the failure only through the return value.
        /// </summary>
        public bool ProcessXML(bool remoteLinx, Guid packetGUID, XmlDocument employees, CollectorType deviceType, String deviceName, string appName, string version)
        {
            Boolean res = true;
            Int32 count = 0;

            try
            {
                // strip the namespaces
                employees = XML.RemoveNameSpace(employees);

                // This plain XPath matches only because the namespaces were stripped on the
                // previous line.
                XmlNodeList nList = employees.SelectNodes("/jobClockNET/packet/employees/employee");

                // The first status call reports 0 of the total; each loop pass then reports its
                // 1-based position, e.g. 3 of 10 for the third node.
                OnStatusEvent("Processing Employees", StatusType.Detail, 0, nList.Count, 0);

                // One set of helpers serves every node; the using blocks release the disposable
                // ones once the loop ends or an exception leaves it.
                DataLayer.Employee emp = new DataLayer.Employee();
                using (Address address = new Address())
                {
                    using (ContactInformation ci = new ContactInformation())
                    {
                        using (DevicesAndHolders dh = new DevicesAndHolders())
                        {
                            using (Security.SecurityRoleHolder roleHolder = new garsaTra.Security.SecurityRoleHolder())
                            {
                                foreach (XmlNode node in nList)
                                {
                                    Guid empGUID = Guid.Empty;

                                    OnStatusEvent("Processing Employees", StatusType.Detail, 0, nList.Count, ++count);

                                    // The address step runs first, and its result decides whether
                                    // the employee record is written at all.
                                    res = address.ProcessXML(node);

                                    if (res)
                                    {
                                        // The base64 photo is decoded, resized to
                                        // EmployeeImage.MaxSize and written back into the node in
                                        // place, so the employee step below reads the reduced
                                        // image. Text that is not valid base64 makes
                                        // Convert.FromBase64String throw FormatException, which
                                        // ends the whole import as failed.
                                        XmlNode photoNode = node.SelectSingleNode("photo");
                                        if (photoNode != null)
                                        {
                                            using (System.Drawing.Image img = Images.ConvertImage(Convert.FromBase64String(photoNode.InnerText)))
                                            {
                                                using (System.Drawing.Image rimg = Images.Resize(img, EmployeeImage.MaxSize))
                                                {
                                                    photoNode.InnerText = Convert.ToBase64String(Images.ConvertImage(rimg));
                                                }
                                            }
                                        }

                                        // The device type enum is narrowed to Int16 for the data
                                        // layer; an empty GUID coming back is treated as failure.
                                        empGUID = emp.ProcessXML(packetGUID, node, (Int16)deviceType, deviceName, appName, version);
                                        res = empGUID != Guid.Empty;
                                    }

                                    if (res)
                                        res = ci.ProcessXML(HolderType.Employee, empGUID, node);

                                    if (res)
                                        res = dh.ProcessXML(empGUID, HolderType.Employee, node);

                                    // Stops at the first failed node and returns false; earlier
                                    // nodes are not revisited.
                                    if (!res)
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log.Error(ex);

                res = false;
            }

            return res;
        }

        protected void OnStatusEvent(String Message, StatusType StatusType, Int32 Min, Int32 Max, Int32 Current)
        {
            // Raises Status only when a handler is attached; with none, the call does nothing.
            if (Status != null)
                Status(this, new AddInsStatusEventArgs(Min, Max, Current, StatusType, Message));
        }

		/// <summary>
		/// A null table triggers the default Load, ordered by the user's last-name-first setting.
		/// Later reads return the same table until another Load or Dispose replaces it.
		/// </summary>
		public garsaTraDataSet.EmployeeDataTable Items
		{
			get
			{
				if (m_dtEmployee == null)
					Load();
				
				return m_dtEmployee;
			}
		}

		#endregion

		#region IDataModifiable Members

        public bool Changed
        {
            get { return false; }
        }

		#endregion

		#region Public Properties

		public garsaTraDataSet.EmployeeRow this[int index]
		{
			get
			{
				return this.Items[index];
			}
		}

		#endregion
		
		#region IQuickEntry Members

		/// <summary>
		/// Supplies an empty table from DataLayer.Employees.NewDataTable when none is loaded, so
		/// quick entry can add rows without loading first; an existing table is returned as is.
		/// </summary>
		DataTable IQuickEntry.DataTable
		{
			get
			{
				if (this.m_dtEmployee == null)
					this.m_dtEmployee = DataLayer.Employees.NewDataTable();

				return this.m_dtEmployee;
			}
		}

		/// <summary>
		/// Saves the held table passing true as the second argument, whereas the public Update
		/// passes false.
		/// </summary>
		void IQuickEntry.Update()
		{
			using (DataLayer.Employees emp = new DataLayer.Employees())
			{
				emp.Update(this.m_dtEmployee, true);
			}
		}

		#endregion

		#region ISelectionList Members

        public bool IsValid
        {
            get { return false; }
        }

        public void Clear()
        {
        }

		public System.Data.DataTable DataTable
		{
			get
			{
				return this.Items;
			}
		}

		/// <summary>
		/// The Load variants share one pattern: dispose the held table, then replace it with one
		/// from a short-lived data-layer object.
		/// </summary>
		public void Load()
		{
			Dispose();

			using (DataLayer.Employees empData = new DataLayer.Employees())
			{
				this.m_dtEmployee = empData.Load(UserSettings.LastNameFirst);
			}
		}

		/// <summary>
		/// Passes Guid.Empty as the site argument, unlike the three-argument overload that takes a
		/// site GUID.
		/// </summary>
		public void LoadForTimeCard(DateTime StartDate, DateTime StopDate)
		{
			Dispose();

			using (DataLayer.Employees empData = new DataLayer.Employees())
			{
				this.m_dtEmployee = empData.LoadForTimeCard(UserSettings.LastNameFirst, Guid.Empty, StartDate, StopDate);
			}
		}

		public void LoadForTimePunches(DateTime StartDate, DateTime StopDate)
		{
			Dispose();

			using (DataLayer.Employees empData = new DataLayer.Employees())
			{
				this.m_dtEmployee = empData.LoadForTimePunches(UserSettings.LastNameFirst, StartDate, StopDate);
			}
		}

        public void LoadForExpenses(DateTime StartDate, DateTime StopDate)
        {
            Dispose();

            using (DataLayer.Employees empData = new DataLayer.Employees())
            {
                this.m_dtEmployee = empData.LoadForExpenses(UserSettings.LastNameFirst, StartDate, StopDate);
            }
        }

		public void LoadForGroups(Guid GroupGUID, Boolean SelectedOnly, Boolean LastNameFirst)
		{
			Dispose();

			using (DataLayer.Employees empData = new DataLayer.Employees())
			{
				this.m_dtEmployee = empData.LoadForGroups(GroupGUID, SelectedOnly, LastNameFirst);
			}
		}

        public void LoadForGroups(Guid GroupGUID, Boolean LastNameFirst)
        {
            Dispose();

            using (DataLayer.Employees empData = new DataLayer.Employees())
            {
                this.m_dtEmployee = empData.LoadForGroups(GroupGUID, LastNameFirst);
            }
        }

        public void LoadForTimeCard(Guid siteGUID, DateTime startDate, DateTime stopDate)
        {
            Dispose();

            Dispose();

            using (DataLayer.Employees empData = new DataLayer.Employees())
            {
                this.m_dtEmployee = empData.LoadForTimeCard(UserSettings.LastNameFirst, siteGUID, startDate, stopDate);
            }
        }

        public void LoadHasKeytabsOnly()
        {
            Dispose();

            using (DataLayer.Employees empData = new DataLayer.Employees())
            {
                this.m_dtEmployee = empData.LoadHasKeytabs(UserSettings.LastNameFirst);
            }
        }

		public void LoadSelectionList()
		{
			Dispose();

			using (DataLayer.Employees empData = new DataLayer.Employees())
			{
				this.m_dtEmployee = empData.LoadSelectionList(UserSettings.LastNameFirst);
			}
		}

        public void LoadNoKeytabs()
        {
            Dispose();

            using (DataLayer.Employees empData = new DataLayer.Employees())
            {
                this.m_dtEmployee = empData.LoadNoKeytabs(UserSettings.LastNameFirst);
            }
        }

        public void LoadTransferKeytabs(DateTime issuedDate)
        {
            Dispose();

            using (DataLayer.Employees empData = new DataLayer.Employees())
            {
                this.m_dtEmployee = empData.LoadTransferKeytabs(UserSettings.LastNameFirst, issuedDate);
            }
        }

        /// <summary>
        /// Returns this so the call can be chained, e.g. new Employees().LoadActiveOnly().Items.
        /// </summary>
        public Employees LoadActiveOnly()
        {
			Dispose();

			using (DataLayer.Employees empData = new DataLayer.Employees())
			{
				this.m_dtEmployee = empData.LoadActiveOnly(UserSettings.LastNameFirst);
			}

			return this;
		}

		/// <summary>
		/// Takes the name order as a parameter rather than from UserSettings, and returns this for
		/// chaining.
		/// </summary>
		public Employees LoadAccountLinx(DateTime StartDate, DateTime StopDate, bool LastNameFirst)
		{
			using (DataLayer.Employees empData = new DataLayer.Employees())
			{
				this.m_dtEmployee = empData.GetAccountLinxEmployee(StartDate, StopDate, LastNameFirst);
			}

			return this;
		}

		/// <summary>
		/// Loads the employees whose GUIDs are given and returns their table.
		/// </summary>
		public garsaTraDataSet.EmployeeDataTable GetEmployees(IEnumerable<Guid> employeeGuids)
		{
			// The returned table is the one this instance now holds, so a later Load or Dispose on
			// the instance disposes it under the caller.
			Dispose();

			using (DataLayer.Employees empData = new DataLayer.Employees())
			{
				this.m_dtEmployee = empData.GetEmployees(employeeGuids);
			}

			return this.m_dtEmployee;
		}

		/// <summary>
		/// Nulls the field after disposing so Items reloads on its next read; calling again with no
		/// table does nothing.
		/// </summary>
		public void Dispose()
		{
			if (this.m_dtEmployee != null)
			{
				this.m_dtEmployee.Dispose();
				this.m_dtEmployee = null;
			}
		}

		public void Add()
		{}

		/// <summary>
		/// Writes the held table back with false as the second argument; the table is not reloaded
		/// afterwards.
		/// </summary>
		public void Update()
		{
			using (DataLayer.Employees emp = new DataLayer.Employees())
			{
				emp.Update(this.m_dtEmployee, false);
			}
		}

		public void Delete()
		{}

		#endregion

        #region IDataModifiable Members

        public System.Data.DataRow DataRow
        {
            get { return null; }
        }
        
        #endregion

        #region IXMLEntity Members

        /// <summary>
        /// Appends employee data to the given document through the data layer and returns that same
        /// document.
        /// </summary>
        public XmlDocument CollectXml(XmlDocument doc)
        {
            using (DataLayer.Employees empData = new DataLayer.Employees())
            {
                empData.AddEmployeesXml(doc);
            }

            return doc;
        }

        #endregion
    }
}
