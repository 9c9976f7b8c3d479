using System;
using System.Linq;
using System.Xml;
using System.Net.NetworkInformation;
using System.IO;
using ApplicationSettings = garsaTra.Common.SystemSettings;

namespace garsaTra
{
    /// <summary>
    /// Manages a support contract and localy caches it unless it needs to be verified.
    /// </summary>
    public class SupportContract
    {
        /// <summary>
        /// The same value encrypts the cache file and is sent to the web service.
        /// </summary>
        private const string SupportKey = "YOUR-SUPPORT-CONTRACT-KEY";

        private bool _valid;
        /// <summary>
        /// Zero ticks means no end date was received; HasContract tests for this.
        /// </summary>
        private DateTime _expires = new DateTime(0);
        private string _fileName = String.Empty;

        public SupportContract()
        {
            _fileName = System.IO.Path.Combine(ApplicationSettings.ApplicationDataPath ,"Support.enc" );
        }

        public bool IsValid
        {
            get { return _valid; }
        }

        public bool HasContract
        {
            get { return _expires.Ticks != 0; }
        }

        public DateTime Expires
        {
            get { return _expires; }
        }

        /// <summary>
        /// Asks the web service when the cache file is missing, at least 7 days old, empty or not
        /// valid; otherwise uses the file.
        /// </summary>
        public void Load()
        {
            XmlDocument doc = null;
            if (!File.Exists(_fileName))
            {
                doc = LoadFromWebService();
                SaveToFile(doc);
            }
            else
            {
                // An empty web result is never written, so the file keeps its old date and the
                // next Load tries the service again.
                FileInfo file = new FileInfo(_fileName);
                //check every week
                if ((DateTime.Now - file.LastWriteTime).Days >= 7)
                {
                    doc = LoadFromWebService();
                    SaveToFile(doc);
                }
                else
                {
                    doc = LoadFromFile();
                    // Parsed here only to decide whether the cache is usable; the final parse
                    // below sets the result.
                    GetDataFromXML(doc);

                    if (doc.OuterXml.Trim().Length == 0 || !_valid)
                    {
                        doc = LoadFromWebService();
                        SaveToFile(doc);
                    }
                }
            }

            // Fields are not cleared first, so a document without endDate or valid keeps this
            // instance's earlier values.
            GetDataFromXML(doc);
        }

        private void GetDataFromXML(XmlDocument doc)
        {
            if (doc != null && doc.OuterXml.Trim().Length > 0)
            {
                //Get the Valid property of the Support root node and the Expires property if this node has a <endDate> child node
                //Example:
                //<supportContract valid="false">
                //    <chargeCodeNumber>3499</chargeCodeNumber>
                //    <chargeCodeDescription>Time Sheet (U.S. 30 User) USD</chargeCodeDescription>
                //    <chargeCodeUnits>1</chargeCodeUnits>
                //</supportContract>

                //Example:
                //  <supportContract valid="true">
                //      <chargeCodeNumber>3499</chargeCodeNumber>
                //      <chargeCodeDescription>Time Sheet (U.S. 30 User) USD</chargeCodeDescription>
                //      <chargeCodeUnits>1</chargeCodeUnits>
                //      <endDate>12/03/2012</endDate>
                //  </supportContract>

                XmlNode root = doc.SelectSingleNode("/supportContract");
                if (root != null)
                {
                    if (root.SelectSingleNode("endDate") != null)
                    {
                        // Convert.ToDateTime parses with the current culture's date format.
                        _expires = Convert.ToDateTime(root.SelectSingleNode("endDate").InnerText);
                    }

                    if (root.Attributes["valid"] != null)
                    {
                        // Both the valid flag and an end date of today or later are required. For
                        // example, valid="true" with yesterday's end date gives false.
                        _valid = Convert.ToBoolean(root.Attributes["valid"].Value) && (_expires.Ticks != 0 && _expires.Date >= DateTime.Now.Date);
                    }
                }
            }
        }

        /// <summary>
        /// Encrypt and save the XML file to _fileName
        /// </summary>
        /// <param name="doc"></param>
        private void SaveToFile(XmlDocument doc)
        {
            string xml = doc.OuterXml;

            // An empty document, such as after a failed web call, is not saved, so the existing
            // cache survives.
            if (doc.OuterXml.Trim().Length > 0)
            {
                // The encrypted bytes are stored as Base64 so the file holds text; LoadFromFile
                // reverses this.
                xml = Convert.ToBase64String(garsaTra.Common.Encryption.Encrypt(xml, SupportKey));

                try
                {
                    using (TextWriter writer = new StreamWriter(_fileName, false))
                    {
                        writer.Write(xml);
                    }
                }
                catch (Exception ex)
                {
                    Logging.Log.Error("Unable to save Support file: {0}, {1}", false, _fileName, ex.Message);
                }
            }

        }

        /// <summary>
        /// Read the _fileName and return an XmlDocument of its contents
        /// after it has been decrypted.
        /// </summary>
        /// <returns></returns>
        private XmlDocument LoadFromFile()
        {
            XmlDocument doc = new XmlDocument();
            String xml = String.Empty;
            // Any read, decode, decrypt or parse failure is logged and returns an empty document,
            // which Load treats as unusable.
            try
            {
                using (TextReader reader = new StreamReader(_fileName))
                {
                    xml = reader.ReadToEnd();
                }

                xml = garsaTra.Common.Encryption.Decrypt(Convert.FromBase64String(xml), SupportKey);
                doc.LoadXml(xml);
            }
            catch (Exception ex)
            {
                Logging.Log.Error("Unable to load Support file: {0}, {1}", false, _fileName, ex.Message);
            }

            return doc;
        }

        /// <summary>
        /// Get the support contract from the web service and 
        /// return the results as an XmlDocument
        /// </summary>
        /// <returns></returns>
        private XmlDocument LoadFromWebService()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode supportDoc = null;

            try
            {
                // Without a network the call is skipped and an empty document comes back.
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    SupportContractWS.SupportContract ws = new SupportContractWS.SupportContract();
                    supportDoc = ws.HasSupportContract(SupportKey, SerialNumber.Primary);
                }
            }
            catch (Exception ex)
            {
                Logging.Log.Error("Unable to load Support from web service: {0}", false, ex.Message);
            }

            if (supportDoc != null)
            {
                //xmlDocument will not allow you to do a ".LoadXml(supportDoc)", so need to do a hack.
                doc.LoadXml(supportDoc.OuterXml);
            }

            return doc;
        }

    }
}
