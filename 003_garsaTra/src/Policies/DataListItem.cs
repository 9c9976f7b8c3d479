/*
 * A plain holder for an ID, a policy-group-policy ID and display text set at construction, each
 * exposed as a read-write property that logs every access. ToString returns the display text, so
 * anything that formats an item as a string shows that text rather than the ID.
 */
using garsaTra.Logging;

namespace garsaTra.Policies
{
    public class DataListItem
    {
        string _ID = string.Empty;
        string _display = string.Empty;
        string _policyGroupPolicyID = string.Empty;
        /// <summary>
        /// Arguments are stored as given, with no checks; nulls are kept, and ToString would then
        /// return null.
        /// </summary>
        public DataListItem(string ID, string PolicyGroupPolicyID, string Display)
        {
            garsaTra.Logging.Log.Verbose("DataListItem Constructor, ID: {0}, PolicyGroupPolicyID: {1}, Display:{2}", ID, PolicyGroupPolicyID, Display);
            _ID = ID;
            _display = Display;
            _policyGroupPolicyID = PolicyGroupPolicyID;
        }

        /// <summary>
        /// Setting ID does not change Display, so the two can drift apart after construction.
        /// </summary>
        public string ID
        {
            get
            {
                garsaTra.Logging.Log.Information("DataListItem Get ID: " + _ID);
                return _ID;
            }
            set
            {
                garsaTra.Logging.Log.Information("DataListItem Set ID: " + value);
                _ID = value;
            }
        }

        public string PolicyGroupPolicyID
        {
            get
            {
                garsaTra.Logging.Log.Information("DataListItem Get PolicyGroupPolicyID: " + _ID);
                return _policyGroupPolicyID;
            }
            set
            {
                garsaTra.Logging.Log.Information("DataListItem Set PolicyGroupPolicyID: " + value);
                _policyGroupPolicyID = value;
            }
        }

        public string Display
        {
            get
            {
                garsaTra.Logging.Log.Information("DataListItem Get Display: " + _ID);
                return _display;
            }
            set
            {
                garsaTra.Logging.Log.Information("DataListItem Set Display: " + value);
                _display = value;
            }
        }

        /// <summary>
        /// Each call writes a Verbose log entry before returning the display text.
        /// </summary>
        public override string ToString()
        {
            garsaTra.Logging.Log.Verbose("DataListItem ToString: " + _display);
            return _display;
        }

    }
}
