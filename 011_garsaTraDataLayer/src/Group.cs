using System;

namespace garsaTra.DataLayer
{
	/// <summary>
	/// Single-group operations through the typed GroupsTableAdapter. The connection string is
	/// captured at construction.
	/// </summary>
	public class Group
	{	//Note:This class assumes a Groups table that has a Name, GroupGUID, Kind and ListPosition columns that accepts user input.
		
		private string _Connection="";

		public Group()
		{
			_Connection = garsaTra.DataLayer.Connections.CurrentConnection;
		}

		public void Add(garsaTraDataSet.GroupsRow drGroup)
		{//Inserts a modified Group Object.
			garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupsTableAdapter Adapter = new garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupsTableAdapter();
			// The adapter's connection string is replaced with the current one before each call.
			Adapter.Connection.ConnectionString = _Connection;
			Adapter.Insert(drGroup.GroupGuid, drGroup.Name, drGroup.Kind, drGroup.ListPosition);
			
		}

		public void Update(garsaTraDataSet.GroupsRow dr)
		{//Update's a modified group Object.
			garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupsTableAdapter Adapter = new garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupsTableAdapter();
			Adapter.Connection.ConnectionString = _Connection;
            // Status is passed first here, while Add passes no Status at all.
            Adapter.Update(dr.Status, dr.GroupGuid, dr.Name, dr.Kind, dr.ListPosition);
		}

		public void Delete(System.Guid GroupGuid)
		{
			garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupsTableAdapter Adapter = new garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupsTableAdapter();
			Adapter.Connection.ConnectionString = _Connection;
            Adapter.Delete(GroupGuid);
		}

	}
}
