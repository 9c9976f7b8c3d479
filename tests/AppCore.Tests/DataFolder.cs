using System;
using System.IO;
using Xunit;

namespace AppCore.Tests
{
	/// <summary>
	/// AppCore keeps its data under %ProgramData%\MitaTo\SyncCenter (CommonApplicationData, /usr/share
	/// under Mono) and logs to %ProgramData%\MitaTo\Logs. A SyncCenter folder found there is set
	/// aside for the run and put back after; a MitaTo folder the run made is removed.
	/// </summary>
	public class DataFolder : IDisposable
	{
		public static readonly string MitaTo = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MitaTo");
		public static readonly string SyncCenter = Path.Combine(MitaTo, "SyncCenter");

		private readonly bool _mitaToExisted;
		private readonly bool _logsExisted = Directory.Exists(Path.Combine(MitaTo, "Logs"));
		private readonly string _backup;

		public DataFolder()
		{
			_mitaToExisted = Directory.Exists(MitaTo);
			if (Directory.Exists(SyncCenter))
			{
				_backup = SyncCenter + ".tests-" + Guid.NewGuid().ToString("N");
				Directory.Move(SyncCenter, _backup);
			}
		}

		/// <summary>Empties the SyncCenter data folder before a test.</summary>
		public static void Reset()
		{
			if (Directory.Exists(SyncCenter))
				Directory.Delete(SyncCenter, true);
			Directory.CreateDirectory(SyncCenter);
		}

		public void Dispose()
		{
			if (!_mitaToExisted)
			{
				Directory.Delete(MitaTo, true);
				return;
			}
			if (Directory.Exists(SyncCenter))
				Directory.Delete(SyncCenter, true);
			if (!_logsExisted && Directory.Exists(Path.Combine(MitaTo, "Logs")))
				Directory.Delete(Path.Combine(MitaTo, "Logs"), true);
			if (_backup != null)
				Directory.Move(_backup, SyncCenter);
		}
	}

	[CollectionDefinition("DataFolder")]
	public class DataFolderCollection : ICollectionFixture<DataFolder>
	{
	}
}
