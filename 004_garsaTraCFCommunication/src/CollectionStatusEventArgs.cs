using System;

namespace garsaTra.CF.Communication
{
	/// <summary>
	/// Progress of a time record download: the number of records collected so far.
	/// </summary>
	public class CollectionStatusEventArgs : EventArgs
	{
		private int _recordCount;

		public CollectionStatusEventArgs(int recordCount)
		{
			_recordCount = recordCount;
		}

		public int RecordCount
		{
			get { return _recordCount; }
		}
	}
}
