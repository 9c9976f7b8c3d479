/*
 * Wraps a CategoryHolderDataTable loaded either for every holder or for one holder. Each load
 * first calls Clear, which disposes the previous table. Add, Update and Delete do nothing, and
 * Changed is always false.
 */
using System;
using System.Data;

using DAL = garsaTra.DataLayer;
using dt = garsaTra.DataLayer.garsaTraDataSet;

namespace garsaTra
{
	public class CategoryHolders : DAL.IDataModifiable
	{
		#region "Member Variables"
		private dt.CategoryHolderDataTable m_dtCategoryHolder;
		#endregion

		#region "Constructors/Destructors"
		public CategoryHolders()
		{
		}
		#endregion

		#region "Member Properties"
		/// <summary>
		/// Null until a load runs, and again after Clear or Dispose.
		/// </summary>
		public dt.CategoryHolderDataTable Items
		{
			get { return m_dtCategoryHolder; }
		}
		#endregion

		#region "Public Methods"
		#endregion

		#region "Private Methods"
		#endregion

		#region "IDataModifiable Members"
		public void Delete()
		{
		}
		public void Update()
		{
		}
		public void Add()
		{
		}
		public bool Changed
		{
			get { return false; }
		}
		public DataRow DataRow
		{
			get { return null; }
		}
		public void Clear()
		{
			this.Dispose();
		}
		public DataTable DataTable
		{
			get { return this.Items; }
		}
		/// <summary>
		/// Clear disposes any earlier table before the new one replaces it.
		/// </summary>
		public void Load()
		{
			this.Clear();
			DAL.CategoryHolders dal = new DAL.CategoryHolders();
			m_dtCategoryHolder = dal.Load();
			dal = null;
		}
		/// <summary>
		/// Category.LoadByHolderGUID reads Items[0] from the table this fills.
		/// </summary>
		public void LoadByHolderGUID(System.Guid HolderGUID)
		{
			this.Clear();
			DAL.CategoryHolders dal = new DAL.CategoryHolders();
			m_dtCategoryHolder = dal.LoadByHolderGUID(HolderGUID);
			dal = null;
		}
		public void Dispose()
		{
			if (m_dtCategoryHolder != null)
			{
				m_dtCategoryHolder.Dispose();
				m_dtCategoryHolder = null;
			}
		}
		#endregion
	}
}
