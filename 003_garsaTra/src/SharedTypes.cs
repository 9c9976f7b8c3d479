/*
 * Declares shared types: an application ID enum numbered zero to two, two single-argument
 * callbacks, and IDisplay, which pairs read-only display text with a settable GUID.
 */
using System;
using garsaTra.DataLayer;
using garsaTra.Common;



namespace garsaTra
{
    public enum OEMApplicationID
    {
        TSS30 = 0,
        EZJCM = 1,
        TSENT = 2
    }

    public delegate void ActivateKeytabReader(bool activate);
    public delegate void GUIDUpdated(Guid Guid);

    public interface IDisplay
    {
        string Display { get; }
        Guid GUID {get;set;}
    }
}
