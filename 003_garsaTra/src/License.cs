using System;
using System.Xml;
using garsaTra.DataLayer;

namespace garsaTra
{
	public class License : IDisposable
	{
		#region Constructor

		public License()
		{	
		}
		#endregion Constructor

		#region Business Methods

		/// <summary>
		/// Part of every stored hash, so changing it makes Valid fail for all seats already saved.
		/// </summary>
		private static string _key = "LICENSE-HASH-KEY-PLACEHOLDER";

        public static void Count(string application, out int used, out int total)
		{
		    var l = new garsaTra.DataLayer.License();
		    l.Count(application, out used, out total);
		    l = null;
		    // The starter edition is always capped at one seat, whatever the data layer counts.
		    if (application.Equals(LicenseLimitation.StaterEditionAppName, StringComparison.CurrentCultureIgnoreCase))
		    {
		        total = 1;
		    }
		}

		public static bool Add(string application)
		{
		    bool added = false;

		    string who = string.Format("{0}\\{1}", Environment.MachineName, Environment.UserName);
            var li = new garsaTra.DataLayer.License();
            string hash = garsaTra.Common.Encryption.OneWayHash(who, _key + who + application);
		    added = li.Add(application, who, hash);

            // For example, with a total of 3, an add that brings usage to 4 removes this seat
            // again and reports false.
            if (added && LicenseLimitation.HasLimitations)
            {
                int used = 0;
                int total = 0;

                Count(application, out used, out total);

                if (used > total)
                {
                    added = false;
                    Remove(application);
                }
            }
            Logging.Log.Verbose("Attempting to add user: {0} add = '{1}'", who, added);
			
		    // Licensing turned off makes this true even when the add or the seat check failed.
		    return (added || !OEM.UsesLicenses);
		}

		/// <summary>
		/// Removes only the seat of the current machine and user.
		/// </summary>
		public static void Remove(string application)
		{
            var li = new garsaTra.DataLayer.License();
            li.Remove(application,
                string.Format("{0}\\{1}", Environment.MachineName, Environment.UserName));
		}

		// Is a valid user that is currently signed in
		public static bool Valid(string application)
		{
		    bool valid = false;
		    string who = string.Format("{0}\\{1}", Environment.MachineName, Environment.UserName);
            var l = new garsaTra.DataLayer.License();
			using (garsaTraDataSet.LicenseDataTable lic = l.Load(application, who))
			{
				// Only the first matching row is checked; no row means not valid unless licensing
				// is off.
				if (lic.Rows.Count > 0)
				{
					garsaTraDataSet.LicenseRow dr = (garsaTraDataSet.LicenseRow)lic.Rows[0];
					valid = (dr.Hash == garsaTra.Common.Encryption.OneWayHash(who, _key + who + application));
				}
		    }
		    return (valid || !OEM.UsesLicenses);
		}

		/// <summary>
		/// The returned table is not disposed here, so the caller owns it.
		/// </summary>
		public static garsaTraDataSet.LicenseDataTable CurrentSessions(string application) 
		{
            var l = new garsaTra.DataLayer.License();
            var lice = l.Load(application);
            foreach (garsaTraDataSet.LicenseRow lr in lice.Rows)
			{
				Logging.Log.Verbose("Computer: {0}", lr.Computer);
			}
			return lice;
		}

        public void CollectXml(XmlDocument doc)
        {
            var l = new garsaTra.DataLayer.License();
            l.AddLicensessXml(doc);
            l = null;
        }
        public void ProcessXml(XmlDocument doc)
        {
            var l = new garsaTra.DataLayer.License();
            // Only the licenses node under packet/system is passed on; if that node is absent,
            // SelectSingleNode gives null.
            l.ProcessXML(doc.SelectSingleNode("/jobClockNET/packet/system/licenses"));
            l = null;
        }

		#endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
