/*
 * Maps Company onto tb_Company with CompanyGUID as key, requires CompanyID, Name and Notes, and
 * links an optional Address through AddressGUID.
 */
using garsaTra.EntityFramework.Entities;
using System.Data.Entity.ModelConfiguration;

namespace garsaTra.EntityFramework.Mapping
{
    public class CompanyMap : EntityTypeConfiguration<Company>
    {
        public CompanyMap()
        {
            // Primary Key
            this.HasKey(t => t.CompanyGUID);

            // Properties
            this.Property(t => t.CompanyID)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(250);

            // Notes is required but has no maximum length, so the column is unbounded while a null
            // value is still rejected.
            this.Property(t => t.Notes)
                .IsRequired();

            // Table & Column Mappings
            this.ToTable("tb_Company");
            this.Property(t => t.CompanyGUID).HasColumnName("CompanyGUID");
            this.Property(t => t.CompanyID).HasColumnName("CompanyID");
            this.Property(t => t.Name).HasColumnName("Name");
            // AddressGUID may be null, meaning the company has no Address; when set it must match
            // an existing Address row.
            this.Property(t => t.AddressGUID).HasColumnName("AddressGUID");
            this.Property(t => t.Notes).HasColumnName("Notes");
            this.Property(t => t.Logo).HasColumnName("Logo");

            // Relationships
            this.HasOptional(t => t.Address)
                .WithMany(t => t.Company)
                .HasForeignKey(d => d.AddressGUID);
        }
    }
}
