using System;
using System.Collections.Generic;

namespace garsaTra.CF.Communication.JobClock.Bluetooth
{
	#region JobClocks

	/// <summary>
	/// Holds the clocks found by discovery, one per serial number, in no set order.
	/// </summary>
	public class JobClocks : IEnumerable<JobClock>
	{
		#region IEnumerable<JobClock> Members

		private Dictionary<string, JobClock> _jobClocks = new Dictionary<string, JobClock>();

		/// <summary>
		/// Adds the specified serial number.
		/// </summary>
		/// <param name="serialNumber">The serial number.</param>
		/// <param name="address">The address.</param>
		/// <returns><c>true</c> if the clock was added; otherwise, <c>false</c>.</returns>
		public bool Add(string serialNumber, long address)
		{
			bool result = false;
			// Takes only 8-character serial numbers passing JobClockValidateHex, plus the one
			// fixed number "55000002"; the match is case-sensitive.
			if ((serialNumber.Length == 8 && Luhn.JobClockValidateHex(serialNumber)) || (String.Compare(serialNumber, "55000002", false) == 0))
			{
				// A repeated serial number is ignored and its first address kept, and false is
				// returned.
				if (_jobClocks.ContainsKey(serialNumber) == false)
				{
					_jobClocks.Add(serialNumber, new JobClock(serialNumber, address));
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			_jobClocks.Clear();
		}

		/// <summary>
		/// Gets the count.
		/// </summary>
		/// <value>The count.</value>
		public int Count
		{
			get
			{
				return _jobClocks.Count;
			}
		}

		/// <summary>
		/// Returns an enumerator that can iterate through the job clocks.
		/// </summary>
		/// <returns>The <see cref="System.Collections.Generic.IEnumerator{T}"/> for the collection</returns>
		public System.Collections.Generic.IEnumerator<JobClock> GetEnumerator()
		{
			foreach (JobClock jc in _jobClocks.Values)
			{
				yield return jc;
			}
		}

		#endregion

		#region IEnumerable Members

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>The <see cref="System.Collections.IEnumerator"/> for the collection</returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			foreach (JobClock jc in _jobClocks.Values)
			{
				yield return jc;
			}
		}

		#endregion
	}

	#endregion
}
