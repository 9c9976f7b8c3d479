/*
 * Maps the ViewUDFEntityData entity onto the vw_UDFEntityData view, giving every property an
 * explicit column name. Its key joins UDFEntityTypeID, UDFGUID, EntityGUID and CreatedDate, so one
 * entity may hold several entries for the same field when their creation dates differ.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ViewUDFEntityDataMap : EntityTypeConfiguration<ViewUDFEntityData>
    {
        public ViewUDFEntityDataMap()
        {
            // Primary Key
            this.HasKey(t => new { t.UDFEntityTypeID, t.UDFGUID, t.EntityGUID, t.CreatedDate });

            // Properties
            this.Property(t => t.UDFEntityTypeID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            // Table & Column Mappings
            this.ToTable("vw_UDFEntityData");
            this.Property(t => t.UDFEntityTypeID).HasColumnName("UDFEntityTypeID");
            this.Property(t => t.UDFGUID).HasColumnName("UDFGUID");
            this.Property(t => t.EntityGUID).HasColumnName("EntityGUID");
            // UDFValuesGUID, Data and ModifiedDate sit outside the key, so no key constraint
            // applies to them.
            this.Property(t => t.UDFValuesGUID).HasColumnName("UDFValuesGUID");
            this.Property(t => t.Data).HasColumnName("Data");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
        }
    }
}
