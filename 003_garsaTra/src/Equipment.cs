/*
 * Wraps the data-layer Equipment class around one owned EquipmentDataTable. Each Load variant
 * disposes the current table, then fills a new one through a short-lived data-layer object. Update
 * writes the table back, and UpdateTimeRecordEquipment writes rows passed in by the caller.
 * ProcessXML imports equip nodes from a packet, saving each item and its photos and reporting
 * progress through the Status event.
 */
using System;
using System.Data;
using System.Collections.Generic;
using garsaTra.AddIns;
using garsaTra.DataLayer;
using garsaTra.DataLayer.garsaTraDataSetTableAdapters;
using garsaTra.Logging;
using System.Xml;
using garsaTra.Common;

namespace garsaTra
{
    public class Equipment : garsaTra.DataLayer.IDataModifiable, garsaTra.DataLayer.IData, garsaTra.Common.IXmlEntity, ISelectionList, IDisposable
    {
		
        #region Variables

        /// <summary>
        /// Owned by this object. It is null until a Load runs and again after Dispose.
        /// </summary>
        garsaTra.DataLayer.garsaTraDataSet.EquipmentDataTable _dtEquipment;

        #endregion

        #region Events

        /// <summary>
        /// Raised during ProcessXML to report progress.
        /// </summary>
        public event global::garsaTra.AddIns.AddInsStatusEventHandler Status;

        #endregion

        #region Constructors

        public Equipment()
        { }

        #endregion

        #region Properties

        static bool _installed = true;
        public static Boolean Installed 
		{
            get
			{
                _installed = true;
                if (!_installed)
				{
                    using (SerialNumber s = new SerialNumber())
					{
                        _installed = s.IsValid("EQTRK");
                    }
                }
                return _installed;
            }
        }
        #endregion

        #region Protected Methods

        protected void OnStatusEvent(String Message, StatusType StatusType, int Min, int Max, int Current)
        {
            // Only raised when there are subscribers. The event arguments take Min, Max, Current,
            // type and message, in that order.
            if (Status != null)
            {
                Status(this,new AddInsStatusEventArgs(Min, Max, Current,StatusType,Message));
            }
        }
        #endregion

        #region IDataModifiable Members

        public global::garsaTra.DataLayer.garsaTraDataSet.EquipmentDataTable Items
        {
						get { return _dtEquipment; }
        }

        public bool Changed
        {
						get { return false; }
        }

        public garsaTraDataSet.EquipmentRow this[int index]
        {
						// Passes through to the table, so it fails if no Load has run.
						get { return this.Items[index]; }
        }

        public void Clear()
        {
        }

        public System.Data.DataTable DataTable
        {
						get { return this.Items; }
        }

        public void Load()
        {
            // Releases the previous table before replacing it. The object stays usable after
            // Dispose because every load refills the field.
            this.Dispose();
            using (global::garsaTra.DataLayer.Equipment _equip = new global::garsaTra.DataLayer.Equipment())
            {
								_dtEquipment = _equip.Load();
            }
        }

        public void LoadForTimeRecord(Guid TimeRecordGUID)
        {
            this.Dispose();
            using (global::garsaTra.DataLayer.Equipment _equip = new global::garsaTra.DataLayer.Equipment())
            {
                _dtEquipment = _equip.LoadForTimeRecord(TimeRecordGUID);
            }
        }

        public void LoadForGroups(Guid GroupGUID, bool SelectedOnly)
        {
            this.Dispose();
            using (global::garsaTra.DataLayer.Equipment _equip = new global::garsaTra.DataLayer.Equipment())
            {
                _dtEquipment = _equip.LoadForGroups(GroupGUID, SelectedOnly);
            }
        }

        public void LoadForGroups(Guid GroupGUID)
        {
            // Loads all group equipment, not just the selected items.
            LoadForGroups(GroupGUID,false);
        }

        /// <summary>
        /// Returns this so calls can chain, for example new Equipment().LoadActiveOnly().Items.
        /// </summary>
        public Equipment LoadActiveOnly()
        {
            this.Dispose();
            using (global::garsaTra.DataLayer.Equipment _equip = new global::garsaTra.DataLayer.Equipment())
            {
                _dtEquipment = _equip.LoadActiveOnly();
            }
            return this;
        }

        public void Dispose()
        {
            if (_dtEquipment != null)
            {
                _dtEquipment.Dispose();
                _dtEquipment = null;
            }
        }

        public void Add()
        {
        }

        public void Update()
        {
            using (global::garsaTra.DataLayer.Equipment _equip = new global::garsaTra.DataLayer.Equipment())
            {
                _equip.Update(_dtEquipment,false);
            }
        }
        /// <summary>
        /// Writes the given rows for the time record and leaves _dtEquipment untouched.
        /// </summary>
        public void UpdateTimeRecordEquipment(Guid TimeRecordGUID, System.Collections.Generic.List<DataRow> EquipmentRows)
        {
            using (global::garsaTra.DataLayer.Equipment _equip = new global::garsaTra.DataLayer.Equipment())
            {
                _equip.UpdateTimeRecordEquipment(TimeRecordGUID, EquipmentRows);
            }
        }
        public void Delete()
        {
        }

				public DataRow DataRow {get{return null; }}

		#endregion

		#region IXmlEntity Members

		/// <summary>
		/// This function is called when a packet is processed
		/// </summary>
		public bool ProcessXML(bool remoteLinx, Guid packetGUID, XmlDocument equipment, Common.CollectorType deviceType, String deviceName, String appName, String version)
		{
			// Stays true until an item fails. Processing stops at the first equip node whose
			// import returns Guid.Empty, and nodes already imported stay saved. With three nodes
			// where the second fails, status reports 1 and 2 and the method returns false. Any
			// exception is logged and also returns false.
			bool ret = true;
			int count = 0;
			try
			{
				// Remove namespaces
				equipment = garsaTra.Common.XML.RemoveNameSpace(equipment);

				XmlNodeList nodes = equipment.SelectNodes("/jobClockNET/packet/equipment/equip");
				// The first event reports Current 0 against Max equal to the node count. count is
				// incremented before each node, so the last event shows Current equal to Max.
				OnStatusEvent(garsaTra.EntityFramework.EntityDisplayNames.UpdateAnyDisplayName("Processing $Equipment$"),StatusType.Information,0,nodes.Count,0);

				using (garsaTra.DataLayer.EquipmentItem item = new garsaTra.DataLayer.EquipmentItem())
				{
					foreach (XmlNode x in nodes)
					{
						Guid useGUID = Guid.Empty;
						OnStatusEvent("Processing Equipment",StatusType.Information,0,nodes.Count,++count);

						if (ret)
						{
							// Guid.Empty signals that the item was not imported.
							useGUID = item.ProcessXML(packetGUID, x, (Int16)deviceType, deviceName, appName, version);
							ret = (useGUID != Guid.Empty);

							if (ret)
							{
								// Read photos
								XmlNodeList photos = x.SelectNodes("photos/photo");
								// The photos element is optional, so items without photos skip
								// this block.
								if (photos != null && photos.Count > 0)
								{
									EquipmentItem equip = new EquipmentItem(useGUID);
									try
									{
										foreach (XmlNode photonode in photos)
										{
											// Each photo is base64-decoded into an image, resized
											// to 320 by 240, converted back to bytes, and added as
											// a row with a new GUID and a UTC timestamp.
											using (System.Drawing.Image userImg = garsaTra.Common.Images.Resize(garsaTra.Common.Images.ConvertImage(Convert.FromBase64String(photonode.InnerText)), 320, 240))
											{
												equip.EquipmentItemImages.Items.AddImageRow(Guid.NewGuid(), garsaTra.Common.Images.ConvertImage(userImg), DateTime.UtcNow);
											}
										}

										// Saves all of this item's photos in one update. The
										// finally block disposes the item even if decoding fails.
										equip.Update();
									}
									finally
									{
										if (equip != null)
											equip.Dispose();
									}
								}
							}
						}

						if (!ret)
						{
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex);
				ret = false;
			}


			return ret;
		}

		/// <summary>
		/// Appends the equipment XML to the caller's document and returns that same instance.
		/// </summary>
		public XmlDocument CollectXml(XmlDocument doc)
		{
			using (garsaTra.DataLayer.Equipment _equip = new global::garsaTra.DataLayer.Equipment())
			{
				_equip.AddEquipmentXml(doc);
			}
			return doc;
		}

		#endregion

		#region ISelectionList Members

		public void LoadSelectionList()
		{
			// Selection lists show only active equipment.
			LoadActiveOnly();
		}

		#endregion
	}
}
