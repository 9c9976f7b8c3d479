using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Drawing;
using System.Drawing.Imaging;
using garsaTra.Resources;
using garsaTra.Logging;

namespace garsaTra.Common
{
    /// <summary>
    /// Caches one HTML page as a file in a "MitaTo" folder under the user temp path and refreshes
    /// it at most once per day. Stylesheets and images written by the Save methods go to the same
    /// folder, and their paths are recorded by key.
    /// </summary>
    public class CacheHTMLPage : IDisposable
    {


        private string _fileName = string.Empty;
        private string _url = string.Empty;
        private string _defaultHTML = string.Empty;
        private string _tmpPath = Path.Combine(Path.GetTempPath(), "MitaTo");
        /// <summary>
        /// Dictionary.Add throws on a repeated key. Because of that, SaveStyleSheetStream and the
        /// Icon overload of SaveImageResource must each be given a key only once per instance.
        /// </summary>
        Dictionary<string, string> _paths = new Dictionary<string, string>();

        public CacheHTMLPage()
        {
            // Every other constructor chains here, so the folder exists before any file is written
            // to it.
            if (!Directory.Exists(_tmpPath))
            {
                Directory.CreateDirectory(_tmpPath);
            }
        }

        /// <summary>
        /// Initializes an instance of the CacheHTMLPage with the supplied parameters
        /// </summary>
        /// <param name="url">The URL to HTML source</param>
        /// <param name="fileName">The filename on local drive</param>
        /// <param name="defaultHTML">Default html in case no connectivity is available</param>
        public CacheHTMLPage(string url, string fileName, string defaultHTML) : this()
        {
            URL = url;
            FileName = fileName;
            SetDefaultHTML(defaultHTML);
        }

        /// <summary>
        /// Initializes an instance of the CacheHTMLPage with the supplied parameters
        /// </summary>
        /// <param name="url">The URL to HTML source</param>
        /// <param name="fileName">The filename on local drive</param>
        /// <param name="defaultHTML">Default html in case no connectivity is available</param>
        public CacheHTMLPage(string url, string fileName, Stream defaultHTML) : this()
        {
            URL = url;
            FileName = fileName;
            SetDefaultHTML(defaultHTML);
        }

        /// <summary>
        /// Get or set the URL to HTML source
        /// </summary>
        public string URL
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
            }

        }

        /// <summary>
        /// Get or set the Filename on local drive
        /// </summary>
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }

        /// <summary>
        /// This is the HTML to be used when the url is unavailable
        /// </summary>
        public void SetDefaultHTML(string defaultHTML)
        {
            _defaultHTML = defaultHTML;
        }

        public void SetDefaultHTML(Stream defaultHTML)
        {
            // Disposing the reader also closes the caller's stream, so it cannot be read again
            // afterwards.
            using (StreamReader sr = new StreamReader(defaultHTML))
            {
                _defaultHTML = sr.ReadToEnd();
                sr.Close();
            }
        }

        /// <summary>
        /// Returns the HTML code, all updating of cache is handled in this method.
        /// </summary>
        public string GetHTML()
        {
            bool usingDefaultHTML = false;
            return GetHTML(out usingDefaultHTML);
        }

        /// <summary>
        /// usingDefaultHTML is set only when a refresh was due and the download produced nothing.
        /// The default text is then returned but never written to the cache.
        /// </summary>
        public string GetHTML(out bool usingDefaultHTML)
        {
            usingDefaultHTML = false;

            string webDoc = string.Empty;

            // update cache when the cached file is not from today
            bool updateCache = true;

            // check if we should use cache or pull from web
            string cachedFile = Path.Combine(_tmpPath, _fileName);

            try
            {
                if (File.Exists(cachedFile))
                {

                    FileInfo f = new FileInfo(cachedFile);

                    // The cache counts as current when its local write time has today's month and
                    // day. For example, a file written at 23:59 is stale one minute later.
                    updateCache = (f.LastWriteTime.Month != DateTime.Now.Month) || (f.LastWriteTime.Day != DateTime.Now.Day);
                    StreamReader reader = new StreamReader(cachedFile);

                    webDoc = reader.ReadToEnd();
                    reader.Close();

                }
                else
                {
                    Log.Information("Cached file doesn't exists: {0}", cachedFile);
                }

                if (updateCache)
                {
                    Log.Information("Cached file needs to be updated: {0}", cachedFile);
                    // The cached text is passed in so that an offline machine or a failed request
                    // gets the old copy back instead of an empty string.
                    webDoc = GetFromURL(webDoc);

                    // Empty here means there was no cache file and nothing could be fetched.
                    if (webDoc.Length == 0)
                    {
                        webDoc = _defaultHTML;
                        usingDefaultHTML = true;
                    }

                }

                if (!usingDefaultHTML)
                {
                    if (updateCache)
                    {
                        // This also runs when GetFromURL fell back to the old cached text.
                        // Rewriting it renews the write time, so no further download is tried
                        // until the next day.
                        CacheHTML(webDoc);
                    }
                }

            }
                // problem reading cached file
            catch (Exception e)
            {
                // On any failure the text gathered so far is returned, possibly empty, and the
                // default HTML is not applied.
                Log.Warning("HTML: {0}, {1}", cachedFile, e.Message);
            }

            return webDoc.Trim();
        }

        /// <summary>
        /// This method is for when we don't have internet connectivity
        /// </summary>
        private bool CacheHTML(string html)
        {
            bool success = false;
            
            // Same path GetHTML reads from, so the two must stay built the same way.
            string tmpPath = Path.Combine(_tmpPath, _fileName);

            try
            {
                Log.Information("Write Cache HTML: {0}", tmpPath);
                using (StreamWriter writer = new StreamWriter(tmpPath))
                {
                    // Trimmed so the stored file matches what GetHTML returns.
                    writer.Write(html.Trim());
                    writer.Close();
                }
                success = true;
            }
            catch (Exception e)
            {
                Log.Warning("CacheHTML: {0}, {1}", tmpPath, e.Message);
            }

            return success;

        }

        /// <summary>
        /// Writes the stream to key + ".css" and returns that path even when the write failed. The
        /// caller's stream is always closed.
        /// </summary>
        public string SaveStyleSheetStream(string key, Stream styleSheetResource)
        {
            // add CSS extension for use with IE
            string cssFile = key + ".css";
            string styleSheetFile = Path.Combine(_tmpPath, cssFile);

            try
            {
                using (StreamReader srStyle = new StreamReader(styleSheetResource))
                {
                    using (StreamWriter sw = new StreamWriter(styleSheetFile))
                    {
                        sw.Write(srStyle.ReadToEnd());
                        sw.Close();
                    }
                    srStyle.Close();
                }
            }
            catch (Exception e)
            {
                Log.Warning("SaveImageResource: {0}, {1}", key, e.Message);
            }

            // close stream
            styleSheetResource.Close();
            styleSheetResource.Dispose();

            // Runs after the file is written. A repeated key throws here even though the file on
            // disk has already been overwritten.
            _paths.Add(key, styleSheetFile);

            // always return path to StyleSheet
            return styleSheetFile;
        }

        /// <summary>
        /// This method gets the latest HTML from your website and returns it 
        /// in a string.
        /// </summary>
        private string GetFromURL(string html)
        {
            // Every failure path returns the caller's text unchanged. GetIsNetworkAvailable only
            // reports a connected interface, not that the URL can be reached.
            string webDoc = html;

            // only try and get if we have an internet connection
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                try
                {
                    Log.Information("Getting Cache HTML from URL: {0}", _url);

                    HttpWebRequest webRequest = WebRequest.Create(_url) as HttpWebRequest;
                    webRequest.Method = "GET";

                    HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse;

                    using (StreamReader reader = new StreamReader(webResponse.GetResponseStream()))
                    {
                        webDoc = reader.ReadToEnd();
                    }

                    // GetResponse throws for most error statuses, which ends in the catch with the
                    // caller's text kept. This check covers any other non-OK response.
                    if (webResponse.StatusCode != HttpStatusCode.OK)
                        webDoc = html;
                }
                catch (Exception e)
                {
                    Log.Information("GetFromURL WebDoc {0}", false, e.Message);
                }
            }

            return webDoc.Trim();
        }

        /// <summary>
        /// Save an Icon to local disc, please match resource name to key,
        /// this is needed for javascript functions.
        /// </summary>
        public string SaveImageResource(string key, Icon iconResource, Size size)
        {
            // For example, key "save" with a 16x16 size gives "saveIcon16x16.png".
            string name = key + string.Format("Icon{0}x{1}.png", size.Width, size.Height);
            string iconPath = Path.Combine(_tmpPath, name);

            try
            {
                // Picks the image in the icon that best matches the requested size.
                using (Icon icon = new Icon(iconResource, size))
                {
                    using (Bitmap bitMap = new Bitmap(icon.ToBitmap()))
                    {
                        bitMap.Save(iconPath, System.Drawing.Imaging.ImageFormat.Png);
                    }
                }

            }
            catch (Exception e)
            {
                Log.Warning("SaveImageResource: {0}, {1}", key, e.Message);
            }

            // The path is recorded even if saving failed, and a repeated key throws.
            _paths.Add(key, iconPath);

            // always returns path, gets around image in use errors
            return iconPath;
        }

        /// <summary>
        /// Saves a image to local disc, please match resource name to key,
        /// also key is the name of the file that is generated.
        /// </summary>
        public string SaveImageResource(string key, Image img)
        {
            string imageName = key + @".png";
            string imagePath = Path.Combine(_tmpPath, imageName);
            
            // only create if doesn't exist
            if (!_paths.ContainsKey(key))
            {
                // Unlike the other Save methods, a key already seen returns the recorded path
                // without writing, so a changed image under the same key is not saved again.
                try
                {
                    img.Save(imagePath, ImageFormat.Png);

                }
                catch (Exception e)
                {
                    Log.Warning("SaveImageResource: {0}, {1}", key, e.Message);
                }
                // Recorded even when Save failed, so later calls return this path without
                // retrying.
                _paths.Add(key, imagePath);
            }
            else
            {
                imagePath = GetPath(key);
            }



            return imagePath;
        }

        /// <summary>
        /// Returns an empty string for a key no Save method has recorded.
        /// </summary>
        public string GetPath(string key)
        {
            string path = string.Empty;
            if (_paths.ContainsKey(key))
            {
                path = _paths[key];
            }
            return path;
        }

        /// <summary>
        /// Only forgets the recorded paths; the files stay on disk for later instances.
        /// </summary>
        public void Dispose()
        {
            _paths.Clear();
        }



    }
}
