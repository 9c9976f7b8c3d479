/*
 * Holds one help file path for the whole process, empty until set.
 */
namespace garsaTra.Common
{
	public class HelpFile
	{
		private static string _helpFile=string.Empty;

		public static string File
		{
			get 
			{
				return _helpFile;
			}
			set 
			{
				_helpFile=value;
			}
		}
	}
}
