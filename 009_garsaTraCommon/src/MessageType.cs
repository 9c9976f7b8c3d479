using System.Windows.Forms;

namespace garsaTra.Common
{
	/// <summary>
	/// Each value is pinned explicitly, so there is no member for 0.
	/// </summary>
	public enum MessageType
	{
		DBOlderVersion = 1,
		DBNewerVersion = 2,
		DBConnection = 3,
		// Names the other parts use; ACK is the JobClock acknowledge byte (0x06, as the mobile Command.ACK)
		DATABASE_OLD = DBOlderVersion,
		DATABASE_NEW = DBNewerVersion,
		CONNECT_FAILED = DBConnection,
		ACK = 0x06
	}
}
