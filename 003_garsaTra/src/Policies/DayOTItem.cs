/*
 * Holds two per-day values in minutes, each starting at -1, and exposes them as hours rounded to
 * two decimals: 150 minutes reads as 2.50, and an untouched -1 reads as -0.02.
 */
using System;

namespace garsaTra.Policies
{
    public class DayOTItem
    {
        private int _OT = -1;
        private int _OT2 = -1;

        public int OT2
        {
            get { return _OT2; }
            set { _OT2 = value; }
        }
        public int OT
        {
            get { return _OT; }
            set { _OT = value; }
        }

        public decimal OT2Hours
        {
            get { return Math.Round(((decimal)_OT2 / (decimal)60), 2); }
        }

        public decimal OTHours
        {
            get { return Math.Round(((decimal)_OT / (decimal)60), 2); }
        }
    }
}
