using System.Data.SqlClient;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.Policies.DataLayer
{
	public class Connection
	{

		/// <summary>
		/// Static and shared by every data class. It must be set before any query runs, because
		/// every SqlConnection here is built from it.
		/// </summary>
		private static string _ConnectionString = string.Empty;

		public static string DefaultConnection
		{
			set { _ConnectionString = value; }
			get { return _ConnectionString; }
		}

        public Connection()
        {
        }
    }
}
