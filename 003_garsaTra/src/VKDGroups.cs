/*
 * Holds the full VKD group table loaded through the data-layer VKDGroups, and separately lets that
 * layer add group data to a caller's XmlDocument. Clear and DataTable use whichever table Load
 * last stored, while Dispose releases it.
 */
using System.Data;
using garsaTra.DataLayer;
using System.Xml;

namespace garsaTra
{
    public class VKDGroups : IData
    {

        private VKDDataSet.VKDGroupDataTable _dataTable;
        public VKDDataSet.VKDGroupDataTable Items { get { return _dataTable; } }

        private void ClearDataTable()
        {
            if (_dataTable != null)
            {
                _dataTable.Dispose();
                _dataTable = null;
            }
        }

        public void CollectXml(XmlDocument doc)
        {
            // Works only on the document passed in and does not read or change the loaded table.
            garsaTra.DataLayer.VKDGroups groups = new garsaTra.DataLayer.VKDGroups();
            groups.AddVKDGroupsXml(doc);
            groups = null;
        }

        public void Load()
        {
            garsaTra.DataLayer.VKDGroups groups = new garsaTra.DataLayer.VKDGroups();
            _dataTable = groups.Load();
            groups = null; 
        }

        public void Clear()
        {
            // Needs Load to have run first, since _dataTable starts as null.
            _dataTable.Clear(); 
        }
        public DataTable DataTable { get { return _dataTable; } }
        public void Dispose()
        {
            ClearDataTable();
        }
    }
}
