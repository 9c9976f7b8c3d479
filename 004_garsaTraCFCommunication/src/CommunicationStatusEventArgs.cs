/*
 * Carries a status kind, a message and a progress value to status handlers. The fields are set
 * only through the constructors. A default instance holds General, an empty message and zero
 * progress.
 */
using System;

namespace garsaTra.CF.Communication
{
	/// <summary>
	/// Summary description for CommunicationStatusEventArgs.
	/// </summary>
	public class CommunicationStatusEventArgs:EventArgs
	{
		private CommunicationStatusType _statusType=CommunicationStatusType.General;
		private string _message=string.Empty;
		private int _progress;

		public CommunicationStatusEventArgs()
		{}


		public CommunicationStatusEventArgs(CommunicationStatusType statusType, string message)
		{
			_statusType=statusType;
			_message=message;
		}

		public CommunicationStatusEventArgs(CommunicationStatusType statusType, int progress, string message):this(statusType, message)
		{
			_progress=progress;
		}

	}
}
