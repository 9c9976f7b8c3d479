/*
 * Records a collection session by passing its collector, PC and clock details on to the data
 * layer's session store. The full overload converts the collector and clock type enums to short
 * and adds the current UTC time as a final argument. The shorter overload passes empty strings for
 * the clock model number and hardware version and delegates to the full overload.
 */
using System;
using garsaTra.Common;
using Sessions = garsaTra.DataLayer.Session;

namespace garsaTra
{
    public class Session
    {
        public void Add(System.Guid sessionGUID
            , string sessionGroupID
            , System.DateTime sessionDate
            , string collectorID
            , CollectorType collectorType
            , System.DateTime collectorDate
            , string PCID
            , System.DateTime PCDate
            , string clockSerialNumber
            , System.DateTime clockDateTime
            , byte clockVoltage
            , ClockType clockTypeID
            , string collectorAppVersion
            , string clockFirmwareVersion
            , string clockModelNumber
            , string clockHardwareVersion
            )
        {
            // A new data-layer object is made for each call, and nothing is kept between calls.
            DataLayer.Session session = new DataLayer.Session();
            // Enum values go as their numeric value cast to short. DateTime.UtcNow is read at this
            // moment, so the extra time stamp is the call time in UTC, separate from every date
            // passed in.
            session.Add(sessionGUID
                , sessionGroupID
                , sessionDate
                , collectorID
                , (short)collectorType
                , collectorDate
                , PCID
                , PCDate
                , clockSerialNumber
                , clockDateTime
                , clockVoltage
                , (short)clockTypeID
                , collectorAppVersion
                , clockFirmwareVersion
                , clockModelNumber
                , clockHardwareVersion
                , DateTime.UtcNow);
            session = null;
        }

        public void Add(System.Guid sessionGUID
            , string sessionGroupID
            , System.DateTime sessionDate
            , string collectorID
            , garsaTra.Common.CollectorType collectorType
            , System.DateTime collectorDate
            , string PCID
            , System.DateTime PCDate
            , string clockSerialNumber
            , System.DateTime clockDateTime
            , byte clockVoltage
            , garsaTra.Common.ClockType clockTypeID
            , string collectorAppVersion
            , string clockFirmwareVersion)
        {
            // string.Empty, not null, is given for clockModelNumber and clockHardwareVersion, so
            // the full overload receives empty text for both.
            this.Add(sessionGUID
                , sessionGroupID
                , sessionDate
                , collectorID
                , collectorType
                , collectorDate
                , PCID
                , PCDate
                , clockSerialNumber
                , clockDateTime
                , clockVoltage
                , clockTypeID
                , collectorAppVersion
                , clockFirmwareVersion
                , string.Empty
                , string.Empty);
        }
    }
}
