/*
 * Maps the ViewUserDefinedFieldData entity onto the vw_UserDefinedFieldData view, combining an
 * entity's field data with the descriptive settings of its entity type, field group and field.
 * Nearly every descriptive column joins the twelve-part key; only Data, ModifiedDate and the three
 * UDFValues columns stay outside it. Required flags, length limits and explicit column names
 * complete the mapping.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ViewUserDefinedFieldDataMap : EntityTypeConfiguration<ViewUserDefinedFieldData>
    {
        public ViewUserDefinedFieldDataMap()
        {
            // Primary Key
            this.HasKey(t => new { t.EntityGUID, t.UDFEntityTypeID, t.UDFEntityTypeAbbreviation, t.UDFEntityTypeDescription, t.UDFGUID, t.UDFGroupDisplayName, t.UDFGroupDisplayOrder, t.UDFGroupTypeID, t.UDFDisplayName, t.UDFDescription, t.UDFDisplayOrder, t.CreatedDate });

            // Properties
            this.Property(t => t.UDFEntityTypeID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            // Abbreviation, group name, field name and field description are key parts, so each is
            // marked required, with limits of 250, 500, 400 and 500 characters.
            this.Property(t => t.UDFEntityTypeAbbreviation)
                .IsRequired()
                .HasMaxLength(250);

            // UDFEntityTypeDescription is required but given no length, so it keeps EF's default
            // string size.
            this.Property(t => t.UDFEntityTypeDescription)
                .IsRequired();

            this.Property(t => t.UDFGroupDisplayName)
                .IsRequired()
                .HasMaxLength(500);

            // The key parts UDFEntityTypeID, UDFGroupDisplayOrder, UDFGroupTypeID and
            // UDFDisplayOrder take their values from the view, not from database generation.
            this.Property(t => t.UDFGroupDisplayOrder)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(t => t.UDFGroupTypeID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(t => t.UDFDisplayName)
                .IsRequired()
                .HasMaxLength(400);

            this.Property(t => t.UDFDescription)
                .IsRequired()
                .HasMaxLength(500);

            this.Property(t => t.UDFDisplayOrder)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);


            // UDFValuesDisplayName is outside the key and not required, so it may be null but is
            // capped at 250 characters.
            this.Property(t => t.UDFValuesDisplayName)
                .HasMaxLength(250);

            // Table & Column Mappings
            this.ToTable("vw_UserDefinedFieldData");
            this.Property(t => t.EntityGUID).HasColumnName("EntityGUID");
            this.Property(t => t.UDFEntityTypeID).HasColumnName("UDFEntityTypeID");
            this.Property(t => t.UDFEntityTypeAbbreviation).HasColumnName("UDFEntityTypeAbbreviation");
            this.Property(t => t.UDFEntityTypeDescription).HasColumnName("UDFEntityTypeDescription");
            this.Property(t => t.UDFGUID).HasColumnName("UDFGUID");
            this.Property(t => t.UDFGroupDisplayName).HasColumnName("UDFGroupDisplayName");
            this.Property(t => t.UDFGroupDisplayOrder).HasColumnName("UDFGroupDisplayOrder");
            this.Property(t => t.UDFGroupTypeID).HasColumnName("UDFGroupTypeID");
            this.Property(t => t.UDFDisplayName).HasColumnName("UDFDisplayName");
            this.Property(t => t.UDFDescription).HasColumnName("UDFDescription");
            this.Property(t => t.UDFDisplayOrder).HasColumnName("UDFDisplayOrder");
            // Data, ModifiedDate, UDFValuesGUID and UDFValuesData carry no extra rules, only their
            // column names.
            this.Property(t => t.Data).HasColumnName("Data");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.UDFValuesGUID).HasColumnName("UDFValuesGUID");
            this.Property(t => t.UDFValuesData).HasColumnName("UDFValuesData");
            this.Property(t => t.UDFValuesDisplayName).HasColumnName("UDFValuesDisplayName");
        }
    }
}
