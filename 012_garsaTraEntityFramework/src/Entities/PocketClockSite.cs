/*
 * Holds one site tied to a session GUID, its own GUID kept as a string, with name, site number,
 * contact name, notes, field-note text and image bytes.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class PocketClockSite
    {
        public string SiteGUID { get; set; }
        public System.Guid SessionGUID { get; set; }
        public string Name { get; set; }
        public string SiteNumber { get; set; }
        public string ContactName { get; set; }
        public string Notes { get; set; }
        public string FieldNotes { get; set; }
        public byte[] FieldNotesImage { get; set; }
    }
}
