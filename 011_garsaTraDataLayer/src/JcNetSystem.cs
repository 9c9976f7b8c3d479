/*
 * Hands an XML document to Common.MergeXmlTwoPacketSiglings with usp_SystemGetXml and the paths
 * /system and /jobClockNET/packet; the constructor stores the current connection string and
 * Dispose releases nothing.
 */
using System;
using System.Xml;
using System.Data.SqlClient;

namespace garsaTra.DataLayer
{
    public class JcNetSystem : IDisposable
    {
        public JcNetSystem()
        {
            _Connection = Connections.CurrentConnection;
        }

        public void AddSystemXml(XmlDocument Doc)
        {
            Common.MergeXmlTwoPacketSiglings(Doc, "usp_SystemGetXml", "/system", "/jobClockNET/packet");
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
