/*
 * Loads all stored event log rows into a typed table through the data layer and exposes them;
 * Clear empties the table and Dispose releases it.
 */
using System.Data;
using garsaTra.DataLayer;
using garsaTraDataLayer = garsaTra.DataLayer;

namespace garsaTra
{
    public class EventLogs : IData
    {
        private garsaTraDataSet.EventLogDataTable _events;
        public garsaTraDataSet.EventLogDataTable Items
        {
            get { return _events; }
        }

        public void Load()
        {
            // Each call replaces the held table with a new one from the data layer.
            garsaTraDataLayer.EventLogs log = new garsaTraDataLayer.EventLogs();
            _events = log.Load();
        }

        public void Clear()
        {
            _events.Clear();
        }

        public DataTable DataTable
        {
            get { return _events; }
        }

        public void Dispose()
        {
            if (_events != null)
            {
                _events.Dispose();
                _events = null;
            }
        }
    }
}
