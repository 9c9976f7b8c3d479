/*
 * Specializes Device for keytabs. Each constructor hands the base the keytab device type and new
 * DataLayer.Keytab and Keytabs objects, optionally with a serial number or GUID that identifies
 * the device. TypeID exposes the base's Int16 type code as KeytabType.
 */
using System;


namespace garsaTra
{
    public class Keytab : Device
    {
        public Keytab()
            : base(garsaTra.Common.DeviceType.KEYTAB,
            new garsaTra.DataLayer.Keytab(),
            new garsaTra.DataLayer.Keytabs())
        {
        }

        public Keytab(string SerialNumber)
            : base(garsaTra.Common.DeviceType.KEYTAB,
            SerialNumber, new garsaTra.DataLayer.Keytab(), new garsaTra.DataLayer.Keytabs())
        {
        }

        public Keytab(Guid KeytabGUID)
            : base(garsaTra.Common.DeviceType.KEYTAB,
            KeytabGUID, new garsaTra.DataLayer.Keytab(), new garsaTra.DataLayer.Keytabs())
        {
        }

        public garsaTra.Common.KeytabType TypeID
        {
            get { return (garsaTra.Common.KeytabType)base.TypeID; }
            set { base.TypeID = Convert.ToInt16(value); }
        }

    }
}
