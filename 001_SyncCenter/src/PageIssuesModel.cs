namespace SyncCenter
{
	/// <summary>
	/// DataContext of the issue list page, whose XAML binds nothing yet.
	/// </summary>
	public class PageIssuesModel
	{
	}
}
