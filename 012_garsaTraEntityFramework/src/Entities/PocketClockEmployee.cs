/*
 * Holds one employee tied to a session GUID, with its own GUID kept as a string rather than a
 * Guid. Fields carry the name parts, employee number, optional hire date, cell phone, language,
 * PIN, notes, and field-note text and image bytes.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class PocketClockEmployee
    {
        public string EmployeeGUID { get; set; }
        public System.Guid SessionGUID { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Suffix { get; set; }
        public string EmployeeNumber { get; set; }
        public Nullable<System.DateTime> HireDate { get; set; }
        public string CellPhone { get; set; }
        public short LanguageID { get; set; }
        public string PIN { get; set; }
        public string Notes { get; set; }
        public string FieldNotes { get; set; }
        public byte[] FieldNotesImage { get; set; }
    }
}
