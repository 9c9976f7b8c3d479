/*
 * Keeps database connection settings for one application at a time in a cached XML document. The
 * document is backed by DatabaseSettings.xml in a per-application folder under the common
 * application data directory. Each entry point first calls LoadData, which reloads only when
 * nothing is cached or the application name differs. When the file is missing or not valid XML,
 * LoadData builds a default document with empty Server, UID, Password, Database and Integrated
 * elements. ReadValue and WriteValue change only the in-memory document until Save writes it, and
 * the synchronized members lock on the class so they never interleave.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;

using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    #region ConnectionsXML Class
    /// <summary>
    /// Stores the database connection settings in an XML file.
    /// </summary>
    internal class ConnectionsXML
    {
        #region Data
        /// <summary>
        /// A single settings document is held at a time; a different application name loads that
        /// application's document in its place.
        /// </summary>
        private static XmlDocument _dom = null;
        /// <summary>
        /// Name of the application whose settings _dom holds; LoadData compares it on each call to
        /// decide whether to reload.
        /// </summary>
        private static string _loadedApplication = null;
        private static string _databasePath = string.Empty;
        private static string _databaseFile = string.Empty;
        #endregion

        [MethodImpl(MethodImplOptions.Synchronized)]
        private static void LoadData(string application)
        {
            // The paths are recomputed on every call, even when the cached document is kept, so
            // Save targets the folder of the application name last passed in.
            SetDatabasePath(application);

            if (_dom == null || _loadedApplication != application)
            {
                _dom = new XmlDocument();
                _loadedApplication = application;
                bool buildDefault = true;

                // Only XmlException is caught; other errors from reading the file propagate to the
                // caller.
                if (File.Exists(_databaseFile))
                {
                    try
                    {
                        _dom.Load(_databaseFile);
                        buildDefault = false;
                    }
                    catch (XmlException xmlEx)
                    {
                        Log.Error(string.Format("ConnectionsXML LoadFile: {0}", xmlEx.Message));
                    }
                }

                if (buildDefault)
                {
                    // A file that exists at this point failed to parse, so it is deleted. A failed
                    // delete is ignored, and the default is still built in memory.
                    if (File.Exists(_databaseFile))
                    {
                        try
                        {
                            File.Delete(_databaseFile);
                        }
                        catch
                        {
                        }
                    }

                    StringBuilder sbXml = new StringBuilder();
                    sbXml.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
                    sbXml.Append("<databaseSettings>");
                    sbXml.Append("<Server />");
                    sbXml.Append("<UID />");
                    sbXml.Append("<Password />");
                    sbXml.Append("<Database />");
                    sbXml.Append("<Integrated />");
                    sbXml.Append("</databaseSettings>");

                    _dom.LoadXml(sbXml.ToString());

                }
            }
        }

        private static void SetDatabasePath(string application)
        {
            _databasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MitaTo", application);
            _databaseFile = Path.Combine(_databasePath, "DatabaseSettings.xml");
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal static void Save(string application)
        {
            LoadData(application);
            try
            {
                // The folder may not exist yet when the default was built, so it is created before
                // saving. IO and permission failures are swallowed, which leaves the settings
                // unsaved with no error reported.
                if (!Directory.Exists(_databasePath))
                {
                    Directory.CreateDirectory(_databasePath);
                }
                _dom.Save(_databaseFile);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }

        }

        /// <summary>
        /// Synchronized with the other members that use _dom.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        internal static void Reload(string application)
        {
            // Clearing the cache makes LoadData read the file again even for the same application
            // name.
            _dom = null;
            LoadData(application);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal static string ReadValue(string application, string name, string defaultValue)
        {
            LoadData(application);
            var retVal = defaultValue;

            XmlNode thisNode = _dom.SelectSingleNode(string.Format("/databaseSettings/{0}", name));
            // A missing element, or one holding only whitespace, counts as unset. Example:
            // <Server>  </Server> read with default "abc" returns "abc" and writes "abc" into the
            // document.
            if (thisNode != null && thisNode.InnerText.Trim().Length > 0)
            {
                retVal = thisNode.InnerText.Trim();
            }
            else
            {
                // The lock taken by the synchronized methods is reentrant for the same thread, so
                // this nested call does not block. If the element is missing, WriteValue throws
                // XmlException rather than adding it.
                WriteValue(application, name, retVal);
            }
            return retVal;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal static void WriteValue(string application, string name, string value)
        {
            LoadData(application);
            XmlNode thisNode = _dom.SelectSingleNode(string.Format("/databaseSettings/{0}", name));

            if (thisNode != null)
            {
                thisNode.InnerText = value;
            }
            else
            {
                // Only elements that already exist in the loaded or default document can be
                // written; any other name is rejected.
                throw new XmlException(string.Format("Invalid ConnectionXML File: {0}", _databaseFile));
            }
        }
    }
    #endregion
}
