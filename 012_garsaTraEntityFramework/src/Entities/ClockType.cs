/*
 * Defines a kind of clock with AddClock and TrackVoltage flags, plus the clocks, sessions and
 * temporary clocks of that kind.
 */
using System.Collections.Generic;

namespace garsaTra.EntityFramework.Entities
{
    public class ClockType
    {
        /// <summary>
        /// All three collections start as empty lists, so a new type can be filled before saving.
        /// </summary>
        public ClockType()
        {
            Clock = new List<Clock>();
            Session = new List<Session>();
            TempClocks = new List<TempClocks>();
        }

        public short ClockTypeID { get; set; }
        public string Description { get; set; }
        public bool AddClock { get; set; }
        public bool TrackVoltage { get; set; }
        public virtual ICollection<Clock> Clock { get; set; }
        public virtual ICollection<Session> Session { get; set; }
        public virtual ICollection<TempClocks> TempClocks { get; set; }
    }
}
