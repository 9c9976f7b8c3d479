/*
 * Holds one category record in memory, tracks edits, and converts it to and from the data layer's
 * typed CategoryRow. Two flags track edits: _Changed records any field edit, and _CategoryChanged
 * records only a change of GUID or description. AssignToHolder uses _CategoryChanged, through
 * CategoryHolder, to decide whether to unassign and re-add a holder's link. Load reads by the
 * current GUID, so CategoryGUID must be set first, or the caller uses Load(Guid) or
 * LoadByHolderGUID, which set it. Add creates a GUID when none is set, reports it through the
 * GUIDUpdated delegate, then saves.
 */
using System;

using Common = garsaTra.Common;
using DAL = garsaTra.DataLayer;
using dt = garsaTra.DataLayer.garsaTraDataSet;
using Log = garsaTra.Logging.Log;

namespace garsaTra
{
	public class Category : DAL.IDataModifiable, IDisplay
	{
		private bool _Changed = false;
		/// <summary>
		/// Set only by the CategoryGUID and Description setters, and reset only at the end of
		/// AssignToHolder; Clear, ConvertFrom, Update and Add leave it as it is.
		/// </summary>
		private bool _CategoryChanged = false;
		private Guid _CategoryGUID = Guid.Empty;
		private String _Description = string.Empty;
		private Common.CategoryType _Type = Common.CategoryType.Employee;
		/// <summary>
		/// Add and Clear both put this back to 1; Display shows "Inactive" only when it is 0.
		/// </summary>
		private short _Status = 1;

		/// <summary>
		/// Set through the write-only GUIDUpdated property; Add invokes it only when it has to
		/// generate a new GUID.
		/// </summary>
		private GUIDUpdated m_delIDUpdated;

		#region "Constructors"
		public Category()
		{
		}
		#endregion

		#region "Public Properties"
		public Guid CategoryGUID
		{
			get { return _CategoryGUID; }
			set
			{
				//  Mark as changed when a new category is assigned
				if (value != _CategoryGUID)
				{
					_Changed = true;
					_CategoryChanged = true;
				}
				
				_CategoryGUID = value;
			}
		}
		public String Description
		{
			get { return _Description; }
			set
			{
				if (value != _Description)
				{
					_Changed = true;
					_CategoryChanged = true;
				}

				// The value is stored trimmed, so a null value throws here through Trim.
				_Description = value.Trim();
			}
		}
		public Common.CategoryType Type
		{
			get { return _Type; }
			set
			{
				// A type change counts as an edit only once a non-blank description exists, so
				// setting Type on a blank category leaves Changed false. Type never sets
				// _CategoryChanged.
				if ((value != _Type) && (Description.Trim().Length > 0))
				{
					_Changed = true;
				}

				_Type = value;
			}
		}
		public short Status
		{
			get { return _Status; }
			set
			{
				if (value != _Status)
				{
					_Changed = true;
				}

				_Status = value;
			}
		}
		#endregion

		#region "Data conversions"
		/// <summary>
		/// Clear runs first, so every field and _Changed start from defaults. Fields are then
		/// written directly, bypassing the setters, so a freshly converted category reports Changed
		/// as false. The GUID string is parsed by new Guid, and CategoryTypeID is cast to the enum
		/// without a range check.
		/// </summary>
		public void ConvertFrom(dt.CategoryRow dr)
		{
			Clear();

			_CategoryGUID = new System.Guid(dr.CategoryGUID);
			_Description = dr.Description;
			_Type = (Common.CategoryType)dr.CategoryTypeID;
			_Status = dr.Status;
		}
		/// <summary>
		/// Builds a typed row by adding the category's current values to a fresh table from
		/// DAL.Catagories.NewDataTable, with Type narrowed to short. Any failure is logged as a
		/// warning and rethrown.
		/// </summary>
		private static dt.CategoryRow ConvertToCategoryRow(Category c)
		{
			dt.CategoryDataTable dtDevices = DAL.Catagories.NewDataTable();
			dt.CategoryRow drCategory = null;
			try
			{
				drCategory = dtDevices.AddCategoryRow(c.CategoryGUID.ToString(),
							c.Description,
							(short)c.Type,
							c.Status);
			}
			catch (Exception e)
			{
				Log.Warning(e.Message);
				throw e;
			}
			finally
			{
				dtDevices.Dispose();
				dtDevices = null;
			}
			return drCategory;
		}
		/// <summary>
		/// Lets a CategoryRow be assigned straight to a Category variable; the result has Changed
		/// false.
		/// </summary>
		public static implicit operator Category(dt.CategoryRow cr)
		{
			Category C = new Category();
			C.ConvertFrom(cr);

			return C;
		}
		public static implicit operator dt.CategoryRow(Category c)
		{
			return ConvertToCategoryRow(c);
		}
		/// <summary>
		/// The DataRow property relies on this conversion when it casts the category.
		/// </summary>
		public static implicit operator System.Data.DataRow(Category c)
		{
			return ConvertToCategoryRow(c);
		}
		#endregion

		#region "Public Methods"
		public GUIDUpdated GUIDUpdated
		{
			set { m_delIDUpdated = value; }
		}
		/// <summary>
		/// Removes the record by the current GUID, then Clear leaves this object blank with an
		/// empty GUID.
		/// </summary>
		public void Delete()
		{
			DAL.Category dal = new DAL.Category();
			dal.Delete(_CategoryGUID);
			dal = null;

			_Changed = false;
			Clear();
		}
		/// <summary>
		/// Clears _Changed but not _CategoryChanged, so a later AssignToHolder still sees a pending
		/// reassignment.
		/// </summary>
		public void Update()
		{
			DAL.Category dal = new DAL.Category();
			dal.Update(this);
			dal = null;

			_Changed = false;
		}
		/// <summary>
		/// Example traces: with an empty GUID, the holder is unassigned and nothing is added. With
		/// a set GUID and _CategoryChanged true, the old link is unassigned and a new one dated now
		/// is added. With a set GUID and no change, no call is made at all and only the flags are
		/// reset.
		/// </summary>
		public void AssignToHolder(Guid HolderGUID)
		{
			CategoryHolder ch = new CategoryHolder();
			ch.HolderGUID = HolderGUID;

			if (_CategoryGUID == Guid.Empty)
			{
				//  A "no category" assignment, unassign before assigning.
				ch.Unassign();
			}
			else
			{
				//  A category assignment, 
				//  unassign before assigning ONLY if the category assignment changed
				if (_CategoryChanged)
				{
					ch.Unassign();
				}
			}

			//  make the assignment when category assignment changed
			if (_CategoryChanged && _CategoryGUID != Guid.Empty)
			{
				ch.CategoryGUID = _CategoryGUID;
				ch.AssignedDate = DateTime.Now;
				ch.Add();
			}
			ch.Dispose();
			ch = null;

			_CategoryChanged = false;
			_Changed = false;
		}
		/// <summary>
		/// Status is forced to 1 whatever it was before. Example: a new category with an empty GUID
		/// gets Guid.NewGuid(), the callback is told the new value, then DAL.Category.Add stores
		/// it.
		/// </summary>
		public void Add()
		{
			_Status = 1;

			if (_CategoryGUID == Guid.Empty)
			{
				_CategoryGUID = Guid.NewGuid();
				if (m_delIDUpdated != null)
					m_delIDUpdated(_CategoryGUID);
			}

			DAL.Category dal = new DAL.Category();
			dal.Add(this);
			dal = null;

			_Changed = false;
		}
		public System.Data.DataRow DataRow
		{
			get
			{
				return (System.Data.DataRow)this;
			}

		}
		public bool Changed
		{
			get { return _Changed; }
		}
		public void ClearChanged()
		{
			_Changed = false;
		}
		/// <summary>
		/// Resets _Changed but not _CategoryChanged, so a pending reassignment survives Clear.
		/// </summary>
		public void Clear()
		{
			_CategoryGUID = System.Guid.Empty;
			_Description = string.Empty;
			_Type = Common.CategoryType.Employee;
			_Status = 1;

			_Changed = false;
		}
		/// <summary>
		/// Has the same effect as ClearChanged.
		/// </summary>
		public void ResetChanged()
		{
			_Changed = false;
		}
		public System.Data.DataTable DataTable
		{
			get { return null; }
		}

		/// <summary>
		/// Looks up by _CategoryGUID and converts only the first returned row. A null or empty
		/// result raises RecordNotFound carrying the GUID, and the table is disposed either way.
		/// </summary>
		public void Load()
		{
			DAL.Catagories dal = new DAL.Catagories();
			dt.CategoryDataTable dtCategory = null;
			try
			{
				dtCategory = dal.Load(_CategoryGUID);

				if ((dtCategory != null) && (dtCategory.Count > 0))
				{
					ConvertFrom(dtCategory[0]);
				}
				else
				{
					throw new Common.RecordNotFound("Invalid CategoryGUID", _CategoryGUID);
				}
			    
				_Changed = false;
			}
			finally
			{
				if (dtCategory != null)
				{
					dtCategory.Dispose();
					dtCategory = null;
				}
			}
		}
		/// <summary>
		/// An empty HolderGUID returns without changing anything. Otherwise the first
		/// CategoryHolder row for the holder supplies the category GUID string, which is parsed and
		/// then loaded.
		/// </summary>
		public void LoadByHolderGUID(System.Guid HolderGUID)
		{
			if (HolderGUID != System.Guid.Empty)
			{
				CategoryHolders ch = new CategoryHolders();

				try
				{
					ch.LoadByHolderGUID(HolderGUID);
					if (ch.Items.Count == 0)
					{
						throw new Common.RecordNotFound("No current category found for HolderGUID", HolderGUID);
					}

					_CategoryGUID = new Guid(ch.Items[0].CategoryGUID);
					Load();
				}
				finally
				{
					ch = null;
				}
			}
		}
	    /// <summary>
	    /// Clear runs before the GUID is set, so no value from a previous record remains if Load
	    /// throws.
	    /// </summary>
	    public void Load(System.Guid CategoryGUID)
	    {
		    Clear();
		    _CategoryGUID = CategoryGUID;
		    Load();
	    }
	    public void Dispose()
		{
		}
		#endregion

		#region "Overrides"
		public override string ToString()
		{
			return _Description;
		}
		#endregion

		#region IDisplay members

		/// <summary>
		/// Only status 0 produces text; every other status shows as an empty string.
		/// </summary>
		public string Display
		{
		    get
		    {
                if (_Status == 0)
                    return "Inactive";
                else
                    return "";
		    }
		}
        #endregion

        #region IDataModifiable members
        /// <summary>
        /// Unlike CategoryGUID, this setter does not mark the category as changed.
        /// </summary>
        public Guid GUID
        {
            get
            {
                return _CategoryGUID;
            }
            set
            {
                _CategoryGUID = value;
            }
        }
        #endregion IDataModifiable members

    }
}
