/*
 * Maps exporter settings to tb_AccountLinxExporterSettings for Entity Framework as name/value
 * rows. The key is the exporter GUID plus Name, so each exporter holds at most one row per setting
 * name, and every row must belong to an existing exporter.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
	public class AccountLinxExporterSettingsMap : EntityTypeConfiguration<AccountLinxExporterSettings>
	{
		public AccountLinxExporterSettingsMap()
		{
			// Primary Key
			HasKey(t => new { t.ExporterGUID, t.Name });

			// Properties
			Property(t => t.Name).IsRequired().HasMaxLength(50);
			Property(t => t.Value).IsRequired();

			// Table & Column Mappings
			ToTable("tb_AccountLinxExporterSettings");
			Property(t => t.ExporterGUID).HasColumnName("ExporterGUID");
			Property(t => t.Name).HasColumnName("Name");
			Property(t => t.Value).HasColumnName("Value");

			// Relationships
			HasRequired(t => t.AccountLinxExporter)
				.WithMany(t => t.AccountLinxExporterSettings)
				.HasForeignKey(d => d.ExporterGUID);

		}
	}
}
