/*
 * Hands an XML document to Common.MergeXmlTwoPacketSiglings with usp_SecurityGetXml and the paths
 * /security and /jobClockNET/packet; the constructor stores the current connection string and
 * Dispose releases nothing.
 */
using System;
using System.Xml;
using System.Data.SqlClient;

namespace garsaTra.DataLayer
{
    public class SecurityGroupsAndRoles : IDisposable
    {
        public SecurityGroupsAndRoles()
        {
            _Connection = Connections.CurrentConnection;
        }

        public void AddSecurityXml(XmlDocument Doc)
        {
            Common.MergeXmlTwoPacketSiglings(Doc, "usp_SecurityGetXml", "/security", "/jobClockNET/packet");
        }

        #region "Dispose"
        public void Dispose()
        {
        }
        #endregion

        #region "Private data"
        private string _Connection = "";
        private Guid _SiteGUID = Guid.Empty;
        #endregion
    }
}
