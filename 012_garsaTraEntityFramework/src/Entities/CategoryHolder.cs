/*
 * Records that a holder GUID was assigned to a category on AssignedDate; UnassignedDate is
 * nullable, so a row can exist with no unassignment date set.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;


namespace garsaTra.EntityFramework.Entities
{
    public partial class CategoryHolder
    {
        public System.Guid CategoryGUID { get; set; }
        public System.Guid HolderGUID { get; set; }
        public System.DateTime AssignedDate { get; set; }
        public Nullable<System.DateTime> UnassignedDate { get; set; }

        public virtual Category Category { get; set; }
    }
}
