using System;
using System.Xml;

namespace garsaTra.Common
{
    /// <summary>
    /// IEntity interface for processing XML data for an entity.
    /// </summary>
    public interface IXmlEntity
    {
        /// <summary>
        /// The deviceType parameter is a CollectorType, a type declared outside this set of enums.
        /// </summary>
        bool ProcessXML(bool remoteLinx, Guid packetGUID, XmlDocument employees, CollectorType deviceType, string deviceName, string appName, string version);
        XmlDocument CollectXml(XmlDocument doc);
    }
}
