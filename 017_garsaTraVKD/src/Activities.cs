/*
 * Holds an ordered list of Activity objects that callers fill through the Add overloads and read
 * back by enumeration. The overloads that take raw values build the Activity through its
 * constructors, so the same trimming, range check and flag packing apply. Dispose only empties the
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using System;
namespace garsaTra.VKD
{
    public class Activities : IEnumerable<Activity>, IDisposable
    {
        private List<Activity> _activities = new List<Activity>();
        #region Public Methods
        public void Add(string description, ulong serialNumber, bool parent, byte level)
        {
            _activities.Add(new Activity(description, serialNumber, parent, level));
        }
        public void Add(string description, ulong serialNumber, byte flags)
        {
            _activities.Add(new Activity(description, serialNumber, flags));
        }
        public void Add(Activity activity)
        {
            _activities.Add(activity);
        }
        #endregion
        #region IEnumerable<Activity> Members
        /// <summary>
        /// Yields items straight from the backing list, so adding to this collection while a
        /// foreach over it is running makes the list enumerator throw.
        /// </summary>
        public IEnumerator<Activity> GetEnumerator()
        {
            foreach (Activity item in _activities)
                yield return item;
        }
        #endregion
        #region IEnumerable Members
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
	        return this.GetEnumerator();
        }
        #endregion
        #region IDisposable Members
        public void Dispose()
        {
        	_activities.Clear();
        }
        #endregion
    }
}
