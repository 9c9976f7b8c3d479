/*
 * Supplies the configurable words shown for sites, employees, activities and equipment, and swaps
 * $tag$ placeholders in text for those words. LoadData reads the Settings rows once into static
 * fields, HTML-encoding each value. If no connection string is set or the query throws, it falls
 * back to built-in defaults. Every accessor calls LoadData first, so no separate setup call is
 * needed. The string and DataTable rewriters, the per-entity replacement methods and the
 * ICustomFormatter "DN:" format all read the same cached fields. A separate cache holds the
 * EntityIDDisplay setting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using System.Linq.Expressions;
using garsaTra.DataLayer;
using garsaTra.EntityFramework.Entities;
using Settings = garsaTra.EntityFramework.Entities.Settings;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.EntityFramework.Interfaces;
using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra.EntityFramework {
    /// <summary>
    /// Mixes static helpers with instance members for IEntityDisplayNames and composite formatting.
    /// Instances hold no state of their own, so every instance reads the same static cache.
    /// </summary>
    public class EntityDisplayNames : IFormatProvider, ICustomFormatter, IEntityDisplayNames {

        #region Default Display Name Variables

        /// <summary>
        /// _site also serves as the loaded flag. LoadData reloads while its length is zero, so an
        /// empty stored SiteSingular value makes the settings query run again on each call.
        /// </summary>
        private static string _site = string.Empty;
        private static string _sitePlural = string.Empty;
        private static string _employee = string.Empty;
        private static string _employeePlural = string.Empty;
        private static string _activity = string.Empty;
        private static string _activityPlural = string.Empty;
        private static string _equipment = string.Empty;
        private static string _equipmentPlural = string.Empty;

        #endregion

        #region META Tags

        // <-- Translate to the format $field$
        private const string _siteMETATag = "$site$";
        /// <summary>
        /// Each entity has four tags. Lower-case tags are replaced with the lower-cased display
        /// name, and capitalised tags with the name as stored. For example, a setting of "Job Site"
        /// turns "$site$" into "job site" and "$Site$" into "Job Site".
        /// </summary>
        private const string _sitePluralMETATag = "$sites$";
        private const string _SiteMETATag = "$Site$";
        private const string _SitePluralMETATag = "$Sites$";

        private const string _employeeMETATag = "$employee$";
        private const string _employeePluralMETATag = "$employees$";
        private const string _EmployeeMETATag = "$Employee$";
        private const string _EmployeePluralMETATag = "$Employees$";

        private const string _activityMETATag = "$activity$";
        private const string _activityPluralMETATag = "$activities$";
        private const string _ActivityMETATag = "$Activity$";
        private const string _ActivityPluralMETATag = "$Activities$";

        private const string _equipmentMETATag = "$equipment$";
        private const string _equipmentPluralMETATag = "$equipment$";
        private const string _EquipmentMETATag = "$Equipment$";
        private const string _EquipmentPluralMETATag = "$Equipment$";

        #endregion

        #region Private Methods

        /// <summary>
        /// Takes the first setting whose Name matches exactly, comparing case-sensitively, and
        /// HTML-encodes its value. When no row matches, it returns the encoded default, so later
        /// duplicate rows are ignored.
        /// </summary>
        private static string GetSettingValue(List<Settings> settings, string settingName, string defaultValue) {
            var tReturn = HttpUtility.HtmlEncode(defaultValue);
            var tSetting = settings.FirstOrDefault(s => s.Name == settingName);
            if (tSetting != null) {
                tReturn = HttpUtility.HtmlEncode(tSetting.Value);
            }
            return tReturn;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Only runs while _site is empty. After the first successful fill, the cached names are
        /// reused for the life of the process.
        /// </summary>
        private static void LoadData() {
            if (_site.Length == 0) {
                var loadedFromSettings = false;
                try {
                    // With a blank application connection string, no query is attempted and the
                    // hard-coded names below are used.
                    if (Connections.Application.Trim().Length > 0) {
                        using (var qr = new QueryRepository.QueryRepository()) {
                            // All settings rows are fetched in one query and then searched in
                            // memory, once per name.
                            var allSettings = qr.GetAll<Settings>().ToList();
                            _site = GetSettingValue(allSettings, "SiteSingular", "Location");
                            _sitePlural = GetSettingValue(allSettings, "SitePlural", "Locations");
                            _employee = GetSettingValue(allSettings, "EmployeeSingular", "Employee");
                            _employeePlural = GetSettingValue(allSettings, "EmployeePlural", "Employees");
                            _activity = GetSettingValue(allSettings, "ActivitySingular", "Cost Code");
                            _activityPlural = GetSettingValue(allSettings, "ActivityPlural", "Cost Codes");
                            _equipment = GetSettingValue(allSettings, "EquipmentSingular", "Equipment");
                            _equipmentPlural = GetSettingValue(allSettings, "EquipmentPlural", "Equipment");
                            loadedFromSettings = true;
                        }
                    }
                } catch {
                    loadedFromSettings = false;
                }
                // All eight fields are overwritten here, so an exception partway through the
                // assignments above leaves no mix of stored and default names.
                if (!loadedFromSettings) {
                    _site = "Location";
                    _sitePlural = "Locations";
                    _employee = "Employee";
                    _employeePlural = "Employees";
                    _activity = "Cost Code";
                    _activityPlural = "Cost Codes";
                    _equipment = "Equipment";
                    _equipmentPlural = "Equipment";
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Rewrites, in place, every cell of each column whose type name is String, by passing it
        /// through the string overload. Other columns are untouched. A DBNull cell in a string
        /// column ends up as the empty string, because DBNull.ToString() returns "".
        /// </summary>
        public static void UpdateAnyDisplayName(DataTable dt) {
            foreach (DataRow mRow in dt.Rows) {
                foreach (DataColumn mColumn in dt.Columns) {
                    if (mColumn.DataType.Name == typeof(String).Name) {
                        mRow[mColumn] = UpdateAnyDisplayName(mRow[mColumn].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Tests the original input for each tag and, when a tag is present, passes the running
        /// result to that entity's replacement method, so several entities can be substituted in
        /// one string. With the default names, "$Employees$ at $site$" becomes "Employees at
        /// location".
        /// </summary>
        public static string UpdateAnyDisplayName(string searchString) {
            string tReturn = searchString;

            // The presence test ignores case, but the replacement matches only the two exact
            // spellings. So "$SITE$" passes this test yet stays unchanged.
            if (searchString.IndexOf(EntityDisplayNames._siteMETATag, StringComparison.CurrentCultureIgnoreCase) != -1) {
                tReturn = SiteDisplayName(false, tReturn);
            }

            if (searchString.IndexOf(EntityDisplayNames._sitePluralMETATag, StringComparison.CurrentCultureIgnoreCase) != -1) {
                tReturn = SiteDisplayName(true, tReturn);
            }

            if (searchString.IndexOf(EntityDisplayNames._employeeMETATag, StringComparison.CurrentCultureIgnoreCase) != -1) {
                tReturn = EmployeeDisplayName(false, tReturn);
            }

            if (searchString.IndexOf(EntityDisplayNames._employeePluralMETATag, StringComparison.CurrentCultureIgnoreCase) != -1) {
                tReturn = EmployeeDisplayName(true, tReturn);
            }

            if (searchString.IndexOf(EntityDisplayNames._activityMETATag, StringComparison.CurrentCultureIgnoreCase) != -1) {
                tReturn = ActivityDisplayName(false, tReturn);
            }

            if (searchString.IndexOf(EntityDisplayNames._activityPluralMETATag, StringComparison.CurrentCultureIgnoreCase) != -1) {
                tReturn = ActivityDisplayName(true, tReturn);
            }

            if (searchString.IndexOf(EntityDisplayNames._equipmentMETATag, StringComparison.CurrentCultureIgnoreCase) != -1) {
                tReturn = EquipmentDisplayName(false, tReturn);
            }

            if (searchString.IndexOf(EntityDisplayNames._equipmentMETATag, StringComparison.CurrentCultureIgnoreCase) != -1) {
                tReturn = EquipmentDisplayName(true, tReturn);
            }

            return tReturn;
        }

        public static string SiteDisplayName() {
            return SiteDisplayName(false);
        }

        /// <summary>
        /// Returns the cached name in its stored case, already HTML-encoded by LoadData.
        /// </summary>
        public static string SiteDisplayName(bool plural) {
            LoadData();
            if (plural) {
                return _sitePlural;
            } else {
                return _site;
            }
        }

        public static string SiteDisplayName(string searchString)
        {
            return SiteDisplayName(false, searchString);
        }

        /// <summary>
        /// First replaces the lower-case tag with the lower-cased name, then the capitalised tag
        /// with the name as stored. Only the tag pair for the requested number is touched, so
        /// "$sites$" survives a singular call.
        /// </summary>
        public static string SiteDisplayName(bool plural, string searchString) {
            LoadData();
            return searchString.
                Replace(!plural ? _siteMETATag : _sitePluralMETATag, !plural ? _site.ToLower() : _sitePlural.ToLower()).
                Replace(!plural ? _SiteMETATag : _SitePluralMETATag, !plural ? _site : _sitePlural);
        }

        public static string EmployeeDisplayName() {
            return EmployeeDisplayName(false);
        }

        public static string EmployeeDisplayName(bool plural) {
            LoadData();
            if (plural) {
                return _employeePlural;
            } else {
                return _employee;
            }
        }

        public static string EmployeeDisplayName(string searchString)
        {
            return EmployeeDisplayName(false, searchString);
        }

        /// <summary>
        /// Uses the same two-step replacement as the site version, over the employee tags.
        /// </summary>
        public static string EmployeeDisplayName(bool plural, string searchString)
        {
            LoadData();
            return searchString.
                Replace(!plural ? _employeeMETATag : _employeePluralMETATag, !plural ? _employee.ToLower() : _employeePlural.ToLower()).
                Replace(!plural ? _EmployeeMETATag : _EmployeePluralMETATag, !plural ? _employee : _employeePlural);
        }

        public static string ActivityDisplayName() {
            return ActivityDisplayName(false);
        }

        public static string ActivityDisplayName(bool plural) {
            LoadData();
            if (plural) {
                return _activityPlural;
            } else {
                return _activity;
            }
        }

        public static string ActivityDisplayName(string searchString)
        {
            return ActivityDisplayName(false, searchString);
        }

        /// <summary>
        /// Uses the same two-step replacement as the site version, over the activity tags.
        /// </summary>
        public static string ActivityDisplayName(bool plural, string searchString) {
            LoadData();
            return searchString.
                Replace(!plural ? _activityMETATag : _activityPluralMETATag, !plural ? _activity.ToLower() : _activityPlural.ToLower()).
                Replace(!plural ? _ActivityMETATag : _ActivityPluralMETATag, !plural ? _activity : _activityPlural);
        }

        public static string EquipmentDisplayName() {
            return EquipmentDisplayName(false);
        }

        public static string EquipmentDisplayName(bool plural) {
            LoadData();
            if (plural) {
                return _equipmentPlural;
            } else {
                return _equipment;
            }
        }

        public static string EquipmentDisplayName(string searchString)
        {
            return EquipmentDisplayName(false, searchString);
        }

        public static string EquipmentDisplayName(bool plural, string searchString)
        {
            LoadData();
            return searchString.
                Replace(!plural ? _equipmentMETATag : _equipmentPluralMETATag, !plural ? _equipment.ToLower() : _equipmentPlural.ToLower()).
                Replace(!plural ? _EquipmentMETATag : _EquipmentPluralMETATag, !plural ? _equipment : _equipmentPlural);
        }

        /// <summary>
        /// These captions are fixed and are not read from settings.
        /// </summary>
        public static string FieldChooserMenuText {
            get {
                return "Select Columns...";
            }
        }
        public static string FieldChooserCaption {
            get {
                return "Select Columns";
            }
        }

        #endregion

        #region IFormatProvider Members

        /// <summary>
        /// Returns this instance only when asked for ICustomFormatter, which lets
        /// string.Format(provider, ...) send each placeholder through Format below.
        /// </summary>
        public object GetFormat(Type formatType) {
            if (formatType == typeof(ICustomFormatter))
                return this;
            return null;
        }

        /// <summary>
        /// Handles placeholders whose format starts with "DN:". Any other format is applied
        /// normally, and IFormattable arguments receive the same format and provider.
        /// </summary>
        public string Format(string format, object arg, IFormatProvider formatProvider) {
            // A placeholder with no format, such as {0}, gets default formatting.
            if (format == null) return string.Format("{0}", arg);
            if (!format.StartsWith("DN:")) {
                IFormattable formattable = arg as IFormattable;
                if (formattable != null) {
                    return formattable.ToString(format, formatProvider);
                }

                return arg != null ? arg.ToString() : string.Empty;
            }

            // After "DN:", each letter is read case-insensitively. S, E or A picks the entity, the
            // last one wins, and employee is the default. P asks for the plural, L for lower case,
            // and other characters are ignored. With default names, {0:DN:sp} yields "Locations"
            // and {0:DN:AL} yields "cost code". The argument itself is not used.
            var tPlural = false;
            var tLowerCase = false;
            var tType = 'E';
            var tSettings = format.Trim().Substring(3).Trim().ToUpper().ToCharArray();
            for (var i = 0; i < tSettings.Length; i++) {
                switch (tSettings[i]) {
                    case 'S':
                    case 'E':
                    case 'A':
                        tType = tSettings[i];
                        break;
                    case 'P':
                        tPlural = true;
                        break;
                    case 'L':
                        tLowerCase = true;
                        break;
                }
            }

            var tReturn = string.Empty;
            switch (tType) {
                case 'E':
                    tReturn = EmployeeDisplayName(tPlural);
                    break;
                case 'A':
                    tReturn = ActivityDisplayName(tPlural);
                    break;
                case 'S':
                    tReturn = SiteDisplayName(tPlural);
                    break;
            }

            if (tLowerCase) {
                tReturn = tReturn.ToLower();
            }

            return tReturn;
        }

        /// <summary>
        /// Instance entry point for IEntityDisplayNames callers, delegating to the static string
        /// overload.
        /// </summary>
        public string ReplaceWithDisplayNames(string searchString) {
            return UpdateAnyDisplayName(searchString);
        }

        /// <summary>
        /// Turns site names back into tags, covering site only. The stored singular becomes
        /// "$Site$" and its lower-cased form "$site$", then the same is done for the plural, in
        /// that order.
        /// </summary>
        public string ReplaceWithMETATags(string searchString) {
            LoadData();
            return searchString.Replace(_site, _SiteMETATag).Replace(_site.ToLower(), _siteMETATag).
                    Replace(_sitePlural, _SitePluralMETATag).Replace(_sitePlural.ToLower(), _sitePluralMETATag);
        }
        #endregion



        private static bool _alreadyChecked_IDDisplaySetting = false;
        private static EntityIDDisplay _iDDisplaySetting = EntityIDDisplay.None;
        public static bool Recheck_IDDisplay = false;
        /// <summary>
        /// The first call, or any call with ReCheck true, reads the "EntityIDDisplay" setting and
        /// parses it by enum name. If the row is missing, its null value makes Enum.Parse throw.
        /// Any failure is logged and the previous value is kept, which is None before any
        /// successful read.
        /// </summary>
        public static EntityIDDisplay IDDisplaySetting(bool ReCheck = false) {
            if (!_alreadyChecked_IDDisplaySetting | ReCheck ) {
                try {
                    using (var qr = new garsaTra.EntityFramework.QueryRepository.QueryRepository()) {
                        _iDDisplaySetting = 
                            (EntityIDDisplay)Enum.Parse(typeof(EntityIDDisplay),
                            qr.GetAll<Settings>(s => s.Name == "EntityIDDisplay").Select(s => s.Value).FirstOrDefault());

                    }
                } catch (Exception ex) {
                    Log.Error(string.Empty, ex);
                }

                // The flag is set even after a failure, so later calls return the cached value
                // without querying unless ReCheck is passed.
                _alreadyChecked_IDDisplaySetting = true;
            }
            return _iDDisplaySetting;
        }

    }
}
