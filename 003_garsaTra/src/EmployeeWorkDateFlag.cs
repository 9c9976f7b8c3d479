/*
 * Holds one employee's flag for a single calendar day and saves it through the data layer. Set the
 * three properties, or pass them to the three-argument Update, and the parameterless Update sends
 * the current values to a DataLayer.EmployeeWorkDateFlag. The date is cut to midnight on both set
 * and get, so any time of day is dropped before it is stored.
 */
using System;

using garsaTra.DataLayer;

namespace garsaTra
{
    public class EmployeeWorkDateFlag : IDisposable
    {
        private Guid _EmployeeGUID = Guid.Empty;
        /// <summary>
        /// Starts at DateTime ticks zero, the same value as DateTime.MinValue.
        /// </summary>
        private DateTime _WorkDate = new DateTime(0);
        private Boolean _Flag = false;

        public EmployeeWorkDateFlag()
        {
        }

        public Guid EmployeeGUID
        {
            get
            {
                return _EmployeeGUID;
            }
            set
            {
                 _EmployeeGUID = value;
            }
        }

        public DateTime WorkDate
        {
            get
            {
                return _WorkDate.Date;
            }
            set
            {
                _WorkDate = value.Date;
            }
        }

        public Boolean Flag
        {
            get
            {
                return _Flag;
            }
            set
            {
                _Flag = value;
            }
        }

        public void Update(Guid employeeGUID, DateTime workDate, Boolean flag)
        {
            _EmployeeGUID = employeeGUID;
            // Assigns through the property rather than the field so the time part is stripped,
            // e.g. 14:35 on a day becomes 00:00 of that same day.
            this.WorkDate = workDate;
            _Flag = flag;

            Update();
        }

        public void Update()
        {
            // A fresh data-layer object is created for each save; nothing is kept between calls.
            DataLayer.EmployeeWorkDateFlag flag = new DataLayer.EmployeeWorkDateFlag();

            try
            {
                flag.Update(_EmployeeGUID, this.WorkDate, _Flag);
            }
            finally
            {
                flag = null;
            }
        }

        public void Dispose()
        {

        }
    }
}
