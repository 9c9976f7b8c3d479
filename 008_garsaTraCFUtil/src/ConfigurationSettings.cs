using System;
using System.Reflection;
using System.IO;
using System.Collections.Specialized;
using System.Xml;

namespace garsaTra.CF.Util
{
    /// <summary>
    /// This is a replacement for the .NET ConfigurationSettings class. The Compact Framework doesn't have a ConfigurationSettings class and we wanted to be able to support app.config files
    /// for our test rigs
    /// </summary>
    public class ConfigurationSettings
    {
        public static NameValueCollection AppSettings;

        public static void LoadConfig()
        {
            try
            {
                // CodeBase is the assembly location, so app.config is looked for next to the
                // executable.
                string assemblyFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);

                string fileName = Path.Combine(assemblyFolder, "app.config");

                // This is not considered unusual
                if (!File.Exists(fileName))
                {
                    // AppSettings stays null when there is no file, so callers must check for null
                    // before reading settings.
                    return;
                }

                XmlDocument configDoc = new XmlDocument();
                // Setting no resolver stops the loader from fetching external DTDs or entities.
                configDoc.XmlResolver = null;
                configDoc.Load(fileName);

                XmlNodeList rootNodes = configDoc.GetElementsByTagName("appSettings");

                AppSettings = new NameValueCollection();

                foreach (XmlNode rootNode in rootNodes)
                {
                    foreach (XmlNode node in rootNode.ChildNodes)
                    {
                        // Children of appSettings without key and value attributes, such as
                        // comment nodes, are skipped.
                        if (node.Attributes == null || node.Attributes["key"] == null || node.Attributes["value"] == null)
                        {
                            continue;
                        }
                        AppSettings.Add(node.Attributes["key"].Value,node.Attributes["value"].Value);
                    }
                }

            }
            catch (Exception)
            {
                throw;
            }
        }



    }
}
