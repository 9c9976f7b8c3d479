/*
 * Joins equipment to an image by their GUIDs; only the Image side has a navigation property here.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class EquipmentImage
    {
        public System.Guid EquipmentGUID { get; set; }
        public System.Guid ImageGUID { get; set; }
        
        public virtual Image Image { get; set; }
    }
}
