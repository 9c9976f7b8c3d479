using System;

namespace garsaTra.Synchronize
{
    /// <summary>
    /// Allows for checking duplicate events occurring
    /// within 60 seconds of one another on a clock.
    /// 
    /// When the clock serial number, keytab serial number, activity id or touch date changes,
    /// the method will record the incoming data and return false.
    /// 
    /// While in this loop, the method will return true for discovering
    /// duplicate events.
    /// 
    /// Reset() will cause the class to start checking for duplicates over
    /// aggin.
    /// </summary>
    public class DuplicateRawEvent
    {
        string _KeytabSerialNumber = string.Empty;
        string _ClockSerialNumber = string.Empty;
        string _activityGUID = string.Empty;
        DateTime _TouchDate = new DateTime(0);

        public DuplicateRawEvent()
        {
        }

        /// <summary>
        /// Returns true when keytab, clock and activity match the remembered event and the touch is
        /// at most 60 seconds after it. A duplicate does not replace the remembered event, so
        /// touches at 0, 50 and 70 seconds give false, true, false.
        /// </summary>
        public bool isDuplicate(string KeytabSerialNumber, string ClockSerialNumber, string ActivityGUID, DateTime TouchDate)
        {
            bool isDuplicate = false;

            // An empty keytab means nothing is remembered yet; an empty argument leaves it that
            // way.
            if (_KeytabSerialNumber == "")
            {
                _KeytabSerialNumber = KeytabSerialNumber;
                _ClockSerialNumber = ClockSerialNumber;
                _activityGUID = ActivityGUID;
                _TouchDate = TouchDate;
            }
            else
            {
                // Determine if we have a keytab/clock/activity duplicate with a
                // touch date that is +-1 minute (60 seconds)
                // of the original clock time, if we are dealing with a duplicate
                // setup

                if (KeytabSerialNumber == _KeytabSerialNumber && ClockSerialNumber == _ClockSerialNumber && ActivityGUID == _activityGUID)
                {
                    // A touch earlier than the remembered one gives a negative difference and also
                    // counts as a duplicate.
                    if ((TouchDate - _TouchDate).TotalSeconds <= 60)
                    {
                        isDuplicate = true;
                        return isDuplicate;
                    }
                }

                _KeytabSerialNumber = KeytabSerialNumber;
                _ClockSerialNumber = ClockSerialNumber;
                _activityGUID = ActivityGUID;
                _TouchDate = TouchDate;
            }

            return isDuplicate;
        }

        public void Reset()
        {
            _KeytabSerialNumber = string.Empty;
            _ClockSerialNumber = string.Empty;
            _activityGUID = string.Empty;
            _TouchDate = new DateTime(0);
        }
    }
}
