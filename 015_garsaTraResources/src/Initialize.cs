/*
 * Copies default XML settings files from this assembly's embedded resources into an application
 * data folder, creating the folder first when needed. Files already on disk are skipped, so
 * repeated calls keep the user's edited settings.
 */
using System;

namespace garsaTra.Resources
{
    public class Initialize
    {
        public static void CreateXML(string ApplicationDataPath)
        {
            // Passes the four default settings file names to WriteXML.
            Initialize.WriteXML(ApplicationDataPath, new string[]
        {
          "LocalSettings.xml",
          "UtilitySettings.xml",
          "AddIns.xml",
          "UIAddIns.xml"
        });
        }

        public static void WriteXML(string ApplicationDataPath, params string[] files)
        {
            if (!System.IO.Directory.Exists(ApplicationDataPath))
                System.IO.Directory.CreateDirectory(ApplicationDataPath);
            foreach (string file in files)
            {
                // An existing file is never overwritten; only missing files are written out.
                if (!System.IO.File.Exists(System.IO.Path.Combine(ApplicationDataPath, file)))
                {
                    try
                    {
                        System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
                        // The resource name is "garsaTra.Resources.XML." plus the file name, so
                        // each file must be embedded under that name.
                        xmlDocument.Load(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("garsaTra.Resources.XML." + file));
                        // The file is written by saving the parsed document, so only content that
                        // parses as XML reaches disk.
                        xmlDocument.Save(System.IO.Path.Combine(ApplicationDataPath, file));
                    }
                    catch (Exception ex)
                    {
                        // When a resource is missing, or a load or save fails, the exception is
                        // logged and the loop moves on to the next file.
                        garsaTra.Logging.Log.Information(ex);
                    }
                }
            }
        }
    }
}
