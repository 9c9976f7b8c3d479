/*
 * Entity Framework Code First configuration for Employee on tb_Employee: key EmployeeGUID,
 * required and length rules on text columns, an explicit column for each property, and four
 * relationships. Address and Shift are optional through AddressGUID and ShiftGuid; EmployeeType
 * and Language are required through Type and LanguageID.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class EmployeeMap : EntityTypeConfiguration<Employee>
    {
        public EmployeeMap()
        {
            // Primary Key
            this.HasKey(t => t.EmployeeGUID);

            // Properties
            this.Property(t => t.HolderType)
                .IsRequired()
                .HasMaxLength(1);

            // A null EmployeeNumber or one over 50 characters fails EF validation on save;
            // HolderType has the same rule with a one-character limit.
            this.Property(t => t.EmployeeNumber)
                .IsRequired()
                .HasMaxLength(50);

            // Notes has no length limit but must not be null when saved.
            this.Property(t => t.Notes)
                .IsRequired();

            // The device name columns may be null but hold at most 255 characters.
            this.Property(t => t.CreatedDeviceName)
                .HasMaxLength(255);

            this.Property(t => t.ModifiedDeviceName)
                .HasMaxLength(255);

            // Table & Column Mappings
            this.ToTable("tb_Employee");
            // These names match the properties, so renaming a property keeps it on the same
            // column.
            this.Property(t => t.EmployeeGUID).HasColumnName("EmployeeGUID");
            this.Property(t => t.HolderType).HasColumnName("HolderType");
            this.Property(t => t.EmployeeNumber).HasColumnName("EmployeeNumber");
            this.Property(t => t.SSN).HasColumnName("SSN");
            this.Property(t => t.Prefix).HasColumnName("Prefix");
            this.Property(t => t.FirstName).HasColumnName("FirstName");
            this.Property(t => t.MiddleName).HasColumnName("MiddleName");
            this.Property(t => t.LastName).HasColumnName("LastName");
            this.Property(t => t.Suffix).HasColumnName("Suffix");
            this.Property(t => t.AddressGUID).HasColumnName("AddressGUID");
            this.Property(t => t.TitleID).HasColumnName("TitleID");
            this.Property(t => t.LanguageID).HasColumnName("LanguageID");
            this.Property(t => t.DOB).HasColumnName("DOB");
            this.Property(t => t.HireDate).HasColumnName("HireDate");
            this.Property(t => t.Notes).HasColumnName("Notes");
            // Type holds the key into EmployeeType, set up as a required foreign key below.
            this.Property(t => t.Type).HasColumnName("Type");
            this.Property(t => t.PIN).HasColumnName("PIN");
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.CreatedDate).HasColumnName("CreatedDate");
            this.Property(t => t.Cost).HasColumnName("Cost");
            this.Property(t => t.CreatedByGUID).HasColumnName("CreatedByGUID");
            this.Property(t => t.CreatedDeviceTypeID).HasColumnName("CreatedDeviceTypeID");
            this.Property(t => t.CreatedDeviceName).HasColumnName("CreatedDeviceName");
            this.Property(t => t.ModifiedDate).HasColumnName("ModifiedDate");
            this.Property(t => t.ModifiedByGUID).HasColumnName("ModifiedByGUID");
            this.Property(t => t.ModifiedDeviceTypeID).HasColumnName("ModifiedDeviceTypeID");
            this.Property(t => t.ModifiedDeviceName).HasColumnName("ModifiedDeviceName");
            this.Property(t => t.LoginTypeID).HasColumnName("LoginTypeID");
            this.Property(t => t.Login).HasColumnName("Login");
            this.Property(t => t.Password).HasColumnName("Password");
            this.Property(t => t.ShiftGuid).HasColumnName("ShiftGuid");

            // Relationships
            this.HasOptional(t => t.Address)
                .WithMany(t => t.Employee)
                .HasForeignKey(d => d.AddressGUID);
            // By Entity Framework's default convention a required one-to-many also cascades
            // deletes from EmployeeType to its employees unless WillCascadeOnDelete(false) is
            // given.
            this.HasRequired(t => t.EmployeeType)
                .WithMany(t => t.Employee)
                .HasForeignKey(d => d.Type);
            this.HasRequired(t => t.Language)
                .WithMany(t => t.Employee)
                .HasForeignKey(d => d.LanguageID);
            // The inverse collection on Shift is Employees, where the other principal types use
            // Employee; each lambda names the property that exists on its type.
            this.HasOptional(t => t.Shift)
                .WithMany(t => t.Employees)
                .HasForeignKey(d => d.ShiftGuid);
        }
    }
}
