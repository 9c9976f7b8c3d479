/*
 * Flat session row. It combines the session's own dates with the collector, the PC and the clock
 * involved, each with its ID or serial number and its reported date.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewLatestSessionByClockSerialNumber
    {
        public DateTime CreatedDate { get; set; }
        public string SessionGUID { get; set; }
        public DateTime SessionDate { get; set; }

        public string CollectorID { get; set; }
        public short CollectorType { get; set; }
        public DateTime CollectorDate { get; set; }
        /// <summary>
        /// CollectorVoltage is nullable, but ClockVoltage is not, so a session can lack a collector
        /// reading while still carrying a clock voltage.
        /// </summary>
        public short? CollectorVoltage { get; set; }

        public string PCID { get; set; }
        public DateTime PCDate { get; set; }

        public string ClockSerialNumber { get; set; }
        public DateTime ClockDateTime { get; set; }
        public short ClockVoltage { get; set; }
        public short ClockTypeID { get; set; }
    }
}
