/*
 * Presents a strongly typed collection of JobClock entries by forwarding every public member to a
 * private CollectionBase-derived list. That inner list adds typed accessors and overrides the
 * OnSet and OnInsert hooks with type and duplicate checks that throw ApplicationException. The
 * outer class keeps no state of its own beyond that list, so Count, indexing, enumeration and
 * removal all reflect the inner list directly.
 */
using System;
using System.Collections;

namespace garsaTra.CF.Communication.JobClock.Bluetooth
{
	/// <summary>
	/// A list of JobClocks available within the radio range
	/// </summary>
	public	class JobClocks:ICollection, IEnumerable
	{

		private JobClockArray _jobClocks=new JobClockArray();


		/// <summary>
		/// CollectionBase implements the ICollection and IList members explicitly, so this method
		/// and the properties below reach them through a cast.
		/// </summary>
		public void CopyTo(Array array, int i)
		{
			((ICollection)_jobClocks).CopyTo(array,i);
		}

		public int Count
		{
			get{return _jobClocks.Count;}
		}

		public bool IsSynchronized
		{
			get{return ((ICollection)_jobClocks).IsSynchronized;}
		}

		public object SyncRoot
		{
			get{return ((ICollection)_jobClocks).SyncRoot;}
		}

		public int Add(JobClock jobClock)
		{
			return _jobClocks.Add(jobClock);
		}

		public void Clear()
		{
			_jobClocks.Clear();
		}

		/// <summary>
		/// This uses the list's equality test. JobClock does not override Equals, so it matches
		/// only the same instance, not another entry with an equal name and address.
		/// </summary>
		public bool Contains(JobClock jobClock)
		{
			return _jobClocks.Contains(jobClock);
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return _jobClocks.GetEnumerator();
		}

		public int IndexOf(JobClock jobClock)
		{
			return _jobClocks.IndexOf(jobClock);
		}

		public void Insert(int index, JobClock jobClock)
		{
			_jobClocks.Insert(index, jobClock);
		}

		public bool IsFixedSize
		{
			get{return ((IList)_jobClocks).IsFixedSize;}
		}

		public bool IsReadOnly
		{
			get{return ((IList)_jobClocks).IsReadOnly;}
		}

		public JobClock this[int i]
		{
			// Throws ArgumentOutOfRangeException for an index outside 0 to Count-1.
			get{return _jobClocks[i];}
			set{_jobClocks[i]=value;}
		}

		

		public void Remove(JobClock jobClock)
		{
			_jobClocks.Remove(jobClock);
		}

		public void RemoveAt(int index)
		{
			_jobClocks.RemoveAt(index);
		}


		#region JobClockArray

		private class JobClockArray:System.Collections.CollectionBase
		{


			public JobClock this[int i]
			{
				// The cast assumes every stored item is a JobClock, which the typed Add, Insert
				// and indexer keep true.
				get{return (JobClock)InnerList[i];}
				set{InnerList[i]=value;}
			}


			public int Add(JobClock jobClock)
			{
				return InnerList.Add(jobClock);
			}

			public void CopyTo(JobClock[] jobClock, int index)
			{
				InnerList.CopyTo(jobClock,index);
			}

			public bool Contains(JobClock jobClock)
			{
				return InnerList.Contains(jobClock);
			}

			public int IndexOf(object jobClock)
			{
				return InnerList.IndexOf(jobClock);
			}

			public void Insert(int index, JobClock jobClock)
			{
				InnerList.Insert(index,jobClock);
			}


			public void Remove(JobClock jobClock)
			{
				InnerList.Remove(jobClock);
			}

			/// <summary>
			/// Called when a set is performed so if they have a duplicate
			/// it will throw an exception
			/// </summary>
			protected override void OnSet(int index, object oldValue, object newValue) 
			{
				// Both the old value and the new value must be JobClock, and the new one must not
				// already be in the list. Setting an entry to the same instance is therefore
				// refused too, because IndexOf finds it.
				if (newValue is JobClock && IndexOf(newValue) == -1 && oldValue is JobClock )
				{
					base.OnSet( index, oldValue, newValue );
				}
				else
				{
					throw new ApplicationException( "invalid type or is duplicate" );
				}
			}


			protected override void OnInsert(int index, object value) 
			{
				// Same type test and duplicate test as OnSet, without the old-value check.
				if (value is JobClock && IndexOf(value) == -1)
				{
					base.OnInsert( index, value );
				}
				else
				{
					throw new ApplicationException( "invalid type or is duplicate" );
				}
			}

		}
		#endregion
	}
}
