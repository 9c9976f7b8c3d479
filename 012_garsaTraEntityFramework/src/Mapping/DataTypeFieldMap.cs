/*
 * Maps DataTypeField for Entity Framework 6: a field row belongs to exactly one DataType, may name
 * a DataFieldType, and may point to a second DataType through RelationDataTypeGUID. Besides the
 * keys, it maps name, size, status, audit columns and the TransmitFields and KeyField values to
 * same-named columns of the DataTypeFields table.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class DataTypeFieldMap : EntityTypeConfiguration<DataTypeField>
    {
        public DataTypeFieldMap()
        {
            // Primary Key
            this.HasKey(t => t.DataTypeFieldGUID);

            // Properties
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(50);

            // Only the created and modified device names are capped here; this entity maps no
            // inactivated audit columns.
            this.Property(t => t.CreatedDeviceName)
                .HasMaxLength(255);

            this.Property(t => t.ModifiedDeviceName)
                .HasMaxLength(255);


            // Table & Column Mappings
            this.ToTable("DataTypeFields");
            this.Property(t => t.DataTypeFieldGUID).HasColumnName("DataTypeFieldGUID");
            this.Property(t => t.DataTypeGUID).HasColumnName("DataTypeGUID");
            this.Property(t => t.DataFieldTypeID).HasColumnName("DataFieldTypeID");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Size).HasColumnName("Size");
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.RelationDataTypeGUID).HasColumnName("RelationDataTypeGUID");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
            this.Property(t => t.CreatedDeviceTypeID).HasColumnName("CreatedDeviceTypeID");
            this.Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.ModifiedByGUID).HasColumnName("ModifiedByGUID");
            this.Property(t => t.ModifiedDeviceTypeID).HasColumnName("ModifiedDeviceTypeID");
            this.Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");
            this.Property(t => t.TransmitFields).HasColumnName("TransmitFields");
            this.Property(t => t.KeyField).HasColumnName("KeyField");

            // Relationships
            this.HasOptional(t => t.DataFieldType)
                .WithMany(t => t.DataTypeFields)
                .HasForeignKey(d => d.DataFieldTypeID);
            
            // DataType must be present, so DataTypeGUID is a non-nullable foreign key, whereas the
            // optional DataFieldType and RelationDataType links let their keys be null.
            this.HasRequired(t => t.DataType)
                .WithMany(t => t.DataTypeFields)
                .HasForeignKey(d => d.DataTypeGUID);
            
            // DataTypeField refers to DataType twice, so each link names its own collection and
            // key; without this pairing, EF could not tell which collection, DataTypeFields or
            // DataTypeFieldRelation, belongs to which foreign key.
            this.HasOptional(t => t.RelationDataType)
                .WithMany(t => t.DataTypeFieldRelation)
                .HasForeignKey(d => d.RelationDataTypeGUID);
        }
    }
}
