/*
 * Maps exporter support data, such as an Icon, to tb_AccountLinxExporterSupportData. Each row has
 * its own GUID key and a required link through ExporterGuid, so one exporter can own many of these
 * rows.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
	public class AccountLinxExporterSupportDataMap : EntityTypeConfiguration<AccountLinxExporterSupportData>
	{
		public AccountLinxExporterSupportDataMap()
		{
			// Primary Key
			HasKey(t => t.ExporterSupportGuid);

			// Table & Column Mappings
			ToTable("tb_AccountLinxExporterSupportData");
			Property(t => t.ExporterSupportGuid).HasColumnName("ExporterSupportGuid");
			Property(t => t.ExporterGuid).HasColumnName("ExporterGuid");
			Property(t => t.Icon).HasColumnName("Icon");

			// Relationships
			HasRequired(t => t.AccountLinxExporter)
				.WithMany(t => t.AccountLinxExporterSupportData)
				.HasForeignKey(d => d.ExporterGuid);

		}
	}
}
