/*
 * Represents one link between a holder GUID and a category, with assigned and unassigned dates;
 * each setter marks the link changed when the value differs. The Category property lazily creates
 * and loads a Category and wires its GUIDUpdated callback back here, so a GUID that Category.Add
 * generates flows into this link. Building a CategoryHolderRow reads Category.Type, so a
 * conversion can trigger a category load. Unassign, Add, Update and Delete forward to
 * DAL.CategoryHolder, and Add and Update skip the call when HolderGUID is empty.
 */
using System;
using System.Data;

using Common = garsaTra.Common;
using DAL = garsaTra.DataLayer;
using dt = garsaTra.DataLayer.garsaTraDataSet;
using Log = garsaTra.Logging.Log;

namespace garsaTra
{
	public class CategoryHolder : DAL.IDataModifiable
	{
		#region "Member Variables"
		/// <summary>
		/// Cached category, created on first access to Category and dropped by Dispose or Clear.
		/// </summary>
		private Category m_cCategory;
		private Object m_oHolder;
		private bool m_bChanged = false;
		private Guid m_gCategoryGUID = Guid.Empty;
		private Guid m_gHolderGUID = Guid.Empty;
		/// <summary>
		/// new DateTime() is DateTime.MinValue, which stays in place until a date is set or loaded.
		/// </summary>
		private DateTime m_dtAssignedDate = new DateTime();
		private DateTime m_dtUnassignedDate = new DateTime();
		#endregion

		#region "Constructors/Destructors"
		public CategoryHolder()
		{
		}
		#endregion

		#region "Public Properties"
		public Guid CategoryGUID
		{
			get { return m_gCategoryGUID; }
			set
			{
				if (value != m_gCategoryGUID)
					m_bChanged = true;

				m_gCategoryGUID = value;
			}
		}
		public Category Category
		{
			get
			{
				// On first access the category is created and its callback is wired. It is loaded
				// if a category GUID is already known, and cleared otherwise.
				if (m_cCategory == null)
				{
					m_cCategory = new Category();
					m_cCategory.GUIDUpdated = new GUIDUpdated(CategoryGUIDUpdated);
					if (m_gCategoryGUID != System.Guid.Empty)
					{
						m_cCategory.Load(m_gCategoryGUID);
					}
					else
					{
						m_cCategory.Clear();
					}
				}
				// Keeps the cache in step: if CategoryGUID moves from A to B after the first
				// access, the next access reloads category B.
				if (m_gCategoryGUID != m_cCategory.CategoryGUID)
				{
					m_cCategory.Load(m_gCategoryGUID);
				}

				return m_cCategory;
			}
		}
		public Guid HolderGUID
		{
			get { return m_gHolderGUID; }
			set
			{
				if (value != m_gHolderGUID)
					m_bChanged = true;

				m_gHolderGUID = value;
			}
		}
		public DateTime AssignedDate
		{
			get { return m_dtAssignedDate; }
			set
			{
				if (value != m_dtAssignedDate)
					m_bChanged = true;

				m_dtAssignedDate = value;
			}
		}
		public DateTime UnassignedDate
		{
			get { return m_dtUnassignedDate; }
			set
			{
				if (value != m_dtUnassignedDate)
					m_bChanged = true;

				m_dtUnassignedDate = value;
			}
		}
		#endregion

		#region "Public Methods"
		/// <summary>
		/// Called by Category.Add through the delegate. It goes through the setter, so the link is
		/// marked changed when the value differs.
		/// </summary>
		private void CategoryGUIDUpdated(Guid Guid)
		{
			CategoryGUID = Guid;
		}
		private void HolderGUIDUpdated(Guid Guid)
		{
			HolderGUID = Guid;
		}
		#endregion

		#region "Data Conversions"
		/// <summary>
		/// The dates are read by column name through the untyped indexer and passed through
		/// Common.Database.DBToDateTime instead of through the typed properties.
		/// </summary>
		public void ConvertFrom(DAL.garsaTraDataSet.CategoryHolderRow dr)
		{
			Clear();

			m_gCategoryGUID = new System.Guid(dr.CategoryGUID);
			m_gHolderGUID = new System.Guid(dr.HolderGUID);
			m_dtAssignedDate = Common.Database.DBToDateTime(dr["AssignedDate"]);
			m_dtUnassignedDate = Common.Database.DBToDateTime(dr["UnassignedDate"]);
		}
		/// <summary>
		/// Reads the type from ch.Category, which may load the category first. The row is added to
		/// a fresh table from DAL.CategoryHolders.NewDataTable, and any failure is logged and
		/// rethrown.
		/// </summary>
		private static dt.CategoryHolderRow ConvertToCategoryHolderRow(CategoryHolder ch)
		{
			dt.CategoryHolderDataTable dtCategoryHolder = DAL.CategoryHolders.NewDataTable();
			dt.CategoryHolderRow drCategoryHolder = null;

			try
			{
				drCategoryHolder = dtCategoryHolder.AddCategoryHolderRow(ch.CategoryGUID.ToString(),
																			Convert.ToInt16(ch.Category.Type),
																			ch.HolderGUID.ToString(),
																			ch.AssignedDate,
																			ch.UnassignedDate);
				// Overwrites both date columns with the output of DateTimeToDB, so the stored form
				// comes from that helper rather than from the raw DateTime given to
				// AddCategoryHolderRow.
				drCategoryHolder["AssignedDate"] = Common.Database.DateTimeToDB(ch.AssignedDate);
				drCategoryHolder["UnassignedDate"] = Common.Database.DateTimeToDB(ch.UnassignedDate); ;
			}
			catch (Exception e)
			{
				Log.Warning(e.Message);
				throw e;
			}
			finally
			{
				dtCategoryHolder.Dispose();
				dtCategoryHolder = null;
			}
			return drCategoryHolder;
		}
		public static implicit operator CategoryHolder(DAL.garsaTraDataSet.CategoryHolderRow cr)
		{
			CategoryHolder CH = new CategoryHolder();
			CH.ConvertFrom(cr);

			return CH;
		}
		public static implicit operator DAL.garsaTraDataSet.CategoryHolderRow(CategoryHolder c)
		{
			return ConvertToCategoryHolderRow(c);
		}
		public static implicit operator System.Data.DataRow(CategoryHolder c)
		{
			return ConvertToCategoryHolderRow(c);
		}
		#endregion

		#region IDataModifiable Members
		/// <summary>
		/// Sends only the holder GUID, so the data layer decides which of that holder's links are
		/// unassigned.
		/// </summary>
		public void Unassign()
		{
			DAL.CategoryHolder dal = new DAL.CategoryHolder();
			dal.Unassign(m_gHolderGUID);
			dal = null;
		}
		public void Unassign(System.Guid HolderGUID)
		{
			m_gHolderGUID = HolderGUID;
			Unassign();
		}
		/// <summary>
		/// A link is identified by its category, holder and assigned date together.
		/// </summary>
		public void Delete()
		{
			DAL.CategoryHolder dal = new DAL.CategoryHolder();
			dal.Delete(m_gCategoryGUID, m_gHolderGUID, m_dtAssignedDate);
			dal = null;
		}
		/// <summary>
		/// The changed flag is cleared even when the save is skipped because no holder is set.
		/// </summary>
		public void Update()
		{
			if (m_gHolderGUID != Guid.Empty)
			{
				DAL.CategoryHolder dal = new DAL.CategoryHolder();
				dal.Update(this);
				dal = null;
			}

			m_bChanged = false;
		}
		/// <summary>
		/// The changed flag is cleared even when the insert is skipped because no holder is set.
		/// </summary>
		public void Add()
		{
			if (m_gHolderGUID != Guid.Empty)
			{
				DAL.CategoryHolder dal = new DAL.CategoryHolder();
				dal.Add(this);
				dal = null;
			}

			m_bChanged = false;
		}
		public bool Changed
		{
			get { return m_bChanged; }
		}

		public System.Data.DataRow DataRow
		{
			get
			{
				return (DAL.garsaTraDataSet.CategoryHolderRow)this;
			}
		}

		/// <summary>
		/// Dispose runs first and drops the cached Category, so the next Category access rebuilds
		/// it.
		/// </summary>
		public void Clear()
		{
			this.Dispose();

			m_gCategoryGUID = System.Guid.Empty;
			m_gHolderGUID = System.Guid.Empty;
			m_dtAssignedDate = new DateTime();
			m_dtUnassignedDate = new DateTime();
			m_bChanged = false;
		}
		public System.Data.DataTable DataTable
		{
			get { return null; }
		}
		/// <summary>
		/// Does nothing; loading a link needs the three-key overload.
		/// </summary>
		public void Load()
		{
		}
		/// <summary>
		/// Loads by category, holder and assigned date and converts only the first row. No rows
		/// raises RecordNotFound, and every error is logged as a warning and rethrown.
		/// </summary>
		public void Load(System.Guid CaqtegoryGUID, System.Guid HolderGUID, DateTime AssignedDate)
		{
			DAL.CategoryHolders dal = new DAL.CategoryHolders();
			DAL.garsaTraDataSet.CategoryHolderDataTable dtCategoryHolder = null;
			try
			{
				dtCategoryHolder = dal.Load(CaqtegoryGUID, HolderGUID, AssignedDate);
				if (dtCategoryHolder.Rows.Count > 0)
				{
					ConvertFrom((dt.CategoryHolderRow)dtCategoryHolder.Rows[0]);
				}
				else
				{
					throw new Common.RecordNotFound("CategoryHolder not found");
				}
			}
			catch (Exception e)
			{
				Log.Warning(e.Message);
				throw e;
			}
			finally
			{
				if (dtCategoryHolder != null)
				{
					dtCategoryHolder.Dispose();
					dtCategoryHolder = null;
				}
				dal = null;
			}
		}
		/// <summary>
		/// Disposes the cached category and the holder object, and nulls both so later access
		/// starts fresh.
		/// </summary>
		public void Dispose()
		{
			if (m_cCategory != null)
			{
				m_cCategory.Dispose();
				m_cCategory = null;
			}
			if (m_oHolder != null)
			{
				((IDisposable)m_oHolder).Dispose();
				m_oHolder = null;
			}
		}
		#endregion
	}
}
