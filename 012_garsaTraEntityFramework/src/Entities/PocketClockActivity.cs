/*
 * Holds one activity tied to a session GUID, its own GUID kept as a string, with description,
 * language, activity number, notes, field-note text and image bytes.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class PocketClockActivity
    {
        public string ActivityGUID { get; set; }
        public System.Guid SessionGUID { get; set; }
        public string Description { get; set; }
        public short LanguageID { get; set; }
        public string ActivityNumber { get; set; }
        public string Notes { get; set; }
        public string FieldNotes { get; set; }
        public byte[] FieldNotesImage { get; set; }
    }
}
