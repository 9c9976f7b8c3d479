/*
 * Reads and writes groups and their members for a repository built on a generic query base. The
 * Add overloads insert Group or GroupMember rows through the stored context in one batch. The read
 * methods filter on status, kind and creating device type. The member queries join active groups
 * to their active members, then to the site, employee or equipment row the member points to, and
 * flatten each match into a GrouppedMemberEntityData row.
 */
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.CustomEntities;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Interfaces;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Common;
using CollectorType = garsaTra.Common.CollectorType;
using Status = garsaTra.Common.Status;

namespace garsaTra.EntityFramework.QueryRepository
{
    public class GroupQueryRepository : NorneRixGenericQueryRepository
    {
        /// <summary>
        /// This constructor creates two separate GarsaTraContext instances, one handed to the base
        /// and one kept in _context, so the Add methods write through a different context than the
        /// one given to the base.
        /// </summary>
        public GroupQueryRepository() : base(new GarsaTraContext())
        {
            _context = new GarsaTraContext();
        }

        /// <summary>
        /// With this constructor the base and _context share the one context passed in.
        /// </summary>
        public GroupQueryRepository(AgarsaTraContext context) : base(context)
        {
            _context = context;
        }

		private AgarsaTraContext _context;

		/// <summary>
		/// Nulling _context after disposing it makes a second Dispose call do nothing, but any Add
		/// call after Dispose fails on the null context.
		/// </summary>
		public override void Dispose()
		{
			if (_context != null)
			{
				_context.Dispose();
				_context = null;
			}
		}
		/// <summary>
		/// Adds a single Group.
		/// </summary>
		/// <param name="item"></param>
		public void Add(Group item)
		{
			// Wraps the item in a one-element list so single and batch inserts follow the same
			// save path.
			Add(new List<Group> { item });
		}

		/// <summary>
		/// Adds a group of Groups.
		/// </summary>
		/// <param name="items"></param>
		public void Add(List<Group> items)
		{
			// Change detection is switched off while the items are attached, and the finally block
			// turns it back on even if SaveChanges throws. An empty list still reaches SaveChanges
			// with nothing attached, and a null list throws at the foreach.
			try
			{
				_context.AutoDetectedChangesEnabled = false;

				foreach (var item in items)
				{
					_context.Groups.Add(item);
				}

				_context.SaveChanges(false, false);
			}
			finally
			{
				_context.AutoDetectedChangesEnabled = true;
			}
		}

		/// <summary>
		/// Adds a single GroupMember.
		/// </summary>
		/// <param name="item"></param>
		public void Add(GroupMember item)
		{
			Add(new List<GroupMember> { item });
		}

		/// <summary>
		/// Adds a group of Group Members.
		/// </summary>
		/// <param name="items"></param>
		public void Add(List<GroupMember> items)
		{
			// Same batch pattern as the Group overload, attaching to GroupMembers instead of
			// Groups.
			try
			{
				_context.AutoDetectedChangesEnabled = false;

				foreach (var item in items)
				{
					_context.GroupMembers.Add(item);
				}

				_context.SaveChanges(false, false);
			}
			finally
			{
				_context.AutoDetectedChangesEnabled = true;
			}
		}

		/// <summary>
		/// Each enum argument is cast to short to match the stored columns. A group is returned
		/// only when all three values match, and results are sorted by Name.
		/// </summary>
		public List<Group> GetGroups(CollectorType deviceType, Status status, MobileGroupKind mobileGroupKind)
		{
			return GetAll<Group>()
					.Where(g => g.Status == (short)status && g.Kind == (short)mobileGroupKind && g.CreatedDeviceTypeID == (short)deviceType)
					.OrderBy(g => g.Name)
					.ToList();
		}

		/// <summary>
		/// The Sites and Employees branches inline the same two-step join as
		/// GetGrouppedEquipmentMembers. Any kind other than Sites, Employees or Equipment leaves
		/// result as null rather than an empty list.
		/// </summary>
		public virtual List<GrouppedMemberEntityData> GetGrouppedMembersEntityData(CollectorType deviceType, MobileGroupKind mobileGroupKind)
		{
			List<GrouppedMemberEntityData> result = null;
			switch (mobileGroupKind)
			{
				case MobileGroupKind.Sites:
					var sites = GetAll<Site>();
					var groupMembersSites = GetAll<GroupMember>().Where(x => x.Status == (short)garsaTra.Common.Status.Active && x.Kind == (short)mobileGroupKind);
					// Only the Group side is filtered by device type; members need only be active
					// and of the same kind. The join pairs each group with every active member
					// carrying its GroupGuid.
					var groupMemberGroupSites = GetAll<Group>().Where(x => x.Status == (short)garsaTra.Common.Status.Active && x.Kind == (short)mobileGroupKind && x.CreatedDeviceTypeID == (short)deviceType).Join(groupMembersSites, g => g.GroupGuid, m => m.GroupGuid, (g, m) => new { g, m });
					// This is an inner join on MemberGuid, so a member whose GUID matches no
					// SiteGUID produces no row. Nothing runs against the data until ToList.
					result =
						groupMemberGroupSites.Join(
									sites,
									h => h.m.MemberGuid,
									s => s.SiteGUID,
									(h, s) =>
											new GrouppedMemberEntityData
											{
												GrouppedMemberEntityDataGUID = h.m.GroupMemberGuid,
												GroupGUID = h.g.GroupGuid,
												GroupName = h.g.Name,
												MemberGUID = h.m.MemberGuid,
												MemberName = s.Name,
												MemberNumber = s.SiteNumber
											}
									).Distinct().ToList();
					break;
				case MobileGroupKind.Employees:
					var employees = GetAll<Employee>();
					var groupMembersEmployees = GetAll<GroupMember>().Where(x => x.Status == (short)garsaTra.Common.Status.Active && x.Kind == (short)mobileGroupKind);
					var groupMemberGroupEmployees = GetAll<Group>().Where(x => x.Status == (short)garsaTra.Common.Status.Active && x.Kind == (short)mobileGroupKind && x.CreatedDeviceTypeID == (short)deviceType).Join(groupMembersEmployees, g => g.GroupGuid, m => m.GroupGuid, (g, m) => new { g, m });
					// MemberName is built as first, middle and last name joined by single spaces,
					// so an empty middle name gives a double space, for example "Ann  Lee".
					result = groupMemberGroupEmployees.Join(
								employees,
								h => h.m.MemberGuid,
								e => e.EmployeeGUID,
								(h, e) =>
									new GrouppedMemberEntityData
									{
										GrouppedMemberEntityDataGUID = h.m.GroupMemberGuid,
										GroupGUID = h.g.GroupGuid,
										GroupName = h.g.Name,
										MemberGUID = h.m.MemberGuid,
										MemberName = e.FirstName + " " + e.MiddleName + " " + e.LastName,
										MemberNumber = e.EmployeeNumber
									}
									).Distinct().ToList();
					break;
				case MobileGroupKind.Equipment:
					result = GetGrouppedEquipmentMembers(deviceType, mobileGroupKind);
					break;
			}
			return result;
		}

		/// <summary>
		/// Follows the same filters and joins as the Sites and Employees branches, but matches on
		/// EquipmentGUID and takes the name from Description and the number from EquipmentNumber.
		/// </summary>
		private List<GrouppedMemberEntityData> GetGrouppedEquipmentMembers(CollectorType deviceType, MobileGroupKind mobileGroupKind)
		{
			var equipment = GetAll<Equipment>();
			var groupMembers = GetAll<GroupMember>().Where(x => x.Status == (short)garsaTra.Common.Status.Active && x.Kind == (short)mobileGroupKind);
			var groupMemberGroup = GetAll<Group>().Where(x => x.Status == (short)garsaTra.Common.Status.Active && x.Kind == (short)mobileGroupKind && x.CreatedDeviceTypeID == (short)deviceType).Join(groupMembers, g => g.GroupGuid, m => m.GroupGuid, (g, m) => new { g, m });
			var groupedMemberEquipment = groupMemberGroup.Join(
				equipment,
				h => h.m.MemberGuid,
				e => e.EquipmentGUID,
				(h, e) =>
					new GrouppedMemberEntityData
					{
						GrouppedMemberEntityDataGUID = h.m.GroupMemberGuid,
						GroupGUID = h.g.GroupGuid,
						GroupName = h.g.Name,
						MemberGUID = h.m.MemberGuid,
						MemberName = e.Description,
						MemberNumber = e.EquipmentNumber
					}
					).Distinct();

			return groupedMemberEquipment.ToList();
		}

		/// <summary>
		/// Gets data for every existing grouping in the system
		/// </summary>
		/// <param name="deviceType"></param>
		/// <param name="mobileGroupKind"></param>
		/// <param name="alwaysIncludeInGroups">If set to false, the global always include in groups set is ignored.  Otherwise sites with a true alwaysIncludeInGroups setting will always be included in the return list</param>
		/// <returns></returns>
		public virtual List<GrouppedMemberEntityData> GetGrouppedMembersEntityData(CollectorType deviceType, MobileGroupKind mobileGroupKind, bool alwaysIncludeInGroups)
		{
			// The body builds the same rows, with the same filters and joins for each kind, as the
			// two-argument overload.
			List<GrouppedMemberEntityData> result = null;
			switch (mobileGroupKind)
			{
				case MobileGroupKind.Sites:
					// Every site takes part in the join whatever its AlwaysIncludeInGroups
					// setting, so no group member is dropped because of that setting.
					var sites = GetAll<Site>();
					// Only members whose Status is Active and whose Kind equals the requested kind
					// take part in the join.
					var groupMembersSites = GetAll<GroupMember>().Where(x => x.Status == (short)garsaTra.Common.Status.Active && x.Kind == (short)mobileGroupKind);
					var groupMemberGroupSites = GetAll<Group>().Where(x => x.Status == (short)garsaTra.Common.Status.Active && x.Kind == (short)mobileGroupKind && x.CreatedDeviceTypeID == (short)deviceType).Join(groupMembersSites, g => g.GroupGuid, m => m.GroupGuid, (g, m) => new { g, m });
					result =
						groupMemberGroupSites.Join(
									sites,
									h => h.m.MemberGuid,
									s => s.SiteGUID,
									(h, s) =>
											new GrouppedMemberEntityData
											{
												GrouppedMemberEntityDataGUID = h.m.GroupMemberGuid,
												GroupGUID = h.g.GroupGuid,
												GroupName = h.g.Name,
												MemberGUID = h.m.MemberGuid,
												MemberName = s.Name,
												MemberNumber = s.SiteNumber
											}
									).Distinct().ToList();
					break;
				case MobileGroupKind.Employees:
					var employees = GetAll<Employee>();
					var groupMembersEmployees = GetAll<GroupMember>().Where(x => x.Status == (short)garsaTra.Common.Status.Active && x.Kind == (short)mobileGroupKind);
					var groupMemberGroupEmployees = GetAll<Group>().Where(x => x.Status == (short)garsaTra.Common.Status.Active && x.Kind == (short)mobileGroupKind && x.CreatedDeviceTypeID == (short)deviceType).Join(groupMembersEmployees, g => g.GroupGuid, m => m.GroupGuid, (g, m) => new { g, m });
					// An employee whose EmployeeGUID matches no member's MemberGuid is left out,
					// because this join is inner.
					result = groupMemberGroupEmployees.Join(
								employees,
								h => h.m.MemberGuid,
								e => e.EmployeeGUID,
								(h, e) =>
									new GrouppedMemberEntityData
									{
										GrouppedMemberEntityDataGUID = h.m.GroupMemberGuid,
										GroupGUID = h.g.GroupGuid,
										GroupName = h.g.Name,
										MemberGUID = h.m.MemberGuid,
										MemberName = e.FirstName + " " + e.MiddleName + " " + e.LastName,
										MemberNumber = e.EmployeeNumber
									}
									).Distinct().ToList();
					break;
				case MobileGroupKind.Equipment:
					// Equipment rows come from the shared helper, so changing that helper changes
					// both overloads.
					result = GetGrouppedEquipmentMembers(deviceType, mobileGroupKind);
					break;
			}
			return result;
		}
	}
}
