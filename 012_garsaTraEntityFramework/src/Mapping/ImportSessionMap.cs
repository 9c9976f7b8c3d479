/*
 * Maps ImportSession to tb_ImportSession, with an ImportSessionGUID key and ComputerName, UserName
 * and Date columns.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
    public class ImportSessionMap : EntityTypeConfiguration<ImportSession>
    {
        public ImportSessionMap()
        {
            // Primary Key
            this.HasKey(t => t.ImportSessionGUID);

            // Properties
            // Table & Column Mappings
            this.ToTable("tb_ImportSession");
            this.Property(t => t.ImportSessionGUID).HasColumnName("ImportSessionGUID");
            // ComputerName and UserName have no length or required rule here, so EF conventions
            // for their property types decide both.
            this.Property(t => t.ComputerName).HasColumnName("ComputerName");
            this.Property(t => t.UserName).HasColumnName("UserName");
            this.Property(t => t.Date).HasColumnName("Date");
        }
    }
}
