/*
 * Reads one row of record counts from the data layer and exposes each count as a read-only
 * property.
 */
using System;
using garsaTra.DataLayer;
using garsaTra.DataLayer.garsaTraDataSetTableAdapters;
using garsaTra.Logging;
using garsaTra.EntityFramework.QueryRepository;

namespace garsaTra
{
    public class Stats
    {
        int _Employees;
        int _Activities;
        int _Sites;
        int _Keytabs;
        int _Clocks;
        int _Equipment;

        #region Constructors
        public Stats()
        {
            // Counts load at construction, so creating an instance queries the database and throws
            // when no row comes back.
            Load();
        }
        #endregion

        #region Properties
        public int Employees
        {
            get
            {
                return(_Employees);
            }
        }
         public int Activities
        {
            get
            {
                return(_Activities);
            }
        }
        public int Sites
        {
            get
            {
                return(_Sites);
            }
        }
        public int Keytabs
        {
            get
            {
                return(_Keytabs);
            }
        }
        public int Clocks
        {
            get
            {
                return(_Clocks);
            }
        }
        public int Equipment
        {
            get
            {
                return(_Equipment);
            }
        }
        #endregion

        #region Methods
        public void Load()
        {
            garsaTraDataSet.StatsDataTable dt = (new garsaTra.DataLayer.Stats()).Load();
            // Only the first row is read. A null or empty result throws a plain Exception instead
            // of leaving the counts at zero.
            if (dt != null && dt.Rows.Count > 0)
            {
                garsaTraDataSet.StatsRow sr = dt[0];
                _Employees = sr.Employees;
                _Activities = sr.Activities;
                _Sites = sr.Sites;
                _Keytabs = sr.Keytabs;
                _Clocks = sr.Clocks;
                _Equipment = sr.Equipment;
                sr = null;
                dt.Dispose();
                dt = null;
            }
            else
            {
                throw new Exception("Unable to load Stats.");
            }
        }
        #endregion
	}
}
