/*
 * Loads and saves group rows through the typed GroupsTableAdapter, and each call builds its own
 * adapter on Connections.CurrentConnection. It also fills the employees-and-crews table from a
 * second typed dataset and passes XML merging to Common. Dispose does nothing; implementing
 * IDisposable lets callers wrap the class in a using block.
 */
using System;
using garsaTra.DataLayer.garsaTraDataSetTableAdapters;
using System.Xml;
using System.Data.SqlClient;
using System.Data.Common;

namespace garsaTra.DataLayer	
{
	public class Groups : IDisposable
	{	//Note:This class assumes a Groups table that has a Name, GroupGUID, Kind and ListPosition columns that accepts user input.

        public garsaTraDataSet.GroupsDataTable Load()
		{
			garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupsTableAdapter	lAdapter	= new garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupsTableAdapter();
			lAdapter.Connection.ConnectionString = garsaTra.DataLayer.Connections.CurrentConnection;
			Guid lGUID	= Guid.Empty;	//Passed in as string type.
			// The no-argument form goes down the same GetData path as Load(Guid), using the text
			// of Guid.Empty.
			return lAdapter.GetData(lGUID.ToString());
		}


		public garsaTraDataSet.GroupsDataTable Load(System.Guid GroupGUID)
		{
			garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupsTableAdapter	lAdapter	= new garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupsTableAdapter();
			lAdapter.Connection.ConnectionString = garsaTra.DataLayer.Connections.CurrentConnection;
			return lAdapter.GetData(GroupGUID.ToString());
		}

		public garsaTraDataSet.GroupsDataTable LoadByKind(GroupKind Kind)
		{
			garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupsTableAdapter lAdapter	= new garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupsTableAdapter();
			lAdapter.Connection.ConnectionString = garsaTra.DataLayer.Connections.CurrentConnection;
			// The enum is cast to short to match the adapter's parameter type.
			return lAdapter.GetDataByKind((short)Kind);
		}

		public dsClockPoint.EmployeesAndCrewsDataTable GetGroupsAndAllEmployees(bool LastNameFirst)
		{
			// The table is created here and filled by Fill, so it comes back with no rows, not
			// null, when the query matches nothing.
			dsClockPoint.EmployeesAndCrewsDataTable	dt = new dsClockPoint.EmployeesAndCrewsDataTable();
			using (garsaTra.DataLayer.dsClockPointTableAdapters.EmployeesAndCrewsTableAdapter	Adapter = new garsaTra.DataLayer.dsClockPointTableAdapters.EmployeesAndCrewsTableAdapter())
			{
				Adapter.Connection.ConnectionString = garsaTra.DataLayer.Connections.CurrentConnection;
				Adapter.Fill(dt, LastNameFirst);
			}
			return dt;
		}
		public void Update(garsaTraDataSet.GroupsDataTable dataTable)
		{	
			using (garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupsTableAdapter lAdapter = new garsaTra.DataLayer.garsaTraDataSetTableAdapters.GroupsTableAdapter())
			{
				lAdapter.Connection.ConnectionString = garsaTra.DataLayer.Connections.CurrentConnection;
				// Writes every added, changed or deleted row in dataTable back according to its
				// RowState.
				lAdapter.Update(dataTable);
			}
		}

		/// <summary>
		/// Returns an empty table with the Groups schema that belongs to no dataset, for callers to
		/// fill.
		/// </summary>
		public static garsaTraDataSet.GroupsDataTable NewDataTable()
		{
			garsaTraDataSet.GroupsDataTable dt = new garsaTraDataSet.GroupsDataTable();
			return dt;
		}

		public void	AddGroupsXml(XmlDocument Doc)
		{
			// Passes the procedure name and two XPath strings to Common.MergeXmlTwoPacketSiglings,
			// which works on Doc.
			Common.MergeXmlTwoPacketSiglings(Doc, "usp_GroupsGetXml", "/groups", "/jobClockNET/packet");
		}

		public void Dispose()
		{
		}
	}
}
