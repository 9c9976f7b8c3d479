/*
 * Wraps a device data table taken from the data layer and exposes it through the shared data
 * interfaces. Each load method swaps the cached table for a new one, fetched by a data-layer
 * object that is disposed right after the call. The DataTable property loads the full set lazily
 * on first use. LoadAreAssigned and LoadNeverAssigned fill the same field with their own subsets,
 * and Dispose drops the table so the next access reloads it.
 */
using System;
using garsaTra.DataLayer;
using System.Data;

namespace garsaTra
{
    public class Clocks : garsaTra.DataLayer.IDataModifiable, garsaTra.DataLayer.IData, IDisposable
    {
        private garsaTraDataSet.DeviceDataTable m_Clocks;

        public Clocks()
        {
        }

        public void Delete()
        {
        }

        public void Update()
        {
        }

        public void Add()
        {
        }

        public bool Changed
        {
            get { return false; }
        }

        public DataRow DataRow
        {
            get { return null; }
        }

        public void Clear()
        {
        }

        public DataTable DataTable
        {
            get
            {
                // Only a null table triggers the full load, so a table already filled by a
                // filtered load is returned as it is.
                if (m_Clocks == null) Load();
                return m_Clocks;
            }
        }

        public void Load()
        {
            using (garsaTra.DataLayer.Clocks clock = new garsaTra.DataLayer.Clocks())
            {
                m_Clocks = clock.Load();
            }
        }

        public void LoadAreAssigned()
        {
            using (garsaTra.DataLayer.Clocks clock = new garsaTra.DataLayer.Clocks())
            {
                m_Clocks = clock.LoadAreAssigned();
            }
        }

        public void LoadNeverAssigned()
        {
            using (garsaTra.DataLayer.Clocks clock = new garsaTra.DataLayer.Clocks())
            {
                m_Clocks = clock.LoadNeverAssigned();
            }
        }

        public void Dispose()
        {
            if (m_Clocks != null)
            {
                m_Clocks.Dispose();
                m_Clocks = null;
            }
        }

        public bool ContainsClockType(garsaTra.Common.ClockType ClockType)
        {
            bool foundClock = false;

            try
            {
                // Replaces whatever table is cached, including a filtered one, with the full load
                // before searching.
                Load();
                // The filter uses the enum's integer value; a type whose value is 3 gives "TypeID
                // = 3".
                string filter = string.Format("TypeID = {0}", (int) ClockType);
                foundClock = m_Clocks.Select(filter).Length > 0;
            }
            catch
            {
            }
            // Any exception during the load or the select is swallowed, so the result stays false.
            return foundClock;
        }
    }
}
