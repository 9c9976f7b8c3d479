/*
 * Stores one user-defined field value for a pay code, keyed by UDF and pay code GUIDs. Data holds
 * the value as text; UDFValuesGUID is nullable, so a row may point to a UDFValues entry or leave
 * it null. PayCode.UDFPayCodeData gives the reverse path.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using garsaTra.EntityFramework.Interfaces;
using garsaTra.Common;

namespace garsaTra.EntityFramework.Entities
{
    public class UDFPayCodeData
    {        
        public System.Guid UDFGUID { get; set; }
        public System.Guid PayCodeGUID { get; set; }
        public Nullable<System.Guid> UDFValuesGUID { get; set; }
        public string Data { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public int UDFEntityTypeID { get; set; }
        public virtual PayCode PayCode { get; set; }
        public virtual UDF UDF { get; set; }
        public virtual UDFValues UDFValues { get; set; }
    }
}
