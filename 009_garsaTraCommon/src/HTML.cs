/*
 * Opens a URL through the operating system, directly or from a LinkLabel's Tag. A null or empty
 * Tag does nothing, and any launch failure is swallowed.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace garsaTra.Common
{
	public class HTML
	{
		public static void GoToURL(LinkLabel linkLabel)
		{
			if (linkLabel.Tag!=null && linkLabel.Tag.ToString().Length > 0)
				GoToURL(linkLabel.Tag.ToString());
		}

        public static void GoToURL(string url)
        {
			try
			{
				Process.Start(url);
			}
			catch
			{
			}
		}
	}
}
