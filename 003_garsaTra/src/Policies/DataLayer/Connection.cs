using System.Data.SqlClient;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.Policies.DataLayer
{
	public class Connection
	{

		/// <summary>
		/// Static and shared by every data class. Until PolicyCalculator(string) sets it, it is the
		/// data layer's current connection (garsaTra.DataLayer.Connections).
		/// </summary>
		private static string _ConnectionString = string.Empty;

		public static string DefaultConnection
		{
			set { _ConnectionString = value; }
			get { return _ConnectionString.Length > 0 ? _ConnectionString : garsaTra.DataLayer.Connections.CurrentConnection; }
		}

        public Connection()
        {
        }
    }
}
