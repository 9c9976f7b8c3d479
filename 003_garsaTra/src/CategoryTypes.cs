/*
 * Exposes the category type rows, loading them through DAL.CategoryTypes on first use. Every read
 * of Items rewrites the Description of the Activity, Employee, Site and Equipment rows with names
 * from EF.EntityDisplayNames. The rewrite touches only the in-memory table, and Add, Update,
 * Delete and Clear do nothing.
 */
using System;
using System.Data;

using DAL = garsaTra.DataLayer;
using dt = garsaTra.DataLayer.garsaTraDataSet;
using Common = garsaTra.Common;
using EF = garsaTra.EntityFramework;

namespace garsaTra
{
	public class CategoryTypes : DAL.IDataModifiable
	{
		#region "Member Variables"
		dt.CategoryTypeDataTable m_dtCategoryType;
		#endregion

		#region "Constructors/Destructors"
		public CategoryTypes()
		{
		}
		#endregion

		#region "Member Properties"
		public dt.CategoryTypeDataTable Items
		{
			get
			{
				// Lazy load: the first read fetches the table, and later reads reuse it until
				// Dispose drops it.
				if (m_dtCategoryType == null)
				{
					Load();
				}

				//  Replace type names with custom names.
				if (m_dtCategoryType != null)
				{
					// Runs on every access, not only after loading, so the display names are
					// fetched again each time.
					foreach (dt.CategoryTypeRow dr in m_dtCategoryType)
					{
						Common.CategoryType type = (garsaTra.Common.CategoryType)(dr.CategoryTypeID);
						// Any type ID outside these four cases keeps the description it had.
						switch (type)
						{
							case garsaTra.Common.CategoryType.Activity:
								dr.Description = EF.EntityDisplayNames.ActivityDisplayName();
								break;
							case garsaTra.Common.CategoryType.Employee:
								dr.Description = EF.EntityDisplayNames.EmployeeDisplayName();
								break;
							case garsaTra.Common.CategoryType.Site:
								dr.Description = EF.EntityDisplayNames.SiteDisplayName();
								break;
							case garsaTra.Common.CategoryType.Equipment:
								dr.Description = EF.EntityDisplayNames.EquipmentDisplayName();
								break;
						}
					}
				}
				return m_dtCategoryType;
			}
		}
		#endregion

		#region IDataModifiable Members
		public bool Changed
		{
			get { return false; }
		}
		public void Add()
		{
		}
		public void Update()
		{
		}
		public void Delete()
		{
		}
		public System.Data.DataRow DataRow
		{
			get { return null; }
		}
		public void Clear()
		{
		}
		public void Load()
		{
			// The using block disposes the data-access object once the table has been returned.
			using (DAL.CategoryTypes dal = new DAL.CategoryTypes())
			{
				m_dtCategoryType = dal.Load();
			}
		}
		public DataTable DataTable
		{
			get { return this.Items; }
		}
		#endregion

		#region IDisposable members
		public void Dispose()
		{
			if (m_dtCategoryType != null)
			{
				m_dtCategoryType.Dispose();
				m_dtCategoryType = null;
			}
		}
		#endregion
	}
}
