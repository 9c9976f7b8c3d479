using System;
using System.Linq;
using System.Xml;

using garsaTra.AddIns;
using garsaTra.Common;

namespace garsaTra
{
    /// <summary>
    /// Exposes the system settings as XML for export and relays status messages through the Status
    /// event.
    /// </summary>
    public class JcNetSystem : IXmlEntity, IDisposable
    {
        /// <summary>Occurs when addin is registering it's tables</summary>
        public event AddInsStatusEventHandler Status;

        #region IAddIns Members

        /// <summary>
        /// Proccesses the provided xml document.
        /// </summary>
        public bool ProcessXML(bool remoteLinx, Guid packetGUID, XmlDocument sites, CollectorType deviceType, string deviceName, string appName, string version)
        {
            return true;
        }

        /// <summary>
        /// Fires the status event
        /// </summary>
        protected void OnStatusEvent(string Message, StatusType StatusType, int Min, int Max, int Current)
        {
            // Raising the event with no subscribers does nothing.
            if (Status != null)
                Status(this, new AddInsStatusEventArgs(Min, Max, Current, StatusType, Message));
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
        }

        #endregion
        #region IXmlEntity Members

        /// <summary>
        /// Adds the system Xml from the database to the provided document and returns it.
        /// </summary>
        /// <returns>The provided document</returns>
        public XmlDocument CollectXml(XmlDocument doc)
        {
            // The data-layer object is disposed once its XML has been appended. The caller's
            // document is filled in place and returned as the same instance.
            using (DataLayer.JcNetSystem system = new DataLayer.JcNetSystem())
            {
                system.AddSystemXml(doc);
            }
            return doc;
        }

        #endregion
    }
}
