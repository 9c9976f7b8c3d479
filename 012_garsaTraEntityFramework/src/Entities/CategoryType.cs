/*
 * Defines a category type with a description, a keyboard shortcut given as a key string plus Ctrl
 * and Shift flags, and the categories of that type.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace garsaTra.EntityFramework.Entities
{
    public class CategoryType
    {
        /// <summary>
        /// Category starts as an empty list, so it is never null on a new type.
        /// </summary>
        public CategoryType()
        {
            this.Category = new List<Category>();
        }
        public short CategoryTypeID { get; set; }
        public string Description { get; set; }
        public string ShortcutKey { get; set; }
        public bool Ctrl { get; set; }
        public bool Shift { get; set; }
        public virtual ICollection<Category> Category { get; set; }
    }
}
