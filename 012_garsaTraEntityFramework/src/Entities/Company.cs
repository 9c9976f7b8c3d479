/*
 * Holds a company's ID string, name, notes and logo bytes; AddressGUID is nullable, so a company
 * may have no linked Address.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class Company
    {
        public System.Guid CompanyGUID { get; set; }
        public string CompanyID { get; set; }
        public string Name { get; set; }
        public Nullable<System.Guid> AddressGUID { get; set; }
        public string Notes { get; set; }
        public byte[] Logo { get; set; }
        public virtual Address Address { get; set; }
    }
}
