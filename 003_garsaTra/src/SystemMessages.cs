/*
 * Holds system message rows loaded through the data layer. A SQL failure during load leaves Items
 * null instead of throwing.
 */
using System.Data;
using garsaTra.DataLayer;
using garsaTra.DataLayer.garsaTraDataSetTableAdapters;
using garsaTra.Logging;
using System.Data.SqlClient;

namespace garsaTra
{
	public class SystemMessages: IData
	{
		private garsaTraDataSet.SystemMessageDataTable _messages;

		public SystemMessages()
		{
		}
		public garsaTraDataSet.SystemMessageDataTable Items
		{
			get { return (_messages); }
			set { _messages = value;}
		}
		public void Load()
		{
			Load(0);
		}
		public void Load(int lastXMonths)
		{
			// The previous table is disposed first, so a failed load does not leave old rows
			// behind.
			Dispose();
			garsaTra.DataLayer.SystemMessages sm = new garsaTra.DataLayer.SystemMessages();
			try
			{
				_messages = sm.Load(lastXMonths);
			}
			catch (SqlException)
			{
				_messages = null;
			}
			sm = null;
		}

		public void Clear()
		{
			// Expects Load to have filled the table. AcceptChanges drops the removals, so no
			// deletions stay pending.
			_messages.Clear();
			_messages.AcceptChanges();
		}

		public DataTable DataTable
		{
			get { return _messages; }
		}

		public void Dispose()
		{
			if (_messages != null)
			{
				_messages.Dispose();
				_messages = null;
			}
		}
	}
}
