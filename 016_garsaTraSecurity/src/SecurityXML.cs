/*
 * Reads a security packet from an XML document and applies it through the data layer in three
 * stages: preprocessing, then each uiGroup, then each role. Progress goes out through the Status
 * event with a one-based counter per stage. The first failing step stops all later ones, and any
 * exception is logged and turns into a false result.
 */
using System;
using System.Xml;
using garsaTra.Logging;
using garsaTra.AddIns;
using garsaTra.Common;
using garsaTra.Security.DataLayer;


namespace garsaTra.Security
{
	public class SecurityXML : IDisposable
	{
        
		public event AddInsStatusEventHandler Status;

		public bool ProcessXML(XmlDocument security)
		{			
			bool ret = true;
			int c = 0;

			try
			{
				// Namespaces are removed first so the plain paths below can match elements.
				security = Common.XML.RemoveNameSpace(security);
				XmlNode securityNode = security.SelectSingleNode("/jobClockNET/packet/security");

				// With no security node nothing is processed and the result stays true.
				if (securityNode != null)
				{
                    this.OnStatusEvent("Pre-Processing Security", StatusType.StartProcessing, 0, 0, 0);
                    DataLayer.SecurityXML procs = new DataLayer.SecurityXML();
					ret = procs.PreprocessXML();
					if(ret)
					{
						XmlNodeList uiGroupsNodeList = securityNode.SelectNodes("uiGroups/uiGroup");
						foreach(XmlNode uiGroupNode in uiGroupsNodeList)
						{
							this.OnStatusEvent("Processing Security UI Groups", StatusType.StartProcessing, 0, uiGroupsNodeList.Count, ++c);
							ret = procs.ProcessUIGroupsXML(uiGroupNode);
							if(!ret)
							{
								break; 
							}
						}
					}
					// Roles run only if preprocessing and every UI group succeeded; the counter
					// restarts so role progress counts from 1.
					if(ret)
					{
						c = 0;					
						XmlNodeList rolesNodeList = securityNode.SelectNodes("roles/role");
						foreach(XmlNode roleNode in rolesNodeList)
						{
							this.OnStatusEvent("Processing Security Roles",StatusType.StartProcessing, 0, rolesNodeList.Count, ++c);
							ret = procs.ProcessRolesXML(roleNode);
							if(!ret)
							{
								break; 
							}
						}
					}
					procs = null;
				}
			}
			catch (Exception Ex)
			{
				Log.Error(string.Empty, Ex);
				ret = false;
			}
			return ret;
		}
		
		/// <summary>
		/// Raises Status only when a handler is subscribed.
		/// </summary>
		protected void OnStatusEvent(string Message, StatusType StatusType, int Min, int Max, int Current)
		{
			if(Status != null)
			{
				Status(this, new AddInsStatusEventArgs(Min, Max, Current, StatusType, Message));
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion
	}
}
