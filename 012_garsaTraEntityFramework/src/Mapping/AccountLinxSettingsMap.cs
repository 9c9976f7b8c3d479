/*
 * Maps per-user settings to tb_AccountLinxSettings with no relationships. Because Value is part of
 * the composite key with Name and User, one user may store several rows under the same name as
 * long as their values differ.
 */
using System.Data.Entity.ModelConfiguration;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Mapping
{
	public class AccountLinxSettingsMap : EntityTypeConfiguration<AccountLinxSettings>
	{
		public AccountLinxSettingsMap()
		{
			// Primary Key
			HasKey(t => new { t.Name, t.Value, t.User });

			// Properties
			Property(t => t.Name).IsRequired().HasMaxLength(50);
			Property(t => t.Value).IsRequired();
			Property(t => t.User).IsRequired().HasMaxLength(50);

			// Table & Column Mappings
			ToTable("tb_AccountLinxSettings");
			Property(t => t.Name).HasColumnName("Name");
			Property(t => t.Value).HasColumnName("Value");
			Property(t => t.User).HasColumnName("User");
		}
	}
}
