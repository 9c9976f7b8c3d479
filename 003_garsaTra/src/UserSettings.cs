/*
 * Keeps one user's preferences in an XML document that is loaded once into memory and then read or
 * changed through static properties, each tied to a fixed XPath under /settings. Every accessor
 * first calls LoadData, which loads the shared _DOM on first use and rebuilds the save path on
 * every call. Setters change only the in-memory document, so nothing reaches disk until Save is
 * called; StateSet is the one member that saves by itself. Some accessors read elements directly
 * with SelectSingleNode and need them to exist in the file, while others go through XML.GetNode
 * with a default argument. Per-screen state strings live under /settings/state/screens and are
 * located by FindScreenNode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Xml;
using System.Security.Principal;
using garsaTra.Common;
using ApplicationSettings = garsaTra.Common.SystemSettings;

namespace garsaTra
{
    /// <summary>
    /// Per-user settings kept in an XML file.
    /// </summary>
    public static class UserSettings
    {

        #region data members

        /// <summary>
        /// Bare file name. LoadData combines it with the user data folder to build the save path,
        /// and also passes it to CheckForUserFile to get the path the document is read from.
        /// </summary>
        private static string _FileName     = @"UserSettings.xml";
        /// <summary>
        /// Full save path used by Save and Exists. LoadData reassigns it on every call, so it keeps
        /// its initial value until the first load.
        /// </summary>
        private static string _Settings     = @"";
        /// <summary>
        /// The single shared document that every accessor reads and writes. It stays null until
        /// LoadData runs and is never replaced after that, so all changes build up in this one
        /// instance until Save writes it out.
        /// </summary>
        private static XmlDocument _DOM     = null;

        #endregion

        #region private members

        /// <summary>
        /// Synchronized on a static method locks on the UserSettings type, so two threads cannot
        /// both find _DOM null and load it twice. Only LoadData and Save take this lock; the
        /// property accessors use _DOM after LoadData returns, outside it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private static void LoadData()              // load the document 
        {
            // Rebuilt on each call even when the document is already loaded, so Save always writes
            // under whatever UserDataPath returns at that moment.
            _Settings = Path.Combine( ApplicationSettings.UserDataPath, _FileName );
            if (_DOM == null)
            {
                // The document is created and loaded at most once per process; later calls find
                // _DOM set and skip this block. The read path comes from CheckForUserFile, while
                // Save writes to _Settings; the two paths are computed separately.
                _DOM = new XmlDocument();
                _DOM.Load(garsaTra.Common.SystemSettings.CheckForUserFile(_FileName));
            }
        }

        // find the saved state node of a screen by its id
        private static XmlNode FindScreenNode(string screen)
        {
            // The XPath is absolute, so only screen elements at exactly this depth under
            // settings/state/screens are candidates.
            XmlNodeList nodes = _DOM.SelectNodes(@"/settings/state/screens/screen");
            if (nodes == null) return null;
            // Linear search in document order. The first element whose id equals the argument
            // wins, so if the file holds duplicate ids the later ones are never read or updated.
            // The == comparison is ordinal and case-sensitive: an id of "Main" does not match
            // "main".
            foreach (XmlNode candidate in nodes)
            {
                // Elements with no id attribute are skipped rather than treated as matches.
                XmlAttribute id = candidate.Attributes[@"id"];
                if (id != null && id.Value == screen) return candidate;
            }
            return null;
        }

        #endregion

        #region public members

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static void Save()
        {
            // Makes sure _DOM and _Settings are set, so Save works even when no setting has been
            // read yet.
            LoadData();
            // IO and access errors are swallowed: the file on disk stays as it was, the in-memory
            // changes remain, and the caller gets no signal. Exceptions of any other type still
            // propagate to the caller.
            try
            {
                // Writes the whole in-memory document, replacing the file at the save path.
                _DOM.Save(_Settings);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
        
        public static bool Exists
        {
            // Reads _Settings without calling LoadData, so it tests the path computed by the most
            // recent load and never starts a load itself.
            get { return File.Exists(_Settings); }
        }

        public static bool IsPowerUser
        {
            get
            {
                // Setting the principal policy makes Thread.CurrentPrincipal resolve to the
                // Windows identity, which the cast on the next line depends on. It runs again on
                // every read of this property.
                AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
                WindowsPrincipal p = (WindowsPrincipal)Thread.CurrentPrincipal;
                // The result is true when the user belongs to either built-in group; belonging to
                // both gives the same answer.
                bool isAdministrator = p.IsInRole(WindowsBuiltInRole.Administrator);
                bool isPowerUser = p.IsInRole(WindowsBuiltInRole.PowerUser);

                return (isAdministrator || isPowerUser);

            }
        }

        public static PropertyView EmployeePropertyView
        {
            get
            {
                // There is no default here. SelectSingleNode returns null when the element is
                // absent, so a file without employeePropertyView makes the InnerText read throw
                // NullReferenceException.
                LoadData();
                // Enum parse with ignoreCase true, so stored text "list" and "List" give the same
                // member. A numeric string is also accepted and taken as the underlying value.
                return (PropertyView)PropertyView.Parse(typeof(PropertyView), _DOM.SelectSingleNode(@"/settings/employeePropertyView").InnerText, true);
            }
            set
            {
                LoadData();
                // The enum's ToString writes the member name, which the getter parses back.
                _DOM.SelectSingleNode(@"/settings/employeePropertyView").InnerText = value.ToString();
            }
        }

        public static PropertyView EquipmentPropertyView
        {
            get
            {
                LoadData();
                // PropertyView.List is passed to XML.GetNode as the default. The result is turned
                // into text and parsed, so this default round-trips through its name.
                return (PropertyView)PropertyView.Parse(typeof(PropertyView), XML.GetNode(_DOM, @"/settings/equipmentPropertyView", PropertyView.List).ToString(), true);
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/equipmentPropertyView", value.ToString());
            }
        }

        public static PropertyView MaterialPropertyView
        {
            get
            {
                LoadData();
                // The default is the string "1", which Enum.Parse reads as the numeric value 1
                // rather than as a member name.
                return (PropertyView)PropertyView.Parse(typeof(PropertyView), XML.GetNode(_DOM, @"/settings/materialPropertyView", "1" ).ToString(), true);
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/materialPropertyView", value.ToString());
            }
        }
        public static PropertyView BudgetPropertyView
        {
            get
            {
                LoadData();
                // Same numeric default as MaterialPropertyView: "1" parses as the member whose
                // underlying value is 1.
                return (PropertyView)PropertyView.Parse(typeof(PropertyView), XML.GetNode(_DOM, @"/settings/budgetPropertyView", "1" ).ToString(), true);
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/budgetPropertyView", value.ToString());
            }
        }
        public static Size BudgetItemUsageScreenSize
        {
            get
            {
                LoadData();
                // Fallback used when the file has no width element; a file without a
                // budgetItemUsageScreen section yields 1024 by 768.
                Size s = new Size(1024, 768);
                // Only width is tested. If width exists but height does not, reading height throws
                // NullReferenceException, and non-numeric text makes Convert.ToInt32 throw
                // FormatException.
                if (_DOM.SelectSingleNode(@"/settings/budgetItemUsageScreen/size/width") != null)
                {
                    s = new Size(Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/budgetItemUsageScreen/size/width").InnerText), Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/budgetItemUsageScreen/size/height").InnerText));
                }
                return s;
            }
            set
            {
                LoadData();
                // Each dimension is written as decimal text. A 1280 by 800 size stores "1280" and
                // "800", which the getter converts back with Convert.ToInt32.
                XML.UpdateNode(_DOM, @"/settings/budgetItemUsageScreen/size/width", value.Width.ToString());
                XML.UpdateNode(_DOM, @"/settings/budgetItemUsageScreen/size/height", value.Height.ToString());
            }
        }

        public static Size BudgetFormSize
        {
            get
            {
                LoadData();
                // Same pattern and the same 1024 by 768 fallback as BudgetItemUsageScreenSize, but
                // under budgetFormSize.
                Size s = new Size(1024, 768);
                if (_DOM.SelectSingleNode(@"/settings/budgetFormSize/size/width") != null)
                {
                    s = new Size(Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/budgetFormSize/size/width").InnerText), Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/budgetFormSize/size/height").InnerText));
                }
                return s;
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/budgetFormSize/size/width", value.Width.ToString());
                XML.UpdateNode(_DOM, @"/settings/budgetFormSize/size/height", value.Height.ToString());
            }
        }
        public static Size UOMManagerFormSize
        {
            get
            {
                LoadData();
                // Fallback of 410 by 305 when the width element is absent; as elsewhere, the
                // existence check covers width only.
                Size s = new Size(410, 305);
                if (_DOM.SelectSingleNode(@"/settings/uomManagerFormSize/size/width") != null)
                {
                    s = new Size(Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/uomManagerFormSize/size/width").InnerText), Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/uomManagerFormSize/size/height").InnerText));
                }
                return s;
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/uomManagerFormSize/size/width", value.Width.ToString());
                XML.UpdateNode(_DOM, @"/settings/uomManagerFormSize/size/height", value.Height.ToString());
            }
        }
        public static Size UOMEditFormSize
        {
            get
            {
                LoadData();
                // Fallback of 400 by 200. As in the other sized forms, a width that is present
                // with a height that is missing throws.
                Size s = new Size(400, 200);
                if (_DOM.SelectSingleNode(@"/settings/uomEditFormSize/size/width") != null)
                {
                    s = new Size(Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/uomEditFormSize/size/width").InnerText), Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/uomEditFormSize/size/height").InnerText));
                }
                return s;
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/uomEditFormSize/size/width", value.Width.ToString());
                XML.UpdateNode(_DOM, @"/settings/uomEditFormSize/size/height", value.Height.ToString());
            }
        }
        public static bool TimeSummit320SettingsConv
        {
            get
            {
                // Starts as false, so a file without the element reads as false. Convert.ToBoolean
                // accepts "True" or "False" in any letter case and throws FormatException on other
                // text.
                bool ret = false;
                LoadData();
                if (_DOM.SelectSingleNode(@"/settings/TimeSummit320SettingsConv") != null)
                {
                    ret = Convert.ToBoolean(_DOM.SelectSingleNode(@"/settings/TimeSummit320SettingsConv").InnerText);
                }
                return ret;
            }
            set
            {
                LoadData();
                // bool.ToString writes "True" or "False", which the getter parses back.
                XML.UpdateNode(_DOM, @"/settings/TimeSummit320SettingsConv", value.ToString() );
            }
        }

        public static Size BudgetDetailsFormSize
        {
            get
            {
                LoadData();
                // Fallback of 600 by 300 when no width element exists.
                Size s = new Size(600, 300);
                if (_DOM.SelectSingleNode(@"/settings/budgetDetailsFormSize/size/width") != null)
                {
                    s = new Size(Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/budgetDetailsFormSize/size/width").InnerText), Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/budgetDetailsFormSize/size/height").InnerText));
                }
                return s;
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/budgetDetailsFormSize/size/width", value.Width.ToString());
                XML.UpdateNode(_DOM, @"/settings/budgetDetailsFormSize/size/height", value.Height.ToString());
            }
        }
        public static Size BudgetAddItemsFormSize
        {
            get
            {
                LoadData();
                // Fallback of 750 by 600 when no width element exists.
                Size s = new Size(750, 600);
                if (_DOM.SelectSingleNode(@"/settings/budgetAddItemsFormSize/size/width") != null)
                {
                    s = new Size(Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/budgetAddItemsFormSize/size/width").InnerText), Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/budgetAddItemsFormSize/size/height").InnerText));
                }
                return s;
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/budgetAddItemsFormSize/size/width", value.Width.ToString());
                XML.UpdateNode(_DOM, @"/settings/budgetAddItemsFormSize/size/height", value.Height.ToString());
            }
        }
        public static PropertyView SitePropertyView
        {
            get
            {
                LoadData();
                // Direct read, so the sitePropertyView element must be present; if it is absent, a
                // NullReferenceException is thrown before any parsing.
                return (PropertyView)PropertyView.Parse(typeof(PropertyView), _DOM.SelectSingleNode(@"/settings/sitePropertyView").InnerText, true);
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/sitePropertyView").InnerText = value.ToString();
            }
        }
        public static PropertyView ActivityPropertyView
        {
            get
            {
                LoadData();
                // Like SitePropertyView, this needs activityPropertyView to exist and to hold a
                // member name or number of the enum.
                return (PropertyView)PropertyView.Parse(typeof(PropertyView), _DOM.SelectSingleNode(@"/settings/activityPropertyView").InnerText, true);
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/activityPropertyView").InnerText = value.ToString();
            }
        }

        // navigation tree view scale width and height (size of window)
        public static Size MainScreenSize
        {
            get
            {
                LoadData();
                // Both elements must exist and hold integer text; the main screen has no fallback
                // size.
                return new Size(Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/mainScreen/size/width").InnerText),
                    Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/mainScreen/size/height").InnerText));
            }
            set
            {
                LoadData();
                // Width is written before height. If the height element is missing, the width
                // change is already in the document when the NullReferenceException is raised.
                _DOM.SelectSingleNode(@"/settings/mainScreen/size/width").InnerText = value.Width.ToString();
                _DOM.SelectSingleNode(@"/settings/mainScreen/size/height").InnerText = value.Height.ToString();
            }
        }

        // navigation tree view screen split
        public static int MainScreenSplit
        {
            get
            {
                LoadData();
                // Integer text only; an empty or non-numeric element makes Convert.ToInt32 throw
                // FormatException.
                return Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/mainScreen/split").InnerText);
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/mainScreen/split").InnerText = value.ToString();
            }
        }

        public static string EmployeesRadioMenuDefault
        {
            get
            {
                LoadData();
                // Returned as raw text, with no trimming or validation; callers get whatever
                // string was stored.
                return _DOM.SelectSingleNode(@"/settings/currentView/employees").InnerText;
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/currentView/employees").InnerText = value;
            }
        }
        public static string EquipmentRadioMenuDefault
        {
            get
            {
                LoadData();
                // Unlike the employees entry, this one goes through XML.GetNode, with "0" as the
                // default argument, and the result is turned into a string.
                return XML.GetNode(_DOM, @"/settings/currentView/equipment", "0" ).ToString();
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/currentView/equipment", value);
            }
        }
        public static string VendorRadioMenuDefault
        {
            get
            {
                LoadData();
                // Same GetNode pattern with a "0" default, for the vendor view.
                return XML.GetNode(_DOM, @"/settings/currentView/vendor", "0" ).ToString();
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/currentView/vendor", value);
            }
        }
        public static string MaterialRadioMenuDefault
        {
            get
            {
                LoadData();
                // Same GetNode pattern with a "0" default, for the material view.
                return XML.GetNode(_DOM, @"/settings/currentView/material", "0" ).ToString();
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/currentView/material", value);
            }
        }

        public static string ActivitiesRadioMenuDefault
        {
            get
            {
                LoadData();
                // Direct read: the activities element has no default and must be in the file.
                return _DOM.SelectSingleNode(@"/settings/currentView/activities").InnerText;
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/currentView/activities").InnerText = value;
            }
        }
        public static string SitesRadioMenuDefault
        {
            get
            {
                LoadData();
                // Direct read of sites; a missing element throws NullReferenceException in both
                // the getter and the setter.
                return _DOM.SelectSingleNode(@"/settings/currentView/sites").InnerText;
            }
            set 
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/currentView/sites").InnerText = value;
            }
        }
        public static string CategoriesRadioMenuDefault
        {
            get
            {
                LoadData();
                // Direct read of categories, with the same requirement that the element exists.
                return _DOM.SelectSingleNode(@"/settings/currentView/categories").InnerText;
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/currentView/categories").InnerText = value;
            }
        }
        public static string KeytabsRadioMenuDefault
        {
            get
            {
                LoadData();
                // Direct read of keytabs; the text is returned exactly as stored.
                return _DOM.SelectSingleNode(@"/settings/currentView/keytabs").InnerText;
            }
            set 
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/currentView/keytabs").InnerText = value;
            }
        }


        public static int TimeCardSplitter
        {
            get
            {
                LoadData();
                // Both time card splitter values are stored as integer text, and each needs its
                // element to be present.
                return Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/timeCard/splitter").InnerText);
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/timeCard/splitter").InnerText = value.ToString();
            }
        }
        public static int TimeCardGridSplitter
        {
            get
            {
                LoadData();
                // Same direct integer read as TimeCardSplitter, from gridSplitter.
                return Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/timeCard/gridSplitter").InnerText);
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/timeCard/gridSplitter").InnerText = value.ToString();
            }
        }
        public static string TimeCardView
        {
            get
            {
                LoadData();
                // Stored as plain text. The setter calls ToString on a string, which gives back
                // the same text.
                return _DOM.SelectSingleNode(@"/settings/timeCard/view").InnerText;
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/timeCard/view").InnerText = value.ToString();
            }
        }

        // func: retrieve and store the week start date in an XML element
        public static DateTime TimeCardStart
        {
            get
            {
                LoadData();
                // Today's date with the time set to midnight is the fallback for any failure: a
                // missing element, which throws NullReferenceException, or text that
                // Convert.ToDateTime cannot parse under the current culture.
                DateTime d = DateTime.Now.Date;
                try
                {
                    d = Convert.ToDateTime( _DOM.SelectSingleNode(@"/settings/timeCard/start").InnerText );
                }
                catch { }
                return d;  // if there is an error this should work
            }
            set
            {
                LoadData();
                // Written as yyyy-MM-dd, a form that date parsing recognizes whatever the regional
                // day and month order is.
                _DOM.SelectSingleNode(@"/settings/timeCard/start").InnerText = value.ToString("yyyy-MM-dd");
            }
        }

        // func: retrieve and store the week end date in an XML element
        public static DateTime TimeCardEnd
        {
            get
            {
                LoadData();

                // Placeholder only; TryParse overwrites it whether it succeeds or fails.
                DateTime d = new DateTime(0);

                // Not guarded: a missing end element throws NullReferenceException here, unlike
                // TimeCardStart, which falls back to today.
                string settingsEndDateString = _DOM.SelectSingleNode(@"/settings/timeCard/end").InnerText;

                // Make sure that the date in the settings file is valid
                if (!DateTime.TryParse(settingsEndDateString, out d))
                {
                    // If it is invalid, set it correctly
                    d = TimeCardStart.AddDays( 7 );
                }
                // The fallback is not written back, so the file keeps its unparsable text. With
                // end text "abc" and a start read as a Monday, every read returns the following
                // Monday until the setter stores a real date.
                return d;
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/timeCard/end").InnerText = value.ToString( "yyyy-MM-dd" );
            }
        }

        public static DateTime BulkEntryStartDate
        {
            get
            {
                LoadData();
                // Same fallback scheme as TimeCardStart: today at midnight when the element is
                // missing or its text is unparsable.
                DateTime d = DateTime.Now.Date;
                try
                {
                    d = Convert.ToDateTime(_DOM.SelectSingleNode(@"/settings/bulkEntryStart").InnerText);
                }
                catch { }
                return d;  // if there is an error this should work
            }
            set
            {
                LoadData();
                try
                {
                    // Stored with DateTime.ToString(), which uses the current culture's date and
                    // time pattern rather than the yyyy-MM-dd form used by the time card dates.
                    // The getter parses it back under that same culture.
                    XML.UpdateNode(_DOM, @"/settings/bulkEntryStart", value.ToString());
                }
                catch
                {
                    DateTime.Now.ToString();
                }
            }
        }


        // func: retrieve and store the bulk entry stop date in an XML element
        public static DateTime BulkEntryStopDate
        {
            get
            {
                LoadData();
                // Mirrors BulkEntryStartDate: today at midnight whenever bulkEntryStop is missing
                // or cannot be parsed.
                DateTime d = DateTime.Now.Date;
                try
                {
                    d = Convert.ToDateTime(_DOM.SelectSingleNode(@"/settings/bulkEntryStop").InnerText);
                }
                catch { }
                return d;  // if there is an error this should work
            }
            set
            {
                LoadData();
                try
                {
                    // Written in the current culture's full date and time pattern, the same form
                    // as the bulk start date.
                    XML.UpdateNode(_DOM, @"/settings/bulkEntryStop", value.ToString());
                }
                catch
                {
                    DateTime.Now.ToString();
                }
            }
        }

        // func: retrieve and store snap date to week start bool 
        public static bool SnapDateToWeekStart
        {
            get
            {
                LoadData();
                // XML.GetNode receives the bool true as its default. Convert.ToBoolean handles
                // both a bool and "True" or "False" text, so it copes with whichever GetNode
                // returns.
                return Convert.ToBoolean(XML.GetNode(_DOM, @"/settings/timeCard/snapDate", true));
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/timeCard/snapDate", value.ToString());
            }
        }

        // show employees last name or first name in tree
        public static bool LastNameFirst
        {
            get
            {
                LoadData();
                // Direct read with no default; the element must exist and hold True or False text.
                return Convert.ToBoolean(_DOM.SelectSingleNode(@"/settings/currentView/lastNameFirst").InnerText);
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/currentView/lastNameFirst").InnerText = value.ToString();  
            }
        }

        // time display format
        public static TimeDisplayFormat TimeDisplayFormat
        {
            get
            {
                LoadData();
                // Case-insensitive enum parse of the stored name; text that matches no member
                // makes Enum.Parse throw ArgumentException.
                return (TimeDisplayFormat)TimeDisplayFormat.Parse(typeof(TimeDisplayFormat), _DOM.SelectSingleNode(@"/settings/timeDisplayFormat").InnerText, true);
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/timeDisplayFormat").InnerText = value.ToString();
            }
        }

        // can the inline grids be edited by the user
        public static bool AllowGridEdit
        {
            get
            {
                LoadData();
                // Direct boolean read; the allowGridEdit element must be present with True or
                // False text.
                return Convert.ToBoolean(_DOM.SelectSingleNode(@"/settings/allowGridEdit").InnerText);
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/allowGridEdit").InnerText = value.ToString();
            }
        }

        // hide the navigation window
        public static bool HideNavigationWindow
        {
            get
            {
                LoadData();
                // Direct boolean read under mainScreen; there is no fallback when the element is
                // missing.
                return Convert.ToBoolean(_DOM.SelectSingleNode(@"/settings/mainScreen/hideNavigationWindow").InnerText);
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/mainScreen/hideNavigationWindow").InnerText = value.ToString();
            }
        }

        // should the tasklist be shown on start up
        public static bool ShowTaskListOnStartUp
        {
            get
            {
                LoadData();
                // Direct boolean read under taskList; a missing element throws
                // NullReferenceException.
                return Convert.ToBoolean(_DOM.SelectSingleNode(@"/settings/taskList/showOnStartUp").InnerText);
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/taskList/showOnStartUp").InnerText = value.ToString();
            }
        }

        // show collection details screen width and height (size of window)
        public static Size SessionScreenSize
        {
            get
            {
                LoadData();
                // No fallback; both sessionScreen size elements must be present and hold integer
                // text.
                return new Size(Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/sessionScreen/size/width").InnerText),
                    Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/sessionScreen/size/height").InnerText));
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/sessionScreen/size/width").InnerText = value.Width.ToString();
                _DOM.SelectSingleNode(@"/settings/sessionScreen/size/height").InnerText = value.Height.ToString();
            }
        }

        // cost code set configuration editor screen width and height (size of window)
        public static Size CostCodeSetScreenSize
        {
            get
            {
                LoadData();
                // Each dimension has its own default, 560 wide and 350 high. The defaults are
                // passed as strings and converted with Convert.ToInt32 like any stored value.
                return new Size(Convert.ToInt32(XML.GetNode(_DOM, @"/settings/costCodeSetScreen/size/width", "560")),
                    Convert.ToInt32(XML.GetNode(_DOM, @"/settings/costCodeSetScreen/size/height", "350")));
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/costCodeSetScreen/size/width", value.Width.ToString());
                XML.UpdateNode(_DOM, @"/settings/costCodeSetScreen/size/height", value.Height.ToString());
            }
        }

        // should the cost code set configuration editor show Spanish text
        public static bool CostCodeSetShowSpanish
        {
            get
            {
                LoadData();
                // The default is the text "false", which Convert.ToBoolean parses in the same way
                // as a stored value.
                return Convert.ToBoolean(XML.GetNode(_DOM, @"/settings/costCodeSetScreen/showSpanish", "false"));
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/costCodeSetScreen/showSpanish", value.ToString());
            }
        }

        public static string JobsiteScreenSpliter
        {
            get
            {
                LoadData();
                // Kept as a single string; the default "150:150" holds two numbers joined by a
                // colon. Splitting and parsing them is left to the caller.
                return XML.GetNode(_DOM, @"/settings/jobsiteScreen/splitters", "150:150").ToString(); ;
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/jobsiteScreen/splitters", value);
            }
        }

        public static float ReportViewZoom
        {
            get 
            {
                LoadData();
                // Parsed with Convert.ToDecimal under the current culture and then narrowed to
                // float. With a period as the decimal separator, stored "1.25" gives 1.25f, and
                // the default "1" gives 1.0f.
                return (float)Convert.ToDecimal(XML.GetNode(_DOM, @"/settings/reportView/zoom" ,"1").ToString());
            }
            set 
            {
                LoadData();
                // float.ToString uses the current culture, so the stored separator matches what
                // the getter parses as long as the culture is the same between writing and
                // reading.
                XML.UpdateNode(_DOM, @"/settings/reportView/zoom", value.ToString());
            }
        }

        public static bool StartHotSync
        {
            get
            {
                LoadData();
                // The default false is passed as a bool, not as text.
                return Convert.ToBoolean(XML.GetNode(_DOM, @"/settings/process/startHotSync", false));
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/process/startHotSync", value.ToString());
            }
        }
 
        public static Size ReportViewScreenSize
        {
            get
            {
                LoadData();
                // Fallback of 700 by 400 for the report view when no width element exists.
                Size s = new Size(700, 400);
                if (_DOM.SelectSingleNode(@"/settings/reportView/size/width") != null)
                {
                    s = new Size(Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/reportView/size/width").InnerText), Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/reportView/size/height").InnerText));
                }
                return s;
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/reportView/size/width", value.Width.ToString());
                XML.UpdateNode(_DOM, @"/settings/reportView/size/height", value.Height.ToString());
            }
        }

        public static string TimeEntryLastActivity
        {
            get
            {
                LoadData();
                // An empty string is returned when the activity element is absent, so callers
                // never get null here.
                string ret = string.Empty;
                if (_DOM.SelectSingleNode(@"/settings/timeCard/activity") != null)
                {
                    ret = _DOM.SelectSingleNode(@"/settings/timeCard/activity").InnerText;
                }
                return ret;
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/timeCard/activity", value);
            }
        }

        public static bool ShowSearchBox
        {
            get 
            {
                LoadData();
                // Defaults to false through XML.GetNode; the stored text is "True" or "False" from
                // bool.ToString.
                return Convert.ToBoolean(XML.GetNode(_DOM, @"/settings/showSearchBox", false));
            }
            set 
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/showSearchBox", value.ToString());
            }
        }

        public static bool ShowDashboardOnStartup
        {
            get
            {
                LoadData();
                return Convert.ToBoolean(XML.GetNode(_DOM, @"/settings/dashboardOnStartup", true)); // add the node if it doesn't exist
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/dashboardOnStartup", value.ToString());
            }
        }
        public static bool GroupEmployeesByCategory
        {
            get
            {
                LoadData();
                return Convert.ToBoolean(XML.GetNode(_DOM, @"/settings/groupEmployeesByCategory", false)); // add the node if it doesn't exist
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/groupEmployeesByCategory", value.ToString());
            }
        }

        public static bool GroupSitesByCategory
        {
            get
            {
                LoadData();
                return Convert.ToBoolean(XML.GetNode(_DOM, @"/settings/groupSitesByCategory", false)); // add the node if it doesn't exist
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/groupSitesByCategory", value.ToString());
            }
        }


        public static bool UseFahrenheit
        {
            get
            {
                LoadData();
                // The default here is true, unlike most of the other display flags, which default
                // to false.
                return Convert.ToBoolean(XML.GetNode(_DOM, @"/settings/useFahrenheit", true)); // add the node if it doesn't exist
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/useFahrenheit", value.ToString());
            }
        }


        
// adjust raw screen dimensions
        public static Size AdjustRawScreenSize
        {
            get
            {
                LoadData();
                // Requires both adjustRawScreen size elements; there is no fallback size.
                return new Size(Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/adjustRawScreen/size/width").InnerText),
                    Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/adjustRawScreen/size/height").InnerText));
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/adjustRawScreen/size/width").InnerText = value.Width.ToString();
                _DOM.SelectSingleNode(@"/settings/adjustRawScreen/size/height").InnerText = value.Height.ToString();
            }
        }


        public static int SessionScreenSplit
        {
            get
            {
                LoadData();
                // Integer splitter position under sessionScreen; the element must already exist.
                return Convert.ToInt32(_DOM.SelectSingleNode(@"/settings/sessionScreen/split").InnerText);
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/sessionScreen/split").InnerText = value.ToString();
            }
        }

        public static string LastScreen
        {
            get
            {
                LoadData();
                // Name of the last screen, kept as stored text; the element must exist under
                // /settings/state.
                return _DOM.SelectSingleNode(@"/settings/state/lastScreen").InnerText;
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/state/lastScreen").InnerText = value.ToString();
            }
        }

        public static bool DisplayNotes
        {
            get
            {
                LoadData();
                // Direct boolean read; displayNotes must be present with True or False text.
                return Convert.ToBoolean(_DOM.SelectSingleNode(@"/settings/displayNotes").InnerText);
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/displayNotes").InnerText = value.ToString();
            }
        }
        /// <summary>
        /// Returns the trimmed state text saved for a screen id, or an empty string when no screen
        /// element has that id. An element with id "jobs" and text " a:b " gives "a:b".
        /// </summary>
        public static string StateGet(string screen)
        {
            LoadData();
            string ret = string.Empty;

            XmlNode node = FindScreenNode(screen);
            if (node != null)
            {
                // Trimming here matches the trim on write, so surrounding whitespace never reaches
                // callers.
                ret = node.InnerText.Trim();
            }
            return ret;
        }

        /// <summary>
        /// Stores the trimmed state under the screen's element, creating the element when it is
        /// missing, and then saves the whole file. Unlike the property setters, each call is
        /// written to disk at once, together with any other pending changes.
        /// </summary>
        public static void StateSet(string screen, string state)
        {
            LoadData();
            XmlNode node = FindScreenNode(screen);
            if (node != null)
            {
                // Overwrites the text of the first matching element; later duplicates, if any, are
                // left as they are.
                node.InnerText = state.Trim();
            }
            else
            {
                node = _DOM.CreateNode(XmlNodeType.Element, @"screen", "");
                // A null state throws NullReferenceException at Trim in either branch, before the
                // document is changed.
                node.InnerText = state.Trim();
                // The id attribute is created empty, appended, and then given the screen name;
                // FindScreenNode later compares against this value.
                node.Attributes.Append(_DOM.CreateAttribute(@"id"));
                node.Attributes[@"id"].Value = screen;

                // The screens container must already exist. If it does not, SelectSingleNode
                // returns null and AppendChild throws, leaving the new element unattached.
                _DOM.SelectSingleNode(@"/settings/state/screens").AppendChild(node);
            }

            // Persists at once through Save, so IO and access errors are swallowed here as well.
            Save();
        }

        public static bool GPSUnitsInMiles
        {
            get
            {
                LoadData();
                return Convert.ToBoolean(XML.GetNode(_DOM, @"/settings/GPS/miles", true)); // add the node if it doesn't exist
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/GPS/miles", value.ToString());
            }
        }


        public static bool UseVKDAdvanced
        {
            get
            {
                LoadData();
                return Convert.ToBoolean(XML.GetNode(_DOM, @"/settings/VKD/advanced", false)); // add the node if it doesn't exist
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/VKD/advanced", value.ToString());
            }
        }

        public static int TimeEntryWarning
        {
            get
            {
                LoadData();
                // The default 8 is passed as an integer and converted with Convert.ToInt32.
                return Convert.ToInt32(XML.GetNode(_DOM, @"/settings/timeEntryWarning",  8)); // add the node if it doesn't exist
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/timeEntryWarning", value.ToString());
            }
        }


        public static string CollectionDetailsFilter
        {
            get
            {
                LoadData();
                // Defaults to "All" through XML.GetNode; the value is kept as free text.
                return XML.GetNode(_DOM, @"/settings/sessionScreen/filter" ,"All").ToString();// add the node if it doesn't exist
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/sessionScreen/filter", value.ToString());
            }
        }




        // ---------------------------------------
        // ------ data from the Export screen------
        // ---------------------------------------
        // should export policies that have errors?
        public static bool ExportErrorOnPolicies
        {
            get
            {
                LoadData();
                return Convert.ToBoolean(XML.GetNode(_DOM, @"/settings/AccountLinx/exportErrorOnPolicies", true)); // add the node if it doesn't exist
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/AccountLinx/exportErrorOnPolicies", value.ToString());
            }
        }

        // filename of exported file
        public static string ExportFileName
        {
            get
            {
                LoadData();
                // Convert.ToString converts the object that GetNode returns; the other text export
                // settings below use the same pattern.
                return Convert.ToString(XML.GetNode(_DOM, @"/settings/AccountLinx/exportFileName", ""));
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/AccountLinx/exportFileName", value.ToString());            }
        }

        
        // selected export method
        public static string ExportMethod
        {
            get
            {
                LoadData();
                return Convert.ToString(XML.GetNode(_DOM, @"/settings/AccountLinx/exportMethod", ""));
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/AccountLinx/exportMethod", value.ToString());
            }
        }

        // directory of the export methods
        public static string ExportMethodsDirectory
        {
            get
            {
                LoadData();
                return Convert.ToString(XML.GetNode(_DOM, @"/settings/AccountLinx/exportMethodsDirectory", ""));
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/AccountLinx/exportMethodsDirectory", value.ToString());
            }
        }

        // export path to export file
        public static string ExportPath
        {
            get
            {
                LoadData();
                return Convert.ToString(XML.GetNode(_DOM, @"/settings/AccountLinx/exportPath", ""));            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/AccountLinx/exportPath", value.ToString());
            }
        }

        // if using Export methods, retain the ID of the selected export method record
        public static Guid ExportMethodID
        {
            get
            {
                LoadData();
                // new Guid(string) throws FormatException if the stored text is not a GUID in a
                // recognized format. The setter writes the default hyphenated form, which it
                // accepts.
                return new Guid(Convert.ToString(XML.GetNode(_DOM, @"/settings/AccountLinx/exportMethodID", "00000000-0000-0000-0000-000000000000"))); 
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/AccountLinx/exportMethodID", value.ToString());
            }
        }

        // incremental export?
        public static int ExportIncrement
        {
            get
            {
                LoadData();
                // Stored as integer text, with a default of 1.
                return Convert.ToInt32(XML.GetNode(_DOM, @"/settings/AccountLinx/exportIncrement", 1));
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/AccountLinx/exportIncrement", value.ToString());
            }
        }

        // start date for export date range
        public static DateTime ExportStartDate
        {
            get
            {
                LoadData();
                // Both the default text and any stored value are parsed by Convert.ToDateTime
                // under the current culture.
                return Convert.ToDateTime(XML.GetNode(_DOM, @"/settings/AccountLinx/exportStartDate", "1/1/1900")); 
            }
            set
            {
                LoadData();
                // Written with the culture's default date and time pattern, so the getter reads it
                // back as long as the culture has not changed.
                XML.UpdateNode(_DOM, @"/settings/AccountLinx/exportStartDate", value.ToString());
            }
        }

        // end date for export date range
        public static DateTime ExportEndDate
        {
            get
            {
                LoadData();
                // Same culture-based parse and default pattern as ExportStartDate.
                return Convert.ToDateTime(XML.GetNode(_DOM, @"/settings/AccountLinx/exportEndDate", "1/1/1900")); 
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/AccountLinx/exportEndDate", value.ToString());
            }
        }

        // should filename of exported file be custom?
        public static bool ExportCustomFileName
        {
            get
            {
                LoadData();
                return Convert.ToBoolean(XML.GetNode(_DOM, @"/settings/AccountLinx/exportCustomFilename", false)); // add the node if it doesn't exist
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/AccountLinx/exportCustomFilename", value.ToString());
            }
        }

        // indicates if user is doing first export after have done upgrade from older version
        public static int ExportUserSettingsUpgrade
        {
            get
            {
                LoadData();
                // Integer flag with a default of 0 when the element is absent.
                return Convert.ToInt32(XML.GetNode(_DOM, @"/settings/AccountLinx/exportUserSettingsUpgrade", 0));
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/AccountLinx/exportUserSettingsUpgrade", value.ToString());
            }
        }



        
        // export list splitter
        public static int ExportSplitter
        {
            get
            {
                LoadData();
                // Splitter position with a default of 450.
                return Convert.ToInt32(XML.GetNode(_DOM, @"/settings/AccountLinx/exportSplitter", 450));
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/AccountLinx/exportSplitter", value.ToString());
            }
        }


        // export form screen size
        public static Size ExportFormSize
        {
            get
            {
                LoadData();
                // Each dimension is looked up separately with its own default, 1000 and 600.
                return new Size(Convert.ToInt32(XML.GetNode(_DOM, @"/settings/AccountLinx/exportFormSize/width", 1000)),
                                Convert.ToInt32(XML.GetNode(_DOM, @"/settings/AccountLinx/exportFormSize/hight", 600)));
            }
            set
            {
                LoadData();
                // The height is kept under the element named hight. The getter and setter use the
                // same path, so a saved height is read back.
                XML.UpdateNode(_DOM, @"/settings/AccountLinx/exportFormSize/width", value.Width.ToString());
                XML.UpdateNode(_DOM, @"/settings/AccountLinx/exportFormSize/hight", value.Height.ToString());
            }
        }


        // export menu screen split
        public static int ExportMenuSplit
        {
            get
            {
                LoadData();
                // Split position with a default of 445.
                return Convert.ToInt32(XML.GetNode(_DOM, @"/settings/AccountLinx/exportMenuSplit", 445));
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/AccountLinx/exportMenuSplit", value.ToString());
            }
        }


// ---------------------------------------
// ------ data from the mapsummit screen------
// ---------------------------------------
        // should the screen be maximized?
        public static bool MapSummitIsMaximized
        {
            get
            {
                LoadData();
                return Convert.ToBoolean(XML.GetNode(_DOM, @"/settings/MapSummit/maximized", false)); // add the node if it doesn't exist
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/MapSummit/maximized", value.ToString());
            }
        }


        // maps summit screen size
        public static Size MapSummitScreenSize
        {
            get
            {
                LoadData();
                // MapSummit size defaults are 1000 by 600, and each dimension is looked up
                // separately.
                return new Size(Convert.ToInt32(XML.GetNode(_DOM, @"/settings/MapSummit/size/width", 1000)),
                                Convert.ToInt32(XML.GetNode(_DOM, @"/settings/MapSummit/size/height", 600)));

            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/MapSummit/size/width", value.Width.ToString());
                XML.UpdateNode(_DOM, @"/settings/MapSummit/size/height", value.Height.ToString());
            }
        }


        // maps summit info panel width
        public static int MapSummitInfoPanelWidth
        {
            get
            {
                LoadData();
                // Panel width defaults to 260.
                return Convert.ToInt32(XML.GetNode(_DOM, @"/settings/MapSummit/panelsize", 260));
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/MapSummit/panelsize", value.ToString());
            }
        }

        // maps summit screen Site Tab VScrollBar Height
        public static int MapSummitSiteTabHeight
        {
            get
            {
                LoadData();
                // Defaults to 365, the same default as the employee tab height.
                return Convert.ToInt32(XML.GetNode(_DOM, @"/settings/MapSummit/siteTabHeight", 365));
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/MapSummit/siteTabHeight", value.ToString());
            }
        }

        // maps summit screen Employee Tab VScrollBar Height
        public static int MapSummitEmployeeTabHeight
        {
            get
            {
                LoadData();
                return Convert.ToInt32(XML.GetNode(_DOM, @"/settings/MapSummit/employeeTabHeight", 365));
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/MapSummit/employeeTabHeight", value.ToString());
            }
        }


        // maps summit screen - current Map Style to use
        public static string MapSummitMapStyle
        {
            get
            {
                LoadData();
                // Stored and returned as text without any validation against a list of styles.
                return Convert.ToString(XML.GetNode(_DOM, @"/settings/MapSummit/mapStyle", "r"));
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/MapSummit/mapStyle", value.ToString());
            }
        }



// ---------------------------------------
// ------ data from the Collection Details ------
// ---------------------------------------

        // Splitter distance between stats window and main screen
        public static int CollectionDetailsMainSplitterDistance
        {
            get
            {
                LoadData();
                // GetNode's result is turned into text before Convert.ToInt32, so a numeric
                // default and a string default parse the same way; the default is 0.
                return Convert.ToInt32((XML.GetNode(_DOM, @"/settings/collectionDetails/mainSplitterDistance", 0)).ToString());
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/collectionDetails/mainSplitterDistance", value.ToString());
            }
        }

        // collection details screen size
        public static Size CollectionDetailsScreenSize
        {
            get
            {
                LoadData();
                // Defaults of "0" give a 0 by 0 size when the elements are absent.
                return new Size(Convert.ToInt32((XML.GetNode(_DOM, @"/settings/collectionDetails/size/width", "0")).ToString()),
                                Convert.ToInt32((XML.GetNode(_DOM, @"/settings/collectionDetails/size/height", "0")).ToString()));
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/collectionDetails/size/width", value.Width.ToString());
                XML.UpdateNode(_DOM, @"/settings/collectionDetails/size/height", value.Height.ToString());
            }
        }


        // Last sync days the user selected on collection details screen
        public static string CollectionDetailsLastSyncDays
        {
            get
            {
                LoadData();
                // Returned as the stored text, without any parsing.
                return (XML.GetNode(_DOM, @"/settings/collectionDetails/lastSyncDays", string.Empty)).ToString();
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/collectionDetails/lastSyncDays", value);
            }
        }


        // Query days the user selected on collection details screen
        public static string CollectionDetailsSelectionDays
        {
            get
            {
                LoadData();
                // Same handling as CollectionDetailsLastSyncDays, but for selectionDays.
                return (XML.GetNode(_DOM, @"/settings/collectionDetails/selectionDays", string.Empty)).ToString();
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/collectionDetails/selectionDays", value);
            }
        }



// ---------------------------------------
// ------ data from the UDFDefinitions screen------
// ---------------------------------------


        // UDF definitions screen size
        public static Size UDFDefinitionsScreenSize
        {
            get
            {
                LoadData();
                // Defaults of "0" give a 0 by 0 size when the elements are absent.
                return new Size(Convert.ToInt32((XML.GetNode(_DOM, @"/settings/UDFDefinitions/size/width", "0")).ToString()),
                                Convert.ToInt32((XML.GetNode(_DOM, @"/settings/UDFDefinitions/size/height", "0")).ToString()));
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/UDFDefinitions/size/width", value.Width.ToString());
                XML.UpdateNode(_DOM, @"/settings/UDFDefinitions/size/height", value.Height.ToString());
            }
        }




// ---------------------------------------
// ------ data from the UDFDefinition screen------
// ---------------------------------------


        // UDF definition screen size
        public static Size UDFDefinitionScreenSize
        {
            get
            {
                LoadData();
                // Same 0 by 0 default pattern as the UDFDefinitions screen.
                return new Size(Convert.ToInt32((XML.GetNode(_DOM, @"/settings/UDFDefinition/size/width", "0")).ToString()),
                                Convert.ToInt32((XML.GetNode(_DOM, @"/settings/UDFDefinition/size/height", "0")).ToString()));
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/UDFDefinition/size/width", value.Width.ToString());
                XML.UpdateNode(_DOM, @"/settings/UDFDefinition/size/height", value.Height.ToString());
            }
        }



        // start of AwaTimeCardScreen settings

        // func: retrieve and store the week start date in an XML element
        public static DateTime AwaTimeCardsStart
        {
            get
            {
                LoadData();
                // Same fallback as TimeCardStart, today at midnight, but reading the awaTimeCards
                // section.
                DateTime d = DateTime.Now.Date;
                try
                {
                    d = Convert.ToDateTime(_DOM.SelectSingleNode(@"/settings/awaTimeCards/start").InnerText);
                }
                catch { }
                return d;  // if there is an error this should work
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/awaTimeCards/start").InnerText = value.ToString("yyyy-MM-dd");
            }
        }

        // func: retrieve and store the week end date in an XML element
        public static DateTime AwaTimeCardsEnd
        {
            get
            {
                LoadData();

                // A missing end element throws inside the try block, is caught, and leaves this
                // zero-tick value, DateTime.MinValue, as the result.
                DateTime d = new DateTime(0);

                try
                {

                    string settingsEndDateString = _DOM.SelectSingleNode(@"/settings/awaTimeCards/end").InnerText;

                    // Make sure that the date in the settings file is valid
                    if (!DateTime.TryParse(settingsEndDateString, out d))
                    {
                        // If it is invalid, set it correctly
                        d = TimeCardStart.AddDays(7);
                    }
                }
                catch
                {
                }
                return d;
            }
            set
            {
                LoadData();
                _DOM.SelectSingleNode(@"/settings/awaTimeCards/end").InnerText = value.ToString("yyyy-MM-dd");
            }
        }



        public static int AwaTimeCardsSplitterDistance
        {
            get
            {
                LoadData();
                // Integer splitter distance with a default of 0.
                return Convert.ToInt32((XML.GetNode(_DOM, @"/settings/awaTimeCards/splitterDistance", 0)).ToString());
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/awaTimeCards/splitterDistance", value.ToString());
            }
        }

        // awtimecards details screen size
        public static Size AwaTimeCardsScreenSize
        {
            get
            {
                LoadData();
                // Defaults of "0" give a 0 by 0 size when the elements are absent.
                return new Size(Convert.ToInt32((XML.GetNode(_DOM, @"/settings/awaTimeCards/size/width", "0")).ToString()),
                                Convert.ToInt32((XML.GetNode(_DOM, @"/settings/awaTimeCards/size/height", "0")).ToString()));
            }
            set
            {
                LoadData();
                XML.UpdateNode(_DOM, @"/settings/awaTimeCards/size/width", value.Width.ToString());
                XML.UpdateNode(_DOM, @"/settings/awaTimeCards/size/height", value.Height.ToString());
            }
        }

        #endregion
    }
}
