/*
 * Enqueues policy jobs for a list of employees off the calling thread: Start saves its arguments
 * in fields and starts a BackgroundWorker whose handler calls PolicyQueueClient.Enqueue for each
 * employee in parallel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace garsaTra.PolicyQueue
{
	public class BulkEnqueue
	{
		private BackgroundWorker _bgwk;
		private List<Guid> _employeeGuids;
		private DayOfWeek _startOfWeek;
		private DateTime _startDate;
		private DateTime _stopDate;

		public BulkEnqueue() { }

		public void Start(List<Guid> employeeGuids, DayOfWeek startOfWeek, DateTime startDate, DateTime stopDate)
		{
			_employeeGuids = employeeGuids;
			_startOfWeek = startOfWeek;
			_startDate = startDate;
			_stopDate = stopDate;

			_bgwk = new BackgroundWorker();
			_bgwk.DoWork += BgDoWork;
			// Start returns at once, and the enqueues finish later.
			_bgwk.RunWorkerAsync();
		}

		private void BgDoWork(object sender, DoWorkEventArgs e)
		{
			Parallel.ForEach(_employeeGuids, empGuid =>
				{
					PolicyQueueClient.Enqueue(empGuid, _startOfWeek, _startDate, _stopDate);
				});
		}
	}
}
