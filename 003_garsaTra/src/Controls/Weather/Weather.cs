/*
 * Shows a seven-day weather forecast in a row of icons and high/low labels, fetched through an
 * asynchronous web service proxy and cached as XML files in a folder under the common application
 * data directory. A request starts in one of the GetWeather overloads. Each overload first looks
 * for a cached file written in the current hour (or, for ZIP code matches, the current day) and
 * displays it. Only when none is found and the network is up does it call the service. Completion
 * handlers send the returned XML through ProcessXML onto the UI thread, where XMLProcessor saves
 * it to the cache and ProcessFile fills the controls by name. The fields _locationID and _zipcode
 * carry the current request into the cache file name.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Net.NetworkInformation;
using System.Xml;
using System.IO;
using ApplicationSettings = garsaTra.Common.SystemSettings;

namespace garsaTra.Controls.Weather
{
    /// <summary>
    /// User control whose child control names (pbDayN, lblDayN, lblDayNLow, lblDayNHigh) are
    /// rebuilt as strings in ProcessFile, so renaming a control in the designer silently stops it
    /// from updating.
    /// </summary>
    public class Weather : UserControl
    {
        /// <summary>
        /// Web service proxy created once per control; its two completion events are wired in the
        /// constructor, and both feed ProcessNode.
        /// </summary>
        private WeatherWS.Weather _weather = new WeatherWS.Weather();
        /// <summary>
        /// Location ID of the current request; ValidWeatherFile() matches cache file names that
        /// begin with it, and ProcessFile may overwrite it when SaveAsDefaultLocation is set.
        /// </summary>
        private string _locationID = string.Empty;
        /// <summary>
        /// Cache directory, set in the constructor; CheckDirectory creates it on demand before any
        /// file listing.
        /// </summary>
        private string _path = string.Empty;
        /// <summary>
        /// ZIP code of the pending address request, appended after an underscore to the saved file
        /// name so ValidWeatherFile(city, state, zipcode) can find it again; cleared for
        /// location-ID requests.
        /// </summary>
        private string _zipcode = string.Empty;
        /// <summary>
        /// When true, each displayed file's city Id is written back to WeatherSettings.LocationID.
        /// </summary>
        private bool _saveAsDefaultLocation = false;

        private System.ComponentModel.IContainer components = null;
        private PictureBox pbDay1;
        private PictureBox pbDay2;
        private PictureBox pbDay3;
        private PictureBox pbDay4;
        private PictureBox pbDay5;
        private PictureBox pbDay6;
        private PictureBox pbDay7;
        private Label lblDay1;
        private Label lblDay2;
        private Label lblDay3;
        private Label lblDay4;
        private Label lblDay5;
        private Label lblDay6;
        private Label lblDay7;
        private Label lblDay1High;
        private Label lblDay1Low;
        private Label lblDay2Low;
        private Label lblDay2High;
        private Label lblDay3Low;
        private Label lblDay3High;
        private Label lblDay4Low;
        private Label lblDay4High;
        private Label lblDay5Low;
        private Label lblDay5High;
        private Label lblDay6Low;
        private Label lblDay6High;
        private Label lblDay7Low;
        private Label lblDay7High;
        private ToolTip toolTip1;
        private LinkLabel lnkLocation;

        public Weather()
        {
            InitializeComponent();

            // Handlers must be attached before any *Async call; they may run off the UI thread,
            // which ProcessXML handles.
            _weather.GetWeather2Completed += new garsaTra.WeatherWS.GetWeather2CompletedEventHandler(_weather_GetWeather2Completed);
            _weather.GetWeatherByLocationIDCompleted += new garsaTra.WeatherWS.GetWeatherByLocationIDCompletedEventHandler(_weather_GetWeatherByLocationIDCompleted);
            _weather.Url = ApplicationSettings.JobClockNETApplicationsURL + "Weather.asmx";
            // Uses the system default proxy with the current user's credentials so the service
            // call can pass an authenticating proxy.
            _weather.Proxy = WebRequest.DefaultWebProxy;
            _weather.Proxy.Credentials = CredentialCache.DefaultCredentials;

            // Seeds the day headers before any data arrives; Substring(0,3) cuts the English enum
            // name, e.g. Wednesday gives "Wed". ProcessFile later replaces them from each day's
            // ValidDateUtc.
            DateTime now = DateTime.Now;
            lblDay1.Text = now.DayOfWeek.ToString().Substring(0,3);
            lblDay2.Text = now.AddDays(1).DayOfWeek.ToString().Substring(0,3);
            lblDay3.Text = now.AddDays(2).DayOfWeek.ToString().Substring(0,3);
            lblDay4.Text = now.AddDays(3).DayOfWeek.ToString().Substring(0,3);
            lblDay5.Text = now.AddDays(4).DayOfWeek.ToString().Substring(0,3);
            lblDay6.Text = now.AddDays(5).DayOfWeek.ToString().Substring(0, 3);
            lblDay7.Text = now.AddDays(6).DayOfWeek.ToString().Substring(0,3);

            _path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MitaTo", "Weather");
        }

        /// <summary>
        /// Completion of an address or coordinate request; a failed call (Error set) leaves the
        /// display as it is, and Result is read only on success.
        /// </summary>
        private void _weather_GetWeather2Completed(object sender, WeatherWS.GetWeather2CompletedEventArgs e)
        {
            try
            {
                if (e.Error == null)
                {
                    ProcessNode(e.Result);
                }
            }
            catch (Exception err)
            {
                // Exceptions raised while parsing, saving or displaying are logged here rather
                // than escaping the event handler.
                garsaTra.Logging.Log.Warning("EndGetWeatherCSZ Failed");
                garsaTra.Logging.Log.Error(err);
            }
        }

        /// <summary>
        /// Completion of a location-ID request; same handling as the address path, differing only
        /// in the log text.
        /// </summary>
        void _weather_GetWeatherByLocationIDCompleted(object sender, WeatherWS.GetWeatherByLocationIDCompletedEventArgs e)
        {
            try
            {
                if (e.Error == null)
                {
                    ProcessNode(e.Result);
                }
            }
            catch (Exception err)
            {
                garsaTra.Logging.Log.Warning("EndGetWeatherLocationID Failed");
                garsaTra.Logging.Log.Error(err);
            }
        }

	    #region public properties
        /// <summary>
        /// Lets the host disable the link, which also changes the message XMLProcessor shows on
        /// failure.
        /// </summary>
        public bool LinkEnabled
        {
            get { return lnkLocation.Enabled; }
            set { lnkLocation.Enabled = value; }
        }

        public string LinkText
        {
            get { return lnkLocation.Text; }
            set { lnkLocation.Text = value;  }
        }
	    #endregion

        /// <summary>
        /// Refreshes using the location ID stored in WeatherSettings. An empty ID does nothing, so
        /// a location must be chosen first, for example through the link dialog.
        /// </summary>
        public void GetWeather()
        {
            _locationID = WeatherSettings.LocationID;
            // Cleared so a file saved from this request is named by city Id alone, without a ZIP
            // code suffix.
            _zipcode = string.Empty;
            try
            {
                if (_locationID.Length != 0)
                {
                    garsaTra.Logging.Log.Information("Getting Weather for LocationID: {0}", _locationID);
                    // ValidWeatherFile() also displays any fresh cached file it finds, so the
                    // service is called only when the cache misses and a network is up.
                    if (!this.ValidWeatherFile() && NetworkInterface.GetIsNetworkAvailable())
                    {
                        // get weather
                        _weather.GetWeatherByLocationIDAsync(_locationID);
                    }
                    else
                    {
                        // A cache hit ends here quietly; only the offline case is logged.
                        if (!NetworkInterface.GetIsNetworkAvailable())
                        {
                            Logging.Log.Information("Network is not available.");
                        }
                    }
                  }
            }
            catch (System.Exception err)
            {
                garsaTra.Logging.Log.Warning("GetWeather({0}): {1}", _locationID, err.Message);
            }
        }

        /// <summary>
        /// Address-only request; zero coordinates count as "not given" in the main overload.
        /// </summary>
        public void GetWeather(string city, string state, string zipcode)
        {
            GetWeather(city, state, zipcode, 0, 0, string.Empty);
        }

        /// <summary>
        /// Coordinate-only request; if either value is 0, the main overload treats the coordinates
        /// as absent, e.g. (0, 5) downloads nothing and logs a warning.
        /// </summary>
        public void GetWeather(decimal latitude, decimal longitude)
        {
            GetWeather(string.Empty, string.Empty, string.Empty, latitude, longitude, string.Empty);
        }

        /// <summary>
        /// Main request path. The arguments are trimmed before the try block, so a null string
        /// throws to the caller instead of being logged.
        /// </summary>
        public void GetWeather(string city, string state, string zipcode, decimal latitude, decimal longitude, string airportCode)
        {
            city = city.Trim();
            state = state.Trim();
            zipcode = zipcode.Trim();
            airportCode = airportCode.Trim();
            try
            {
                garsaTra.Logging.Log.Information("Getting Weather for City, State, Zipcode, Lat, Long, Airport: {0}, {1}, {2}, {3}, {4}, {5}", city, state, zipcode, latitude, longitude, airportCode);
                // The cache lookup runs first and displays a fresh file when one matches the ZIP
                // code or the city/state pair.
                if (!this.ValidWeatherFile(city, state, zipcode) && NetworkInterface.GetIsNetworkAvailable())
                {
                    // A search needs city and state together, a ZIP code, both coordinates
                    // nonzero, or an airport code; a city without a state alone is rejected.
                    if ((city.Length > 0 && state.Length > 0) || zipcode.Length > 0 || (latitude != 0 && longitude != 0) || airportCode.Length > 0)
                    {
                        // Remembered only now, when a download actually starts, so XMLProcessor
                        // names the saved file after this ZIP code.
                        _zipcode = zipcode;

                        // get weather
                        _weather.GetWeather2Async(zipcode, city, state, latitude, longitude, airportCode);
                    }
                    else
                    {
                        garsaTra.Logging.Log.Warning("Getting Weather, No information to search on.  Download canceled.");
                    }
                }
                else
                {
                    if (!NetworkInterface.GetIsNetworkAvailable())
                    {
                        Logging.Log.Information("Network is not available.");
                    }
                }
            }
            catch (System.Exception err)
            {
                garsaTra.Logging.Log.Warning("Getting Weather for City, State, Zipcode, Lat, Long, Airport: {0}, {1}, {2}, {3}, {4}, {5}: error: {6}", city, state, zipcode, latitude, longitude, airportCode, err.Message);
            }
        }

        /// <summary>
        /// Copies the returned node into its own document so the absolute XPath "/Cities/City" in
        /// XMLProcessor resolves against it as the root; the null resolver keeps external
        /// references from being fetched while loading.
        /// </summary>
        private void ProcessNode(XmlNode xmlNode)
        {
            if (xmlNode != null)
            {
                XmlDocument forecast = new XmlDocument();
                forecast.XmlResolver = null;
                forecast.LoadXml(xmlNode.OuterXml);
                this.ProcessXML(forecast);
            }
        }

        /// <summary>
        /// Runs on the UI thread. It saves the forecast as "{cityId}.xml" or "{cityId}_{zip}.xml"
        /// (e.g. Id "X1" with zip "12345" gives "X1_12345.xml") and then redraws from that file, so
        /// the cache and the display share one code path.
        /// </summary>
        private void XMLProcessor(XmlDocument forecast)
        {
            bool showErrorMessage = false;

            garsaTra.Logging.Log.Information("Forecast: {0}", forecast.OuterXml);
            XmlNode city = forecast.SelectSingleNode("/Cities/City");
            if (city != null)
            {
                try
                {
                    // The Id attribute is required; if it is missing, the exception lands in the
                    // catch below and the reset path runs.
                    string fileName = Path.Combine(_path, string.Format("{0}{1}{2}.xml", city.Attributes["Id"].Value, _zipcode.Length == 0 ? "" : "_", _zipcode));
                    Logging.Log.Information("Weather Saving XML File: {0}", fileName);
                    forecast.Save(fileName);
                    ProcessFile(fileName);
                }
                catch (Exception err)
                {
                    showErrorMessage = true;
                    Logging.Log.Warning("Weather XMLProcessor: {0}", err.Message);
                }
            }
            else
            {
                showErrorMessage = true;
                garsaTra.Logging.Log.Information("No Forecast Data Returned");
            }

            if (showErrorMessage)
            {
                // Reset path: every child with a Tag gets its designer default, i.e. picture boxes
                // show the wx_86 image and high/low labels show "n/a". Day-name labels and the
                // link have no Tag and keep their text.
                foreach (Control control in this.Controls)
                {
                    if (control.Tag != null)
                    {
                        if (control.GetType() == typeof(PictureBox))
                        {
                            ((PictureBox)control).Image = GetImage(control.Tag.ToString());
                        }
                        else if (control.GetType() == typeof(Label))
                        {
                            ((Label)control).Text = control.Tag.ToString();
                        }
                    }
                }
                // The link text doubles as the error message; a disabled link cannot open the
                // location dialog, so it gets a statement instead of a prompt.
                lnkLocation.Text = lnkLocation.Enabled ? "Click here to select a location..." : "Unable to find weather data for this location.";
            }
        }

        private Bitmap GetImage(string image)
        {
            // The resource name is resolved relative to this type's namespace, for example
            // "garsaTra.Controls.Weather.Images.wx_86.png". A missing image throws.
            return new Bitmap(this.GetType(), string.Format("Images.wx_{0}.png", image));
        }

        /// <summary>
        /// Reads a cached forecast file and fills the controls. Each Day node's DayNum picks the
        /// controls by name, e.g. DayNum 3 updates pbDay3, lblDay3, lblDay3Low and lblDay3High. Any
        /// exception is logged, so the display can be left partly updated.
        /// </summary>
        private void ProcessFile(string file)
        {
            XmlDocument xmlWeather = new XmlDocument();
            xmlWeather.XmlResolver = null;
            // Fixed culture so ValidDateUtc parses the same way whatever the user's regional
            // settings are.
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");
            try
            {
                Logging.Log.Information("Weather Processing XML File: {0}", file);
                xmlWeather.Load(file);
                XmlNodeList days = xmlWeather.SelectNodes("/Cities/City/DailyForecast/Day");
                XmlNode city = xmlWeather.SelectSingleNode("/Cities/City");
                if (days != null)
                {
                    if (_saveAsDefaultLocation)
                    {
                        _locationID = city.Attributes["Id"].Value;
                        WeatherSettings.LocationID = _locationID.Trim();
                    }
                    // Builds the link caption, e.g. Name "Springfield" with StateAbbr "IL" gives
                    // "Springfield, IL". Without a state, the country name is used, but only if a
                    // CountryFips attribute exists.
                    StringBuilder cityname = new StringBuilder(city.Attributes["Name"].Value);
                    XmlAttribute state = city.Attributes["StateAbbr"];
                    if ((state != null) && (state.Value.Trim().Length > 0))
                    {
                        cityname.AppendFormat(", {0}", state.Value);
                    }
                    else
                    {
                        if (city.Attributes["CountryFips"] != null)
                        {
                            cityname.AppendFormat(", {0}", city.Attributes["CountryName"].Value);
                        }
                    }
                    lnkLocation.Text = cityname.ToString();

                    // The names hTemp and lTemp hold the attributes for the Low and High labels
                    // respectively: LoTemp feeds lblDayNLow and HiTemp feeds lblDayNHigh, in F or
                    // C according to the user setting.
                    bool fahrenheit = UserSettings.UseFahrenheit;

                    string hTemp = "LoTempF";
                    string lTemp = "HiTempF";

                    string degrees = "℉";
                    // Windows versions before major 6 get plain letters instead of the
                    // single-character degree symbols.
                    if (Environment.OSVersion.Version.Major < 6) //upto XP
                    {
                        degrees = "F";
                    }
                    if (!fahrenheit)
                    {
                        hTemp = "LoTempC";
                        lTemp = "HiTempC";

                        degrees = "℃";
                        if (Environment.OSVersion.Version.Major < 6) //upto XP
                        {
                            degrees = "C";
                        }
                    }

                    foreach (XmlNode day in days)
                    {
                        // A DayNum outside 1 to 7 builds names that match no control, so that day
                        // is skipped without error.
                        int dayNumber = Convert.ToInt16(day.Attributes["DayNum"].Value);

                        string objDay = string.Format("lblDay{0}", dayNumber);
                        string objIcon = string.Format("pbDay{0}", dayNumber);
                        string objLow = string.Format("lblDay{0}Low", dayNumber);
                        string objHigh = string.Format("lblDay{0}High", dayNumber);
                        string iconCode = day.Attributes["IconCodeDay"].Value;
                        string phrase = day.Attributes["PhraseDay"].Value.Trim();
                        // Falls back to the night phrase for the tooltip when the day phrase is
                        // blank.
                        if (phrase.Length == 0)
                        {
                            phrase = day.Attributes["PhraseNight"].Value;
                        }
                        // Icon code 86 is the same image the designer uses as a placeholder; when
                        // the day icon is 86, the night icon is shown instead.
                        if (iconCode.Equals("86"))
                        {
                            iconCode = day.Attributes["IconCodeNight"].Value;
                        }
                        // Scans all children for each day and compares by name and exact type, so
                        // a subclass of Label or PictureBox would not be matched.
                        foreach (Control control in this.Controls)
                        {
                            if (control.GetType() == typeof(PictureBox))
                            {
                                PictureBox pb = (PictureBox)control;
                                if (pb.Name == objIcon)
                                {
                                    pb.Image = GetImage(iconCode);
                                    toolTip1.SetToolTip(pb, phrase);
                                }
                            }
                            else if (control.GetType() == typeof(Label))
                            {
                                Label lbl = (Label)control;
                                if (lbl.Name == objLow)
                                {
                                    lbl.Text = string.Format("{0} {1}", day.Attributes[hTemp].Value, degrees);
                                }
                                else if (lbl.Name == objHigh)
                                {
                                    lbl.Text = string.Format("{0} {1}", day.Attributes[lTemp].Value, degrees);
                                }
                                else if (lbl.Name == objDay)
                                {
                                    // The shown day name comes from the forecast date and is
                                    // formatted with the current culture, replacing the
                                    // constructor's guess from the local clock.
                                    DateTime validdate = Convert.ToDateTime(day.Attributes["ValidDateUtc"].Value, culture);
                                    lbl.Text = validdate.ToString("ddd");
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception err)
            {
                garsaTra.Logging.Log.Warning("Weather Process File: {0}",  err.Message);
            }
            finally
            {
                xmlWeather = null;
            }
        }

        /// <summary>
        /// The service events may arrive on a worker thread, and WinForms controls may only be
        /// touched on their creating thread, so the work is marshalled with a blocking Invoke when
        /// needed.
        /// </summary>
        private void ProcessXML(XmlDocument forecast)
        {
            if (this.InvokeRequired)
            {
                Invoke(new XMLProcessorDelegate(XMLProcessor), forecast);
            }
            else
            {
                this.XMLProcessor(forecast);
            }
        }
                
        /// <summary>
        /// A file is fresh when its name starts with _locationID (case-insensitive) and its last
        /// write month, day and hour equal the current ones. Every fresh match is displayed in
        /// turn, so with several matches the last one listed wins.
        /// </summary>
        private bool ValidWeatherFile()
        {
            this.CheckDirectory();
            bool validFile = false;
            string[] files = Directory.GetFiles(_path);
            foreach (string file in files)
            {
                FileInfo fileInfo = new FileInfo(file);
                if (fileInfo.Name.IndexOf(_locationID, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    DateTime now = DateTime.Now;
                    if (fileInfo.LastWriteTime.Month == now.Month)
                    {
                        if (fileInfo.LastWriteTime.Day == now.Day)
                        {
                            if (fileInfo.LastWriteTime.Hour == now.Hour)
                            {
                                Logging.Log.Information("Found recent file for _locationID: {0}, File: {1}", _locationID, file);
                                validFile = true;
                                this.ProcessFile(file);
                            }
                        }
                    }
                }
            }
            return validFile;
        }

        /// <summary>
        /// A file matches either by "_zip" appearing after the first character of its name (fresh
        /// if written on the current month and day) or, when that test fails, by loading it and
        /// finding a City with this Name and upper-cased StateAbbr (fresh only within the current
        /// hour). Each match is displayed.
        /// </summary>
        private bool ValidWeatherFile(string city, string state, string zipcode)
        {
            this.CheckDirectory();
            bool validFile = false;
            string[] files = Directory.GetFiles(_path);
            zipcode = zipcode.Trim();
            string searchText = string.Format("_{0}", zipcode);
            foreach (string file in files)
            {
                FileInfo fileInfo = new FileInfo(file);
                if (zipcode.Length > 0 && fileInfo.Name.IndexOf(searchText) > 0)
                {
                    if (fileInfo.LastWriteTime.Month == DateTime.Now.Month)
                    {
                        if (fileInfo.LastWriteTime.Day == DateTime.Now.Day)
                        {
                            Logging.Log.Information("Found recent file for zipcode: {0}, File: {1}", zipcode, file);
                            validFile = true;
                            this.ProcessFile(file);
                        }
                    }
                }
                else
                {
                    XmlDocument xmlWeather = new XmlDocument();
                    xmlWeather.XmlResolver = null;
                    xmlWeather.Load(file);
                    // XPathLiteral quotes both values so names containing apostrophes stay valid
                    // XPath.
                    XmlNode xmlCity = xmlWeather.SelectSingleNode(string.Format("/Cities/City[@Name={0} and @StateAbbr={1}]", XPathLiteral(city), XPathLiteral(state.ToUpper())));
                    if (xmlCity != null)
                    {
                        DateTime now = DateTime.Now;
                        if (fileInfo.LastWriteTime.Month == now.Month)
                        {
                            if (fileInfo.LastWriteTime.Day == now.Day)
                            {
                                if (fileInfo.LastWriteTime.Hour == now.Hour)
                                {
                                    Logging.Log.Information("Found recent file for city: {0}, state: {1}, File: {2}", city, state, file);
                                    validFile = true;
                                    this.ProcessFile(file);
                                }
                            }
                        }
                    }
                    xmlWeather = null;
                }
            }
            return validFile;
        }

        /// <summary>
        /// Quotes a string as an XPath literal. "Paris" gives 'Paris'. "O'Brien" gives "O'Brien" in
        /// double quotes. A value with both quote kinds, a'b"c, becomes concat('a',"'",'b"c').
        /// </summary>
        private static string XPathLiteral(string value)
        {
            if (value.IndexOf('\'') < 0)
            {
                return "'" + value + "'";
            }
            if (value.IndexOf('"') < 0)
            {
                return "\"" + value + "\"";
            }
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// Called before every Directory.GetFiles on _path, which would throw if the folder did not
        /// exist.
        /// </summary>
        private void CheckDirectory()
        {
            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }
        }

        #region public properties
        public bool SaveAsDefaultLocation
        {
            get { return _saveAsDefaultLocation; }
            set { _saveAsDefaultLocation = value; }
        }
        #endregion

        /// <summary>
        /// After the location dialog returns OK, the control refreshes through the parameterless
        /// GetWeather, which reads WeatherSettings.LocationID afresh.
        /// </summary>
        private void lnkLocation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (LocationSearch search = new LocationSearch())
            {
                if (search.ShowDialog(this) == DialogResult.OK)
                {
                    this.GetWeather();
                }
            }
        }

        /// <summary>
        /// components owns the tooltip, so disposing it releases the tooltip along with the
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Designer layout. Control names must match the strings built in ProcessFile, and the Tag
        /// values ("86" on icons, "n/a" on high/low labels) are the defaults XMLProcessor restores
        /// on failure.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Weather));
            this.pbDay1 = new System.Windows.Forms.PictureBox();
            this.pbDay2 = new System.Windows.Forms.PictureBox();
            this.pbDay3 = new System.Windows.Forms.PictureBox();
            this.pbDay4 = new System.Windows.Forms.PictureBox();
            this.pbDay5 = new System.Windows.Forms.PictureBox();
            this.pbDay6 = new System.Windows.Forms.PictureBox();
            this.pbDay7 = new System.Windows.Forms.PictureBox();
            this.lblDay1 = new System.Windows.Forms.Label();
            this.lblDay2 = new System.Windows.Forms.Label();
            this.lblDay3 = new System.Windows.Forms.Label();
            this.lblDay4 = new System.Windows.Forms.Label();
            this.lblDay5 = new System.Windows.Forms.Label();
            this.lblDay6 = new System.Windows.Forms.Label();
            this.lblDay7 = new System.Windows.Forms.Label();
            this.lblDay1High = new System.Windows.Forms.Label();
            this.lblDay1Low = new System.Windows.Forms.Label();
            this.lblDay2Low = new System.Windows.Forms.Label();
            this.lblDay2High = new System.Windows.Forms.Label();
            this.lblDay3Low = new System.Windows.Forms.Label();
            this.lblDay3High = new System.Windows.Forms.Label();
            this.lblDay4Low = new System.Windows.Forms.Label();
            this.lblDay4High = new System.Windows.Forms.Label();
            this.lblDay5Low = new System.Windows.Forms.Label();
            this.lblDay5High = new System.Windows.Forms.Label();
            this.lblDay6Low = new System.Windows.Forms.Label();
            this.lblDay6High = new System.Windows.Forms.Label();
            this.lblDay7Low = new System.Windows.Forms.Label();
            this.lblDay7High = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.lnkLocation = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pbDay1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDay2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDay3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDay4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDay5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDay6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDay7)).BeginInit();
            this.SuspendLayout();
            // 
            // pbDay1
            // 
            this.pbDay1.Image = global::garsaTra.Properties.Resources.wx_86;
            this.pbDay1.InitialImage = ((System.Drawing.Image)(resources.GetObject("pbDay1.InitialImage")));
            this.pbDay1.Location = new System.Drawing.Point(3, 46);
            this.pbDay1.Name = "pbDay1";
            this.pbDay1.Size = new System.Drawing.Size(40, 40);
            this.pbDay1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbDay1.TabIndex = 0;
            this.pbDay1.TabStop = false;
            this.pbDay1.Tag = "86";
            // 
            // pbDay2
            // 
            this.pbDay2.Image = global::garsaTra.Properties.Resources.wx_86;
            this.pbDay2.InitialImage = ((System.Drawing.Image)(resources.GetObject("pbDay2.InitialImage")));
            this.pbDay2.Location = new System.Drawing.Point(49, 46);
            this.pbDay2.Name = "pbDay2";
            this.pbDay2.Size = new System.Drawing.Size(40, 40);
            this.pbDay2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbDay2.TabIndex = 1;
            this.pbDay2.TabStop = false;
            this.pbDay2.Tag = "86";
            // 
            // pbDay3
            // 
            this.pbDay3.Image = global::garsaTra.Properties.Resources.wx_86;
            this.pbDay3.InitialImage = ((System.Drawing.Image)(resources.GetObject("pbDay3.InitialImage")));
            this.pbDay3.Location = new System.Drawing.Point(95, 46);
            this.pbDay3.Name = "pbDay3";
            this.pbDay3.Size = new System.Drawing.Size(40, 40);
            this.pbDay3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbDay3.TabIndex = 2;
            this.pbDay3.TabStop = false;
            this.pbDay3.Tag = "86";
            // 
            // pbDay4
            // 
            this.pbDay4.Image = global::garsaTra.Properties.Resources.wx_86;
            this.pbDay4.InitialImage = ((System.Drawing.Image)(resources.GetObject("pbDay4.InitialImage")));
            this.pbDay4.Location = new System.Drawing.Point(141, 46);
            this.pbDay4.Name = "pbDay4";
            this.pbDay4.Size = new System.Drawing.Size(40, 40);
            this.pbDay4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbDay4.TabIndex = 3;
            this.pbDay4.TabStop = false;
            this.pbDay4.Tag = "86";
            // 
            // pbDay5
            // 
            this.pbDay5.Image = global::garsaTra.Properties.Resources.wx_86;
            this.pbDay5.InitialImage = ((System.Drawing.Image)(resources.GetObject("pbDay5.InitialImage")));
            this.pbDay5.Location = new System.Drawing.Point(187, 46);
            this.pbDay5.Name = "pbDay5";
            this.pbDay5.Size = new System.Drawing.Size(40, 40);
            this.pbDay5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbDay5.TabIndex = 4;
            this.pbDay5.TabStop = false;
            this.pbDay5.Tag = "86";
            // 
            // pbDay6
            // 
            this.pbDay6.Image = global::garsaTra.Properties.Resources.wx_86;
            this.pbDay6.InitialImage = ((System.Drawing.Image)(resources.GetObject("pbDay6.InitialImage")));
            this.pbDay6.Location = new System.Drawing.Point(233, 46);
            this.pbDay6.Name = "pbDay6";
            this.pbDay6.Size = new System.Drawing.Size(40, 40);
            this.pbDay6.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbDay6.TabIndex = 5;
            this.pbDay6.TabStop = false;
            this.pbDay6.Tag = "86";
            // 
            // pbDay7
            // 
            this.pbDay7.Image = global::garsaTra.Properties.Resources.wx_86;
            this.pbDay7.InitialImage = ((System.Drawing.Image)(resources.GetObject("pbDay7.InitialImage")));
            this.pbDay7.Location = new System.Drawing.Point(279, 46);
            this.pbDay7.Name = "pbDay7";
            this.pbDay7.Size = new System.Drawing.Size(40, 40);
            this.pbDay7.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbDay7.TabIndex = 6;
            this.pbDay7.TabStop = false;
            this.pbDay7.Tag = "86";
            // 
            // lblDay1
            // 
            this.lblDay1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDay1.Location = new System.Drawing.Point(7, 26);
            this.lblDay1.Name = "lblDay1";
            this.lblDay1.Size = new System.Drawing.Size(32, 19);
            this.lblDay1.TabIndex = 7;
            this.lblDay1.Text = "Day1";
            this.lblDay1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDay2
            // 
            this.lblDay2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDay2.Location = new System.Drawing.Point(53, 26);
            this.lblDay2.Name = "lblDay2";
            this.lblDay2.Size = new System.Drawing.Size(32, 19);
            this.lblDay2.TabIndex = 8;
            this.lblDay2.Text = "Day2";
            this.lblDay2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDay3
            // 
            this.lblDay3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDay3.Location = new System.Drawing.Point(99, 26);
            this.lblDay3.Name = "lblDay3";
            this.lblDay3.Size = new System.Drawing.Size(32, 19);
            this.lblDay3.TabIndex = 9;
            this.lblDay3.Text = "Day3";
            this.lblDay3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDay4
            // 
            this.lblDay4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDay4.Location = new System.Drawing.Point(145, 26);
            this.lblDay4.Name = "lblDay4";
            this.lblDay4.Size = new System.Drawing.Size(32, 19);
            this.lblDay4.TabIndex = 10;
            this.lblDay4.Text = "Day4";
            this.lblDay4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDay5
            // 
            this.lblDay5.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDay5.Location = new System.Drawing.Point(191, 26);
            this.lblDay5.Name = "lblDay5";
            this.lblDay5.Size = new System.Drawing.Size(32, 19);
            this.lblDay5.TabIndex = 11;
            this.lblDay5.Text = "Day5";
            this.lblDay5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDay6
            // 
            this.lblDay6.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDay6.Location = new System.Drawing.Point(237, 26);
            this.lblDay6.Name = "lblDay6";
            this.lblDay6.Size = new System.Drawing.Size(32, 19);
            this.lblDay6.TabIndex = 12;
            this.lblDay6.Text = "Day6";
            this.lblDay6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDay7
            // 
            this.lblDay7.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDay7.Location = new System.Drawing.Point(283, 26);
            this.lblDay7.Name = "lblDay7";
            this.lblDay7.Size = new System.Drawing.Size(32, 19);
            this.lblDay7.TabIndex = 13;
            this.lblDay7.Text = "Day7";
            this.lblDay7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDay1High
            // 
            this.lblDay1High.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDay1High.Location = new System.Drawing.Point(3, 87);
            this.lblDay1High.Name = "lblDay1High";
            this.lblDay1High.Size = new System.Drawing.Size(40, 19);
            this.lblDay1High.TabIndex = 14;
            this.lblDay1High.Tag = "n/a";
            this.lblDay1High.Text = "n/a";
            this.lblDay1High.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.lblDay1High, "High");
            // 
            // lblDay1Low
            // 
            this.lblDay1Low.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDay1Low.Location = new System.Drawing.Point(3, 102);
            this.lblDay1Low.Name = "lblDay1Low";
            this.lblDay1Low.Size = new System.Drawing.Size(40, 19);
            this.lblDay1Low.TabIndex = 15;
            this.lblDay1Low.Tag = "n/a";
            this.lblDay1Low.Text = "n/a";
            this.lblDay1Low.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.lblDay1Low, "Low");
            // 
            // lblDay2Low
            // 
            this.lblDay2Low.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDay2Low.Location = new System.Drawing.Point(49, 102);
            this.lblDay2Low.Name = "lblDay2Low";
            this.lblDay2Low.Size = new System.Drawing.Size(40, 19);
            this.lblDay2Low.TabIndex = 17;
            this.lblDay2Low.Tag = "n/a";
            this.lblDay2Low.Text = "n/a";
            this.lblDay2Low.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.lblDay2Low, "Low");
            // 
            // lblDay2High
            // 
            this.lblDay2High.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDay2High.Location = new System.Drawing.Point(49, 87);
            this.lblDay2High.Name = "lblDay2High";
            this.lblDay2High.Size = new System.Drawing.Size(40, 19);
            this.lblDay2High.TabIndex = 16;
            this.lblDay2High.Tag = "n/a";
            this.lblDay2High.Text = "n/a";
            this.lblDay2High.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.lblDay2High, "High");
            // 
            // lblDay3Low
            // 
            this.lblDay3Low.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDay3Low.Location = new System.Drawing.Point(95, 102);
            this.lblDay3Low.Name = "lblDay3Low";
            this.lblDay3Low.Size = new System.Drawing.Size(40, 19);
            this.lblDay3Low.TabIndex = 19;
            this.lblDay3Low.Tag = "n/a";
            this.lblDay3Low.Text = "n/a";
            this.lblDay3Low.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.lblDay3Low, "Low");
            // 
            // lblDay3High
            // 
            this.lblDay3High.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDay3High.Location = new System.Drawing.Point(95, 87);
            this.lblDay3High.Name = "lblDay3High";
            this.lblDay3High.Size = new System.Drawing.Size(40, 19);
            this.lblDay3High.TabIndex = 18;
            this.lblDay3High.Tag = "n/a";
            this.lblDay3High.Text = "n/a";
            this.lblDay3High.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.lblDay3High, "High");
            // 
            // lblDay4Low
            // 
            this.lblDay4Low.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDay4Low.Location = new System.Drawing.Point(141, 102);
            this.lblDay4Low.Name = "lblDay4Low";
            this.lblDay4Low.Size = new System.Drawing.Size(40, 19);
            this.lblDay4Low.TabIndex = 21;
            this.lblDay4Low.Tag = "n/a";
            this.lblDay4Low.Text = "n/a";
            this.lblDay4Low.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.lblDay4Low, "Low");
            // 
            // lblDay4High
            // 
            this.lblDay4High.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDay4High.Location = new System.Drawing.Point(141, 87);
            this.lblDay4High.Name = "lblDay4High";
            this.lblDay4High.Size = new System.Drawing.Size(40, 19);
            this.lblDay4High.TabIndex = 20;
            this.lblDay4High.Tag = "n/a";
            this.lblDay4High.Text = "n/a";
            this.lblDay4High.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.lblDay4High, "High");
            // 
            // lblDay5Low
            // 
            this.lblDay5Low.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDay5Low.Location = new System.Drawing.Point(187, 102);
            this.lblDay5Low.Name = "lblDay5Low";
            this.lblDay5Low.Size = new System.Drawing.Size(40, 19);
            this.lblDay5Low.TabIndex = 23;
            this.lblDay5Low.Tag = "n/a";
            this.lblDay5Low.Text = "n/a";
            this.lblDay5Low.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.lblDay5Low, "Low");
            // 
            // lblDay5High
            // 
            this.lblDay5High.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDay5High.Location = new System.Drawing.Point(187, 87);
            this.lblDay5High.Name = "lblDay5High";
            this.lblDay5High.Size = new System.Drawing.Size(40, 19);
            this.lblDay5High.TabIndex = 22;
            this.lblDay5High.Tag = "n/a";
            this.lblDay5High.Text = "n/a";
            this.lblDay5High.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.lblDay5High, "High");
            // 
            // lblDay6Low
            // 
            this.lblDay6Low.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDay6Low.Location = new System.Drawing.Point(233, 102);
            this.lblDay6Low.Name = "lblDay6Low";
            this.lblDay6Low.Size = new System.Drawing.Size(40, 19);
            this.lblDay6Low.TabIndex = 25;
            this.lblDay6Low.Tag = "n/a";
            this.lblDay6Low.Text = "n/a";
            this.lblDay6Low.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.lblDay6Low, "Low");
            // 
            // lblDay6High
            // 
            this.lblDay6High.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDay6High.Location = new System.Drawing.Point(233, 87);
            this.lblDay6High.Name = "lblDay6High";
            this.lblDay6High.Size = new System.Drawing.Size(40, 19);
            this.lblDay6High.TabIndex = 24;
            this.lblDay6High.Tag = "n/a";
            this.lblDay6High.Text = "n/a";
            this.lblDay6High.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.lblDay6High, "High");
            // 
            // lblDay7Low
            // 
            this.lblDay7Low.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDay7Low.Location = new System.Drawing.Point(279, 102);
            this.lblDay7Low.Name = "lblDay7Low";
            this.lblDay7Low.Size = new System.Drawing.Size(40, 19);
            this.lblDay7Low.TabIndex = 27;
            this.lblDay7Low.Tag = "n/a";
            this.lblDay7Low.Text = "n/a";
            this.lblDay7Low.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.lblDay7Low, "Low");
            // 
            // lblDay7High
            // 
            this.lblDay7High.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDay7High.Location = new System.Drawing.Point(279, 87);
            this.lblDay7High.Name = "lblDay7High";
            this.lblDay7High.Size = new System.Drawing.Size(40, 19);
            this.lblDay7High.TabIndex = 26;
            this.lblDay7High.Tag = "n/a";
            this.lblDay7High.Text = "n/a";
            this.lblDay7High.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.lblDay7High, "High");
            // 
            // lnkLocation
            // 
            this.lnkLocation.AutoSize = true;
            this.lnkLocation.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lnkLocation.Location = new System.Drawing.Point(3, 5);
            this.lnkLocation.Name = "lnkLocation";
            this.lnkLocation.Size = new System.Drawing.Size(161, 18);
            this.lnkLocation.TabIndex = 29;
            this.lnkLocation.TabStop = true;
            this.lnkLocation.Text = "Click here to select a location...";
            this.lnkLocation.UseCompatibleTextRendering = true;
            this.lnkLocation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLocation_LinkClicked);
            // 
            // Weather
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lnkLocation);
            this.Controls.Add(this.lblDay7Low);
            this.Controls.Add(this.lblDay7High);
            this.Controls.Add(this.lblDay6Low);
            this.Controls.Add(this.lblDay6High);
            this.Controls.Add(this.lblDay5Low);
            this.Controls.Add(this.lblDay5High);
            this.Controls.Add(this.lblDay4Low);
            this.Controls.Add(this.lblDay4High);
            this.Controls.Add(this.lblDay3Low);
            this.Controls.Add(this.lblDay3High);
            this.Controls.Add(this.lblDay2Low);
            this.Controls.Add(this.lblDay2High);
            this.Controls.Add(this.lblDay1Low);
            this.Controls.Add(this.lblDay1High);
            this.Controls.Add(this.lblDay7);
            this.Controls.Add(this.lblDay6);
            this.Controls.Add(this.lblDay5);
            this.Controls.Add(this.lblDay4);
            this.Controls.Add(this.lblDay3);
            this.Controls.Add(this.lblDay2);
            this.Controls.Add(this.lblDay1);
            this.Controls.Add(this.pbDay7);
            this.Controls.Add(this.pbDay6);
            this.Controls.Add(this.pbDay5);
            this.Controls.Add(this.pbDay4);
            this.Controls.Add(this.pbDay3);
            this.Controls.Add(this.pbDay2);
            this.Controls.Add(this.pbDay1);
            this.Name = "Weather";
            this.Size = new System.Drawing.Size(324, 126);
            ((System.ComponentModel.ISupportInitialize)(this.pbDay1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDay2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDay3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDay4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDay5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDay6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDay7)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Signature used by ProcessXML to pass the forecast document through Control.Invoke.
        /// </summary>
        private delegate void XMLProcessorDelegate(XmlDocument xml);
    }
}
