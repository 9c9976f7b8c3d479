using System.Windows.Controls;

namespace SyncCenter
{
	/// <summary>
	/// Base of the pages that PagesManager switches between.
	/// </summary>
	public class PageBase : UserControl
	{
		protected PagesManager pageManager;

		public PageBase()
		{
		}

		public PageBase(PagesManager pageManager)
		{
			this.pageManager = pageManager;
		}
	}
}
