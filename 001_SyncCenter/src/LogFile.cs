/*
 * A single process-wide logger writing to SyncCenter.log, created on first use of Instance by the
 * nested class's static constructor.
 */
using Common;

namespace SyncCenter
{
	internal class LogFile : Common.LogFile
	{
		#region Singleton

		public static LogFile Instance
		{
			get { return Nested.instance; }
		}
		
		LogFile()
		{
			Setup("SyncCenter.log");
		}
		
		class Nested
		{
			internal static readonly LogFile instance;
			
			static Nested()
			{
				instance = new LogFile();
			}
		}
		
		#endregion
	}
}
