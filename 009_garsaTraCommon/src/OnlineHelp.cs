using System;
using System.Reflection;
using System.Diagnostics;

namespace garsaTra.Common
{
    public class OnlineHelp
    {
        /// <summary>
        /// Loads the specified Application and PageID from the web.
        /// </summary>
        /// <param name="application">The ETApplicationID application in which help is being requested.</param>
        /// <param name="pageID">The Form or UserControl name in which help is being requested.</param>
        /// <returns>Returns an empty string if everything works correctly.  Else, the 
        /// exception message is returned.</returns>
        public static string Load(string application, string pageID)
        {
            return Load(string.Empty, application, pageID);
        }

        /// <summary>
        /// Loads the specified Application and PageID from the web.
        /// </summary>
        /// <param name="aspxPage">The name of the help page to load.</param>
        /// <param name="application">The ETApplicationID application in which help is being requested.</param>
        /// <param name="pageID">The Form or UserControl name in which help is being requested.</param>
        /// <returns>Returns an empty string if everything works correctly.  Else, the 
        /// exception message is returned.</returns>
        public static string Load(string aspxPage, string application, string pageID)
        {
            string result;

            // Angle brackets are stripped from pageID before it goes into the URL; other
            // characters are not escaped.
            pageID = pageID.Replace("<", "").Replace(">", "");

            // The entry assembly (usually EXE)
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly();
            // GetEntryAssembly returns null in unmanaged hosts, which makes this throw.
            System.Reflection.AssemblyName assemblyName = assembly.GetName();

            result = string.Format("http://support.vendor.example/{0}?AppID={1}&PageID={2}&Version={3}", 
                aspxPage, application, pageID, assemblyName.Version);

            try
            {
                Process.Start(result);
            }
            catch (Exception ex)
            {
                // On failure the result becomes the error message instead of the URL, so callers
                // cannot tell the two apart by type.
                result = ex.Message;
            }
            
            return result;
        }

    }
}
