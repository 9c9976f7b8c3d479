/*
 * Stores one field note about an entity given by GUID: its type, status, text, entered and created
 * dates, image bytes with their MIME type, a geo-coordinate string, an optional transfer session
 * GUID and the optional creating employee. Navigations reach the session history, employee and
 * note type.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class FieldNotes
    {
        public System.Guid FieldNotesGUID { get; set; }
        public short FieldNotesTypeID { get; set; }
        public System.Guid EntityGUID { get; set; }
        public short Status { get; set; }
        public string Notes { get; set; }
        public System.DateTime EnteredDate { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public byte[] Image { get; set; }
        public Nullable<System.Guid> TransferSessionGUID { get; set; }
        public string MimeType { get; set; }
        public string GeoCoordinate { get; set; }
        public Nullable<System.Guid> CreatedByEmployeeGUID { get; set; }
    
        public virtual EmailerSessionHistory EmailerSessionHistory { get; set; }
        public virtual Employee Employee { get; set; }
        public virtual FieldNotesType FieldNotesType { get; set; }
    }
}
