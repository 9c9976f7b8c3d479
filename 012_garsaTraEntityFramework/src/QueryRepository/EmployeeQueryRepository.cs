/*
 * Loads employee-related data for the UI and can optionally "curtain" it, keeping only the
 * employees who are children of a given parent in EmployeeParentChild. The public Get* methods
 * call overridable Load* methods, which hand off to DataLayer loader objects that return typed
 * DataTables. CurtainIfEnterprise then removes rows whose employee column holds a GUID outside the
 * logged-in user's child set. A second, LINQ-based path (GetEmployeesQuery and its callers) works
 * on Entity Framework entities, curtains by an explicit parent GUID, and attaches each employee's
 * category description. Email addresses are read and written as ContactInfo rows with holder type
 * "E".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using garsaTra.Common;
using garsaTra.DataLayer;
using Employees = garsaTra.DataLayer.Employees;
using garsaTra.DataLayer.Policies;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;
using Employee = garsaTra.EntityFramework.Entities.Employee;
using Category = garsaTra.EntityFramework.Entities.Category;
using CategoryHolder = garsaTra.EntityFramework.Entities.CategoryHolder;

namespace garsaTra.EntityFramework.QueryRepository
{
	public class EmployeeQueryRepository : GenericQueryRepository
	{
		public EmployeeQueryRepository() : base(new GarsaTraContext()) {}
		public EmployeeQueryRepository(AgarsaTraContext Context) : base(Context) {}

		public bool ValidPIN(Guid EmployeeGUID, string ePIN)
		{
			// True only when no employee other than EmployeeGUID already has this PIN. Example: if
			// A has "1234", checking B with "1234" gives false, while checking A itself with
			// "1234" gives true because A's own row is excluded.
			return GetAllIncludingLocal<Employee>(e => e.EmployeeGUID!=EmployeeGUID && e.PIN == ePIN).Count() == 0;
		}

		public string GetEmployeeEmail(string EmployeeGUID)
		{
			// Matches on contact type Email, this holder GUID (passed as a string) and holder type
			// "E", and returns the Data of the first match, or null if there is none.
			return GetAll<ContactInfo>(ci => ci.ContactInfoTypeID == (int)garsaTra.Common.ContactInfoType.Email && ci.HolderGUID == EmployeeGUID && ci.HolderType == "E")
				.Select(s => s.Data)
				.FirstOrDefault();
		}

		public void SetEmployeeEmail(string EmployeeGUID, string EmailAddress)
		{
			// Uses the same lookup as GetEmployeeEmail, so a later read finds the row written
			// here.
			var ci = GetAll<ContactInfo>(c => c.ContactInfoTypeID == (int)garsaTra.Common.ContactInfoType.Email && c.HolderGUID == EmployeeGUID && c.HolderType == "E").FirstOrDefault();
			if (ci == null)
			{
				// When there is no existing row, a new entity is created and its key fields are
				// filled so the lookup above will match it; AltData is set to an empty string
				// rather than left unset.
				ci = CreateNewEntity<ContactInfo>();
				ci.HolderGUID = EmployeeGUID;
				ci.HolderType = "E";
				ci.AltData = "";
				ci.ContactInfoTypeID = (short)garsaTra.Common.ContactInfoType.Email;
			}
			// Set on both paths, so an existing address is overwritten in place. The method issues
			// no save itself.
			ci.Data = EmailAddress;
		}
		/// <summary>
		/// A general search: no "all" entry and no active-only filter. Empty name filters plus an
		/// empty GUID make GetEmployee load every employee.
		/// </summary>
		public garsaTraDataSet.EmployeeDataTable GetEmployees(bool CurtainTable, bool LastNameFirst, string FirstName = "", string LastName = "", string DisplayName = "", Guid EmployeeGuid = default(Guid))
		{
			return GetEmployeeDataTable(
				CurtainTable,
				LastNameFirst,
				false,
				FirstName,
				LastName,
				DisplayName,
				false,
				EmployeeGuid
			);
		}

		public garsaTraDataSet.EmployeeDataTable GetEmployeeSelectionList(bool CurtainTable, bool LastNameFirst)
		{
			// No filters, so GetEmployee takes its load-all branch, here with the "all" entry
			// added and only active employees.
			return GetEmployeeDataTable(CurtainTable, LastNameFirst, true, "", "", "", true, Guid.Empty);
		}

		public garsaTraDataSet.EmployeeDataTable GetActiveOnlyEmployees(bool CurtainTable, bool LastNameFirst)
		{
			return GetEmployeeDataTable(CurtainTable, LastNameFirst, false, "", "", "", true, Guid.Empty);
		}

		public garsaTraDataSet.EmployeeDataTable GetEmployeeDataTable(bool CurtainTable, bool LastNameFirst, bool AddAll, string FirstName, string LastName, string DisplayName, bool ActiveOnly, Guid EmployeeGuid)
		{
			// Loads first and then filters; every Get* wrapper below follows this
			// load-then-curtain order.
			var emps = GetEmployee(LastNameFirst, AddAll, FirstName, LastName, DisplayName, ActiveOnly, EmployeeGuid);
			CurtainIfEnterprise(CurtainTable, emps);
			return emps;
		}

		public garsaTraDataSet.EmployeeDataTable GetTimeCardDataTable(bool CurtainTable, bool LastNameFirst, Guid siteGUID, DateTime StartDate, DateTime StopDate)
		{
			var employees = LoadForTimeCard(LastNameFirst, siteGUID, StartDate, StopDate);
			CurtainIfEnterprise(CurtainTable, employees);
			return employees;
		}

		public garsaTraDataSet.DeviceHolderActivityDataTable GetDeviceHolderTable(bool CurtainTable, bool LastNameFirst, string DeviceType)
		{
			var devices = LoadDeviceAndHolders(LastNameFirst, DeviceType);
			CurtainIfEnterprise(CurtainTable, devices);
			return devices;
		}

		public VKDDataSet.EmployeeVKDGroupDataTable GetEmployeeVKDGroupsDataTable(bool CurtainTable, bool LastNameFirst, Guid EmployeeGuid)
		{
			var devices = LoadEmployeeVKDGroups(LastNameFirst, EmployeeGuid);
			CurtainIfEnterprise(CurtainTable, devices);
			return devices;
		}

		public dsPoliciesAndGroups.EmployeePolicyGroupDataTable GetEmployeePolicyGroup(bool CurtainTable, bool LastNameFirst)
		{
			var groups = LoadEmployeePolicyGroups(LastNameFirst);
			CurtainIfEnterprise(CurtainTable, groups);
			return groups;
		}

		public garsaTraDataSet.EmployeeDataTable GetTransferKeytabs(bool CurtainTable, bool LastNameFirst, DateTime issuedDate)
		{
			var tabs = LoadTransferKeytabs(LastNameFirst, issuedDate);
			CurtainIfEnterprise(CurtainTable, tabs);
			return tabs;
		}

		public garsaTraDataSet.EmployeeDataTable GetExpenses(bool CurtainTable, bool LastNameFirst, DateTime StartDate, DateTime StopDate)
		{
			var expenses = LoadForExpenses(LastNameFirst, StartDate, StopDate);
			CurtainIfEnterprise(CurtainTable, expenses);
			return expenses;
		}

		public garsaTraDataSet.FieldNoteDataTable GetFieldNotes(bool CurtainTable, bool LastNameFirst, Guid EmployeeId, short FieldNoteType, bool Dashboard)
		{
			var notes = LoadForFieldNotes(LastNameFirst, EmployeeId, FieldNoteType, Dashboard);
			CurtainIfEnterprise(CurtainTable, notes);
			return notes;
		}

		public garsaTraDataSet.TimeRecordDataTable GetTimeRecords(bool CurtainTable, bool LastNameFirst, Guid EmployeeId, DateTime StartDate, DateTime StopDate, bool IncludeIncompleteRecords)
		{
			var records = LoadForTimeRecords(LastNameFirst, EmployeeId, StartDate, StopDate, IncludeIncompleteRecords);
			CurtainIfEnterprise(CurtainTable, records);
			return records;
		}

		public garsaTraDataSet.EmployeeDataTable GetEmployeesWithoutKeytabs(bool CurtainTable, bool LastNameFirst)
		{
			var employees = LoadNoKeytabs(LastNameFirst);
			CurtainIfEnterprise(CurtainTable, employees);
			return employees;
		}

		private void CurtainIfEnterprise<T>(bool Curtain, T Table) where T : DataTable
		{
			if (Curtain)
			{
				// The set always contains Guid.Empty, so the Any check is true only when the
				// logged-in user has at least one child. A user with no children gets the table
				// back unfiltered.
				var curtainSet = GetCurtainedSetForLoggedInUser();
				if (curtainSet.Any(x => x != Guid.Empty))
				{
					CurtainTable(Table, curtainSet);
					// Commits the row state of the remaining rows, so the filtered table is
					// returned with no pending changes.
					Table.AcceptChanges();
				}
			}
		}

		public virtual garsaTraDataSet.EmployeeDataTable GetEmployee(bool LastNameFirst, bool AddAll, string FirstName, string LastName, string DisplayName, bool ActiveOnly, Guid EmployeeGuid)
		{
			using (var loader = new Employees())
			{
				// Only when all three names are null or empty and the GUID is empty does this use
				// GetAllEmployees; if any filter is given, every argument goes to GetEmployee.
				if (string.IsNullOrEmpty(FirstName) && string.IsNullOrEmpty(LastName) && string.IsNullOrEmpty(DisplayName) && EmployeeGuid == Guid.Empty)
				{
					return loader.GetAllEmployees(LastNameFirst, AddAll, ActiveOnly);
				}
				return loader.GetEmployee(LastNameFirst, AddAll, FirstName, LastName, DisplayName, ActiveOnly, EmployeeGuid);
			}
		}

		public virtual garsaTraDataSet.EmployeeDataTable LoadForTimeCard(bool LastNameFirst, Guid siteGUID, DateTime StartDate, DateTime StopDate)
		{
			using (var loader = new Employees())
			{
				return loader.LoadForTimeCard(LastNameFirst, siteGUID, StartDate, StopDate);
			}
		}

		public virtual garsaTraDataSet.DeviceHolderActivityDataTable LoadDeviceAndHolders(bool LastNameFirst, string DeviceType)
		{
			using (var loader = new DevicesAndHolders())
			{
				return loader.Load(LastNameFirst, DeviceType);
			}
		}

		public virtual VKDDataSet.EmployeeVKDGroupDataTable LoadEmployeeVKDGroups(bool LastNameFirst, Guid EmployeeGuid)
		{
			return new EmployeeVKDGroups().GetByEmployeeGUID(LastNameFirst, EmployeeGuid);
		}

		public virtual dsPoliciesAndGroups.EmployeePolicyGroupDataTable LoadEmployeePolicyGroups(bool LastNameFirst)
		{
			return new DataLayer.Policies.EmployeePolicyGroup.EmployeePolicyGroup().Load(LastNameFirst);
		}

		public virtual garsaTraDataSet.EmployeeDataTable LoadTransferKeytabs(bool LastNameFirst, DateTime issuedDate)
		{
			using (var loader = new Employees())
			{
				return loader.LoadTransferKeytabs(LastNameFirst, issuedDate);
			}
		}

		public virtual garsaTraDataSet.EmployeeDataTable LoadForExpenses(bool LastNameFirst, DateTime StartDate, DateTime StopDate)
		{
			using (var loader = new Employees())
			{
				return loader.LoadForExpenses(LastNameFirst, StartDate, StopDate);
			}
		}

		public virtual garsaTraDataSet.FieldNoteDataTable LoadForFieldNotes(bool LastNameFirst, Guid EmployeeId, short FieldNoteType, bool Dashboard)
		{
			return new garsaTra.DataLayer.FieldNotes().Load(Guid.Empty, LastNameFirst, FieldNoteType, Dashboard);
		}

		public virtual garsaTraDataSet.TimeRecordDataTable LoadForTimeRecords(bool LastNameFirst, Guid EmployeeId, DateTime StartDate, DateTime StopDate, bool IncludeIncompleteRecords)
		{
			return new TimeRecords().Load(LastNameFirst, EmployeeId, StartDate, StopDate, IncludeIncompleteRecords);
		}

		public virtual garsaTraDataSet.EmployeeDataTable LoadNoKeytabs(bool LastNameFirst)
		{
			using (var loader = new Employees())
			{
				return loader.LoadNoKeytabs(LastNameFirst);
			}
		}

		public virtual HashSet<Guid> GetCurtainedSetForLoggedInUser()
		{
			// Example: a user who is parent of X and Y gets {X, Y, Guid.Empty}. Including
			// Guid.Empty means rows that store an empty GUID survive CurtainTable.
			return new HashSet<Guid>(GetChildrenGuidsForLoggedInUser()) {Guid.Empty};
		}

		private List<Guid> GetChildrenGuidsForLoggedInUser()
		{
			var loggedInUser = GetLoggedInUser();
			// Parent-child links are looked up for the user taken from UserContext.LoggedInUser.
			return GetAll<EmployeeParentChild>(x => x.ParentGuid == loggedInUser)
				.Select(x => x.ChildGuid)
				.ToList();
		}

		public virtual Guid GetLoggedInUser()
		{
			return UserContext.LoggedInUser;
		}

		private void CurtainTable<T>(T Table, HashSet<Guid> Employees) where T : DataTable
		{
			var column = GetColumnName(Table);
			// Rows whose column is DBNull are always kept. The candidates are copied with ToList
			// before any removal, because removing from Rows while it is being enumerated would
			// throw. The column text must parse as a GUID, or new Guid throws FormatException.
			foreach (var row in Table.Rows.Cast<DataRow>().Where(row => row[column] != DBNull.Value && !Employees.Contains(new Guid(row[column].ToString()))).ToList())
			{
				Table.Rows.Remove(row);
			}
		}

		private static string GetColumnName<T>(T Table) where T : DataTable
		{
			string column;
			// The table's type picks the column that identifies the employee; any table type not
			// listed here throws NotSupportedException.
			if (Table is garsaTraDataSet.EmployeeDataTable || Table is VKDDataSet.EmployeeVKDGroupDataTable || Table is dsPoliciesAndGroups.EmployeePolicyGroupDataTable || Table is garsaTraDataSet.TimeRecordDataTable)
			{
				column = "EmployeeGuid";
			}
			else if (Table is garsaTraDataSet.DeviceHolderActivityDataTable)
			{
				column = "HolderGuid";
			}
			else if (Table is garsaTraDataSet.FieldNoteDataTable)
			{
				column = "CreatedByEmployeeGuid";
			}
			else
			{
				throw new NotSupportedException(string.Format("CurtainTable does not support the type {0}", Table.GetType()));
			}
			return column;
		}

		public IQueryable<Employee> GetEmployeesQuery(bool CurtainTable, Guid EmployeeId)
		{
			var employees = GetAll<Employee>();

			if (CurtainTable)
			{
				// Curtains by the EmployeeId argument, not by the logged-in user.
				employees = CurtainEmployees(EmployeeId, employees);
			}

			var categoryHolders = GetAll<CategoryHolder>();
			var categories = GetAll<Category>();
			var holdersWithCategories =
				from holder in categoryHolders
				join category in categories on holder.CategoryGUID equals category.CategoryGUID
				select new {holder, category};

			// A left outer join, so employees without a category are kept with a null
			// categoryHolder. An employee with several category holders appears once per category.
			var employeesWithCategories =
				from employee in employees
				join holder in holdersWithCategories on employee.EmployeeGUID equals holder.holder.HolderGUID into categoryHolderLOJ
				from categoryHolder in categoryHolderLOJ.DefaultIfEmpty()
				select new {employee, categoryHolder};

			// Enumerating here runs the query once to set CategoryDescription; the returned query
			// is deferred and runs again when the caller enumerates it.
			foreach (var employeeAndCategory in employeesWithCategories)
			{
				if (employeeAndCategory.categoryHolder != null)
				{
					employeeAndCategory.employee.CategoryDescription = employeeAndCategory.categoryHolder.category.Description;
				}
			}

			return employeesWithCategories.Select(employeeAndCategory => employeeAndCategory.employee);
		}

		public List<Employee> GetEmployees(bool CurtainTable, Guid EmployeeId)
		{
			return GetEmployeesQuery(CurtainTable, EmployeeId).ToList();
		}

		public List<Employee> GetActiveEmployees(bool CurtainTable, Guid EmployeeId)
		{
			// In this method an active employee is any employee whose Status is nonzero.
			return GetEmployeesQuery(CurtainTable, EmployeeId).Where(x => x.Status != 0).ToList();
		}

		public Employee GetEmployeeByNameAndNumber(string prefix, string firstName, string middleName, string lastName, string suffix, string employeeNumber)
		{
			// Null arguments become empty strings, so a null argument matches only employees whose
			// stored field is an empty string. The result is the first exact match on all six
			// fields, or null if there is none.
			prefix = prefix ?? string.Empty;
			firstName = firstName ?? string.Empty;
			middleName = middleName ?? string.Empty;
			lastName = lastName ?? string.Empty;
			suffix = suffix ?? string.Empty;
			employeeNumber = employeeNumber ?? string.Empty;
			return GetAll<Employee>().FirstOrDefault(
				x => x.Prefix == prefix 
				&& x.FirstName == firstName 
				&& x.MiddleName == middleName 
				&& x.LastName == lastName 
				&& x.Suffix == suffix 
				&& x.EmployeeNumber == employeeNumber);
		}

		private IQueryable<Employee> GetCurtainEmployees(bool showActiveEmployeesOnly, bool curtainEmployees, Guid employeeGuid)
		{
			// When showActiveEmployeesOnly is false the filter keeps every employee; when it is
			// true, only those with Status 1.
			IQueryable<Employee> employees = GetAll<Employee>().Where(x => !showActiveEmployeesOnly || x.Status == 1);
			if (curtainEmployees)
			{
				employees = CurtainEmployees(employeeGuid, employees);
			}
			return employees;
		}

		private IQueryable<Employee> CurtainEmployees(Guid employeeId, IQueryable<Employee> employees)
		{
			var curtainableEmployees = GetAll<EmployeeParentChild>(x => x.ParentGuid == employeeId);
			if (curtainableEmployees.Any())
			{
				// Runs only when the parent has children; otherwise the input query is returned
				// unchanged. Example: parent P with children X and Y narrows the result to X and
				// Y, and P itself is kept only if it is also listed as a child.
				employees = employees.Join(curtainableEmployees, e => e.EmployeeGUID, epc => epc.ChildGuid, (e, epc) => e);
			}
			return employees;
		}
	}
}
