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
		DBConnection = 3
	}
}
