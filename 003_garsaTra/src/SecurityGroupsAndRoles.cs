/*
 * Exports the security groups and roles into a document the caller supplies, through the
 * data-layer class of the same name. Import through ProcessXML returns true without reading its
 * inputs.
 */
using System;
using System.Xml;
using garsaTra.Logging;
using garsaTra.Common;
using garsaTra.AddIns;

namespace garsaTra
{
    public class SecurityGroupsAndRoles : IXmlEntity, IDisposable
    {
        #region Import

        public bool ProcessXML(bool remoteLinx, Guid packetGUID, XmlDocument sites, CollectorType deviceType, string deviceName, string appName, string version)
        {

            bool bStatus = true;

            return (bStatus);
        }
        public event garsaTra.AddIns.AddInsStatusEventHandler Status;

        /// <summary>
        /// Raises Status only when a handler is attached.
        /// </summary>
        protected void OnStatusEvent(string Message, garsaTra.AddIns.StatusType StatusType, int Min, int Max, int Current)
        {
            if (Status != null)
                Status(this, new garsaTra.AddIns.AddInsStatusEventArgs(Min, Max, Current, StatusType, Message));
        }

        #endregion

        public void Dispose()
        {

        }

        /// <summary>
        /// The data-layer object is disposed once it has added its XML, and the caller's own
        /// document is returned.
        /// </summary>
        public System.Xml.XmlDocument CollectXml(XmlDocument doc)
        {
            using (garsaTra.DataLayer.SecurityGroupsAndRoles S = new DataLayer.SecurityGroupsAndRoles())
                S.AddSecurityXml(doc);

            return (doc);
        }
    }
}
