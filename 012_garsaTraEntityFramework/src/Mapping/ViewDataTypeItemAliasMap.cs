namespace garsaTra.EntityFramework.Mapping
{
    #region Using Directives
    using System.Data.Entity.ModelConfiguration;
    using garsaTra.EntityFramework.Entities;
    #endregion
    /// <summary>
    /// Maps the model member to the underlying column.
    /// </summary>
	public class ViewDataTypeItemAliasMap : EntityTypeConfiguration<ViewDataTypeItemAlias>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewDataTypeItemAliasMap"/> class.
        /// </summary>
        public ViewDataTypeItemAliasMap()
        {
            // Primary Key
            this.HasKey (t => new {t.DataTypeItemGUID, t.AliasGUID});

            // Table & Column Mappings
            this.ToTable("vw_DataTypeItemAlias");
            // Both columns make up the key, so each pair of item and alias appears as one entity;
            // duplicate pairs from the view would be merged.
            this.Property(t => t.DataTypeItemGUID).HasColumnName("DataTypeItemGUID");
            this.Property(t => t.AliasGUID).HasColumnName("AliasGUID");
            
        }
    }
}
