using System;
using System.IO;

namespace SyncCenter
{
	/// <summary>
	/// Where SyncCenter keeps its data: %ProgramData%\MitaTo\SyncCenter, the folder that AppUpdater
	/// also reads ModuleInfoStore.xml from.
	/// </summary>
	public class AppSettingsHelper
	{
		private static readonly AppSettingsHelper _instance = new AppSettingsHelper();

		public static AppSettingsHelper Instance
		{
			get { return _instance; }
		}

		public string PathToCommonDataFolder
		{
			get
			{
				string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MitaTo", "SyncCenter");
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}
}
