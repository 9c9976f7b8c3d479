/*
 * Fetches this computer's id by sending a COMPUTERID request through the JobClockNET client and
 * reading the number from the XML reply.
 */
using JobClockNET.Client;
using JobClockNET.Client.Services;
using JobClockNET.Client.XmlGenerator;
using System;
using System.Xml.Linq;

namespace garsaTra.VKD.Business.Xml
{
    public class JCNETComputerId
    {
        /// <summary>
        /// Returns 0 when WriteFile reports failure. A reply missing the
        /// jobClockNET/packet/company/computerID path, or holding a non-numeric value there, throws
        /// instead.
        /// </summary>
        public virtual ushort GetComputerId(string UserName, string Password, string DeviceId, string URL)
        {
            ushort result = 0;

            //set the settings for the API
            var siteSettings = new JobClockDotNetTempSettings(URL, UserName, Password);
            siteSettings.IgnoreSetServiceURI = true;

            GeneratorVerTwo generator;
            // With no device id, the request carries the user name and password; otherwise it
            // carries the device id in their place. Both variants send the machine name and the
            // current UTC time.
            if (string.IsNullOrWhiteSpace(DeviceId))
                generator = new GeneratorVerTwo(UserName, Password, System.Environment.MachineName, e_JcNetTwoMethod.COMPUTERID, e_JcNetTwoType.REQUEST, e_JcNetValidationType.USERNAME, DateTime.UtcNow);
            else
                generator = new GeneratorVerTwo(DeviceId, System.Environment.MachineName, e_JcNetTwoMethod.COMPUTERID, e_JcNetTwoType.REQUEST, e_JcNetValidationType.USERNAME, DateTime.UtcNow);

            JobClockDotNetConnectorVerTwo connector = new JobClockDotNetConnectorVerTwo();

            if (connector.WriteFile(siteSettings, generator.ToString()))
            {
                // Response is read only after WriteFile has succeeded.
                XDocument doc = XDocument.Parse(connector.Response);
                result = ushort.Parse(doc.Element("jobClockNET").Element("packet").Element("company").Element("computerID").Value);
            }
            return result;
        }
    }
}
