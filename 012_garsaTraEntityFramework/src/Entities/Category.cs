/*
 * Describes a category of one CategoryType, with a status, a creation date and collections of the
 * holders, employees, materials and vendors linked to it. The short CategoryTypeID matches the
 * CategoryType navigation, and CategoryGUID is the value that other rows, such as CategoryHolder,
 * Material and Vendor, carry to point here.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace garsaTra.EntityFramework.Entities
{
    public class Category
    {
        /// <summary>
        /// CategoryHolder and Employee start as empty lists, so code can add links to a new
        /// category without a null check.
        /// </summary>
        public Category()
        {
            this.CategoryHolder = new List<CategoryHolder>();
            this.Employee = new List<Employee>();
        }
        public System.Guid CategoryGUID { get; set; }
        public string Description { get; set; }
        public short CategoryTypeID { get; set; }
        public short Status { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public virtual CategoryType CategoryType { get; set; }
        public virtual ICollection<CategoryHolder> CategoryHolder { get; set; }
        public virtual ICollection<Employee> Employee { get; set; }
        public virtual ICollection<Material> Materials { get; set; }
        public virtual ICollection<Vendor> Vendors { get; set; }
    }
}
