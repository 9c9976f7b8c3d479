/*
 * Builds device records and settings from a sync response, one element at a time. Each Start
 * method gets the element's attributes and usually the parent's holder. It returns a holder (an
 * *Item, Pair, Hashtable, Licenses or Daylight), the parent itself for child elements that write
 * into it, or null. The matching End method gets that holder and the element's text or a
 * connection, and either fills a field or saves or removes the record. SyncCounts is tallied when
 * records start, and AppSettings is written from the settings, daylight and licence sections. Role
 * permissions are kept between elements in a static table, so security roles must come before the
 * employees that name them.
 */
using System;
using System.Collections;
using System.Data.SqlServerCe;
using garsaTra.CF.Data;
using garsaTra.CF.Util;
using RalsaTix.Net.XmlParsers;

namespace RalsaTix.Net
{
	/// <summary>
	/// Stores what a jobClockNET response carries. ResponseHandler calls one Start method when an
	/// element opens (it returns the object that the element's children fill) and one End method
	/// when it closes (the record is then saved through the shared connection). Records come from
	/// the server, so they are stored as sent and seen in this sync; a record whose status is 0
	/// (inactive on the server) is removed from the device. Sections that the device's schema has no
	/// table for (aliases, data types and items, storyboards, included cost codes) are read and
	/// dropped.
	/// </summary>
	static class ResponseData
	{
		/// <summary>
		/// A bit-flag combination: each record from the server is marked both as sent and as seen
		/// in the last sync.
		/// </summary>
		private const int FROM_SERVER = EntityStatus.Sent | EntityStatus.InLastSync;

		// Permissions of the packet's security roles, by role guid, for the employees that follow.
		private static Hashtable _rolePermissions = new Hashtable();

		#region Holders

		/// <summary>
		/// Carries an employee between its Start and End. Assigned devices and the inactive flag
		/// wait here until End decides whether to save or remove.
		/// </summary>
		private class EmployeeItem
		{
			public Employee Employee;
			public ArrayList Devices = new ArrayList();
			public bool Inactive;
		}

		private class SiteItem
		{
			public Jobsite Jobsite;
			public ArrayList Devices = new ArrayList();
			public bool Inactive;
		}

		private class ActivityItem
		{
			public Activity Activity;
			public bool Inactive;
		}

		private class EquipItem
		{
			public Equipment Equipment;
			/// <summary>
			/// Stays null until the first photo element. Equipment without any photos therefore
			/// leaves its stored media untouched, instead of being set to an empty list.
			/// </summary>
			public ArrayList Photos;
			public bool Inactive;
		}

		private class GroupItem
		{
			public Group Group;
			public ArrayList MemberGuids = new ArrayList();
			public bool Inactive;
		}

		/// <summary>
		/// A general holder reused by several sections: messages (Owner is the target list, Code is
		/// the code), contacts (Owner is the ContactInformation, Name is the type), languages
		/// (Owner is the Hashtable, Name is the id), the application (Name and version in Code) and
		/// settings (Name).
		/// </summary>
		private class Pair
		{
			public object Owner;
			public string Name;
			public string Code;
		}

		private class Licenses
		{
			public bool PocketClock;
			public bool JobClockReader;
			/// <summary>
			/// Bit 1 is Expenses and bit 2 is Equipment, as set by
			/// StartPacketSystemLicensesLicense; both give 3.
			/// </summary>
			public int ModuleMask;
		}

		private class Daylight
		{
			public string Follow;
			public DateTime Start;
			public DateTime End;
			public int Delta;
		}

		#endregion

		#region Attributes

		public static DateTime GetAttributeDateTime(string value)
		{
			// A missing attribute gives DateTime.MinValue instead of a parse error, so optional
			// dates such as returnedDate can be absent.
			return value == null ? DateTime.MinValue : FormatXml.DateTimeFromValue(value);
		}

		private static Guid GetGuid(Attributes attributes, string name)
		{
			string value = attributes.getValue(name);
			// A missing or empty attribute gives Guid.Empty instead of a parse error.
			return string.IsNullOrEmpty(value) ? Guid.Empty : FormatXml.GuidFromValue(value);
		}

		/// <summary>The server's status: 1 active (the default), 0 inactive.</summary>
		private static bool IsInactive(Attributes attributes)
		{
			// Only the exact text "0" means inactive; a missing status or any other value keeps
			// the record.
			return attributes.getValue("status") == "0";
		}

		#endregion

		#region Messages

		public static object StartMessagesMessage(Attributes attributes, TupleList infoMessages, TupleList errorMessages)
		{
			Pair message = new Pair();
			// Only type "error" goes to the error list; a missing or other type counts as
			// information.
			message.Owner = attributes.getValue("type") == "error" ? errorMessages : infoMessages;
			// A message without a code is stored with code "0".
			message.Code = attributes.getValue("code") ?? "0";
			return message;
		}

		public static void EndMessagesMessage(object obj, string inner)
		{
			Pair message = (Pair)obj;
			((TupleList)message.Owner).Add(new Tuple(message.Code, inner));
		}

		#endregion

		#region Shared address, contact and comment elements

		public static object StartPacketEmployeesEmployeeAddress(Attributes attributes, object obj)
		{
			Address address = new Address();
			// The address is hung on the employee at once and returned, so its child elements
			// (lines, city, geoCoordinate) fill it directly.
			address.Guid = GetGuid(attributes, "guid");
			((EmployeeItem)obj).Employee.Address = address;
			return address;
		}

		public static object StartPacketSitesSiteAddress(Attributes attributes, object obj)
		{
			Address address = new Address();
			address.Guid = GetGuid(attributes, "guid");
			((SiteItem)obj).Jobsite.Address = address;
			return address;
		}

		/// <summary>Location keeps the coordinate as the element it came in (Address.ToXml sends it back as is).</summary>
		public static object StartAnyAddressGeoCoordinate(Attributes attributes, object obj)
		{
			((Address)obj).Location = "<geoCoordinate><latitude></latitude><longitude></longitude></geoCoordinate>";
			// The coordinate is kept as an XML template with empty latitude and longitude. The
			// same address is returned so that the latitude and longitude Ends can fill the
			// template in place.
			return obj;
		}

		public static void EndAnyAddressAddress1(object obj, string inner) { ((Address)obj).Address1 = FormatXml.StringFromValue(inner); }
		public static void EndAnyAddressAddress2(object obj, string inner) { ((Address)obj).Address2 = FormatXml.StringFromValue(inner); }
		public static void EndAnyAddressCity(object obj, string inner) { ((Address)obj).City = FormatXml.StringFromValue(inner); }
		public static void EndAnyAddressState(object obj, string inner) { ((Address)obj).State = FormatXml.StringFromValue(inner); }
		public static void EndAnyAddressZip(object obj, string inner) { ((Address)obj).Zip = FormatXml.StringFromValue(inner); }
		public static void EndAnyAddressCountry(object obj, string inner) { ((Address)obj).Country = FormatXml.StringFromValue(inner); }

		/// <summary>
		/// Parsed with the invariant culture, so "0.25" reads the same on every device locale.
		/// </summary>
		public static void EndAnyAddressRadius(object obj, string inner)
		{
			((Address)obj).Radius = Double.Parse(inner, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static void EndAnyAddressLatitude(object obj, string inner)
		{
			Address address = (Address)obj;
			// Fills only the empty placeholder. For example, " 40.71 " becomes
			// <latitude>40.71</latitude>, and a second latitude element finds no placeholder and
			// changes nothing.
			address.Location = address.Location.Replace("<latitude></latitude>", "<latitude>" + inner.Trim() + "</latitude>");
		}

		public static void EndAnyAddressLongitude(object obj, string inner)
		{
			Address address = (Address)obj;
			address.Location = address.Location.Replace("<longitude></longitude>", "<longitude>" + inner.Trim() + "</longitude>");
		}

		public static object StartPacketEmployeesEmployeeContactInformation(Attributes attributes, object obj)
		{
			ContactInformation info = new ContactInformation();
			((EmployeeItem)obj).Employee.ContactInformation = info;
			return info;
		}

		public static object StartPacketSitesSiteContactInformation(Attributes attributes, object obj)
		{
			ContactInformation info = new ContactInformation();
			((SiteItem)obj).Jobsite.ContactInformation = info;
			return info;
		}

		public static object StartAnyContactInformationContact(Attributes attributes, object obj)
		{
			// The contact's type comes from the attribute and its value from the element text, so
			// EndAnyContact can store it under that type on the owning ContactInformation.
			Pair contact = new Pair();
			contact.Owner = obj;
			contact.Name = attributes.getValue("type");
			return contact;
		}

		public static void EndAnyContact(object obj, string inner)
		{
			Pair contact = (Pair)obj;
			((ContactInformation)contact.Owner).SetContact(contact.Name, new Contact(FormatXml.StringFromValue(inner)));
		}

		public static void EndAnyComment(object obj, string inner)
		{
			string comment = FormatXml.StringFromValue(inner);
			// One End serves every kind of record, picked by the holder's type; a holder of any
			// other type leaves the comment unused.
			if (obj is EmployeeItem) ((EmployeeItem)obj).Employee.Comments = comment;
			else if (obj is SiteItem) ((SiteItem)obj).Jobsite.Comments = comment;
			else if (obj is ActivityItem) ((ActivityItem)obj).Activity.Comments = comment;
			else if (obj is EquipItem) ((EquipItem)obj).Equipment.Comments = comment;
		}

		/// <summary>An assignedDevice element: type "clock" (a JobClock at a site) or "keytab"; the serial is its text.</summary>
		private static AssignedDevice StartAssignedDevice(Attributes attributes, Guid entityGuid)
		{
			AssignedDevice device = new AssignedDevice();
			device.Status = EntityStatus.Sent;
			// "clock" maps to JOB_CLOCK; every other type, including a missing one, is stored as
			// 2.
			device.Type = (short)(attributes.getValue("type") == "clock" ? AssignedDevice.ASSIGNMENT_TYPE.JOB_CLOCK : 2);
			// Each assignment gets a new local guid; it is tied to its record through EntityGuid.
			device.Guid = Guid.NewGuid();
			device.EntityGuid = entityGuid;
			device.ActivityGuid = GetGuid(attributes, "activityGuid");
			device.IssuedDate = GetAttributeDateTime(attributes.getValue("issuedDate"));
			device.ReturnedDate = GetAttributeDateTime(attributes.getValue("returnedDate"));
			return device;
		}

		#endregion

		#region Activities (cost codes)

		public static object StartPacketActivitiesActivity(Attributes attributes, SyncCounts receiveCounts)
		{
			ActivityItem item = new ActivityItem();
			item.Activity = new Activity();
			item.Activity.Guid = GetGuid(attributes, "guid");
			item.Activity.Status = FROM_SERVER;
			item.Activity.CreatedDate = GetAttributeDateTime(attributes.getValue("createdDate"));
			item.Activity.ModifiedDate = GetAttributeDateTime(attributes.getValue("modifiedDate"));
			item.Activity.CreatedByGuid = GetGuid(attributes, "createdByGuid");
			item.Inactive = IsInactive(attributes);
			// Counted when the element opens, so inactive activities that End removes are counted
			// too.
			receiveCounts.Activity++;
			return item;
		}

		public static void EndPacketActivitiesActivity(object obj, SqlCeConnection conn)
		{
			ActivityItem item = (ActivityItem)obj;
			// An inactive activity is deleted by guid and never saved, so its fields from the
			// packet are dropped.
			if (item.Inactive)
				Activity.Remove(conn, item.Activity.Guid);
			else
				item.Activity.Save(conn);
		}

		public static void EndPacketActivitiesActivityNumber(object obj, string inner) { ((ActivityItem)obj).Activity.IdNumber = FormatXml.StringFromValue(inner); }
		public static void EndPacketActivitiesActivityDescription(object obj, string inner) { ((ActivityItem)obj).Activity.Name = FormatXml.StringFromValue(inner); }
		public static void EndPacketActivitiesActivityColor(object obj, string inner) { ((ActivityItem)obj).Activity.Color = FormatXml.IntFromValue(inner); }

		public static object StartPacketActivitiesActivityAliasesAlias(Attributes attributes, object obj, SqlCeConnection conn) { return null; }

		/// <summary>The translations by language id (1 Spanish, 2 French, as Activity.ToXml writes them).</summary>
		public static object StartPacketActivitiesActivityLanguages()
		{
			// Keyed by the language id as text ("1", "2"), and filled by the language Ends.
			return new Hashtable();
		}

		public static object StartPacketActivitiesActivityLanguagesLanguage(Attributes attributes, object obj)
		{
			Pair language = new Pair();
			language.Owner = obj;
			language.Name = attributes.getValue("id");
			return language;
		}

		public static void EndPacketActivitiesActivityLanguagesLanguage(object obj, string inner)
		{
			Pair language = (Pair)obj;
			((Hashtable)language.Owner)[language.Name] = FormatXml.StringFromValue(inner);
		}

		public static void EndPacketActivitiesActivityLanguages(object obj, object parent)
		{
			Hashtable languages = (Hashtable)obj;
			Activity activity = ((ActivityItem)parent).Activity;
			// The Hashtable indexer gives null for an id that was not sent, so a missing
			// translation clears that name.
			activity.NameSpanish = (string)languages["1"];
			activity.NameFrench = (string)languages["2"];
		}

		#endregion

		#region Application

		public static object StartPacketApplication() { return new Pair(); }
		/// <summary>
		/// Name and version return the same Pair, so their Ends write Name and Code on it.
		/// </summary>
		public static object StartPacketApplicationName(object obj) { return obj; }
		public static object StartPacketApplicationVersion(object obj) { return obj; }
		public static void EndPacketApplicationName(object obj, string inner) { ((Pair)obj).Name = inner; }
		public static void EndPacketApplicationVersion(object obj, string inner) { ((Pair)obj).Code = inner; }

		public static void EndPacketApplication(object obj)
		{
			// For example, name "Server" and version "2.1" log "Sync:ServerApplication:Server
			// 2.1".
			LogFile.Instance.AddInfo(String.Format("Sync:ServerApplication:{0} {1}", ((Pair)obj).Name, ((Pair)obj).Code));
		}

		#endregion

		#region Data types, data items and storyboards (no table on the device)

		public static object StartPacketDataTypesDataType(Attributes attributes) { return null; }
		public static object StartPacketDataTypesDataTypeField(Attributes attributes, object obj) { return null; }
		public static object StartPacketDataTypesDataTypeFieldRelationsRelation(Attributes attributes, object obj) { return null; }
		public static void EndPacketDataTypesDataType(object obj, SqlCeConnection conn) { }
		public static void EndPacketDataTypesDataTypeField(object obj, SqlCeConnection conn) { }
		public static void EndPacketDataTypesDataTypeFieldRelationsRelation(object obj, SqlCeConnection conn) { }

		public static object StartPacketDataTypeItemsDataItems(Attributes attributes) { return null; }
		public static object StartPacketDataTypeItemsDataItemsDataItem(Attributes attributes, object obj, SqlCeConnection conn, SyncCounts receiveCounts) { return null; }
		public static object StartPacketDataTypeItemsDataItemsDataItemAliasesAlias(Attributes attributes, object obj, SqlCeConnection conn) { return null; }
		public static object StartPacketDataTypeItemsDataItemsDataItemValuesValue(Attributes attributes, object obj) { return null; }
		public static void EndPacketDataTypeItemsDataItemsDataItem(object obj, SqlCeConnection conn) { }
		public static void EndPacketDataTypeItemsDataItemsDataItemValuesValue(object obj, string inner, SqlCeConnection conn) { }

		public static object StartPacketStoryboardsStoryboard(Attributes attributes) { return null; }
		public static object StartPacketStoryboardsStoryboardPages() { return null; }
		public static object StartPacketStoryboardsStoryboardPagesPage(Attributes attributes, object obj, string localName) { return obj; }
		public static void EndPacketStoryboardsStoryboard(object obj, SqlCeConnection conn) { }
		public static void EndPacketStoryboardsStoryboardPages(object obj, SqlCeConnection conn, object storyboard) { }
		public static void EndPacketStoryboardsStoryboardPagesPage(object obj, string inner, string localName) { }

		#endregion

		#region Daylight saving time

		public static object StartPacketDaylightSavingsTime(Attributes attributes)
		{
			Daylight daylight = new Daylight();
			daylight.Follow = attributes.getValue("follow");
			return daylight;
		}

		public static void EndPacketDaylightSavingsTimeStart(object obj, string inner) { ((Daylight)obj).Start = FormatXml.DateTimeFromValue(inner); }
		public static void EndPacketDaylightSavingsTimeEnd(object obj, string inner) { ((Daylight)obj).End = FormatXml.DateTimeFromValue(inner); }
		public static void EndPacketDaylightSavingsTimeDelta(object obj, string inner) { ((Daylight)obj).Delta = FormatXml.IntFromValue(inner); }

		public static void EndPacketDaylightSavingsTime(object obj, SqlCeConnection conn)
		{
			Daylight daylight = (Daylight)obj;
			// The dates and delta are saved to AppSettings before jobsites change. A missing
			// follow attribute leaves jobsites as they are; "true" gives 1 and any other value
			// gives 0.
			AppSettings.Instance.DaylightSavingsStart = daylight.Start;
			AppSettings.Instance.DaylightSavingsEnd = daylight.End;
			AppSettings.Instance.DaylightSavingsDelta = daylight.Delta;
			AppSettings.Instance.Write();
			if (daylight.Follow != null)
				Jobsite.ApplyDaylightSavingsFollowFlag(conn, daylight.Follow == "true" ? 1 : 0);
		}

		#endregion

		#region Employees

		public static object StartPacketEmployeesEmployee(Attributes attributes, SyncCounts receiveCounts)
		{
			EmployeeItem item = new EmployeeItem();
			Employee employee = new Employee();
			employee.Guid = GetGuid(attributes, "guid");
			employee.Status = FROM_SERVER;
			employee.CreatedDate = GetAttributeDateTime(attributes.getValue("createdDate"));
			employee.ModifiedDate = GetAttributeDateTime(attributes.getValue("modifiedDate"));
			employee.CreatedByGuid = GetGuid(attributes, "createdByGuid");
			// The module mask comes from the licences, not from the employee record.
			Employee known = Employee.Get(employee.Guid);
			if (known != null)
				employee.ApplicationMask = known.ApplicationMask;
			item.Employee = employee;
			item.Inactive = IsInactive(attributes);
			receiveCounts.Employee++;
			return item;
		}

		public static void EndPacketEmployeesEmployee(object obj, SqlCeConnection conn)
		{
			EmployeeItem item = (EmployeeItem)obj;
			if (item.Inactive)
			{
				// Returns before the save, so devices collected for an inactive employee are not
				// stored.
				Employee.Remove(conn, item.Employee.Guid);
				return;
			}
			item.Employee.Save(conn);
			// Runs after the save, passing every device collected under this employee together
			// with its guid.
			AssignedDevice.Set(conn, item.Devices, item.Employee.Guid);
			item.Employee.Dehydrate();
		}

		public static object StartPacketEmployeesEmployeeAliasesAlias(Attributes attributes, object obj) { return null; }

		public static object StartPacketEmployeesEmployeeAssignedDevicesAssignedDevice(Attributes attributes, object obj, SyncCounts receiveCounts)
		{
			EmployeeItem item = (EmployeeItem)obj;
			// The device is tied to the employee's guid, which is already known from the
			// employee's Start.
			AssignedDevice device = StartAssignedDevice(attributes, item.Employee.Guid);
			item.Devices.Add(device);
			receiveCounts.KeytabAssignment++;
			return device;
		}

		public static void EndPacketEmployeesEmployeeAssignedDevicesAssignedDevice(object obj, string inner)
		{
			((AssignedDevice)obj).SerialNumber = inner.Trim();
		}

		/// <summary>A role of the employee: the permissions of the packet's role with that guid.</summary>
		public static object StartPacketEmployeesEmployeeSecurityRolesRole(Attributes attributes, object obj, SqlCeConnection conn)
		{
			// An unknown role guid adds nothing. Known roles are ORed in, so roles with 0x1 and
			// 0x4 give 0x5 on top of what the employee already holds.
			object permissions = _rolePermissions[GetGuid(attributes, "guid")];
			if (permissions != null)
				((EmployeeItem)obj).Employee.Permissions |= (long)permissions;
			return null;
		}

		public static object StartPacketSecurityRolesRole(Attributes attributes, SqlCeConnection conn)
		{
			string permissions = attributes.getValue("permissions");
			// A role with no permissions attribute is stored as 0, so referring to it changes
			// nothing.
			_rolePermissions[GetGuid(attributes, "guid")] = permissions == null ? 0L : FormatXml.LongFromValue(permissions);
			return null;
		}

		public static void EndPacketEmployeesEmployeeNumber(object obj, string inner) { ((EmployeeItem)obj).Employee.IdNumber = FormatXml.StringFromValue(inner); }
		public static void EndPacketEmployeesEmployeeFirstName(object obj, string inner) { ((EmployeeItem)obj).Employee.FirstName = FormatXml.StringFromValue(inner); }
		public static void EndPacketEmployeesEmployeeMiddleName(object obj, string inner) { ((EmployeeItem)obj).Employee.MiddleName = FormatXml.StringFromValue(inner); }
		public static void EndPacketEmployeesEmployeeLastName(object obj, string inner) { ((EmployeeItem)obj).Employee.LastName = FormatXml.StringFromValue(inner); }
		public static void EndPacketEmployeesEmployeeSuffix(object obj, string inner) { ((EmployeeItem)obj).Employee.Suffix = FormatXml.StringFromValue(inner); }
		public static void EndPacketEmployeesEmployeeLanguageId(object obj, string inner) { ((EmployeeItem)obj).Employee.Language = FormatXml.ShortFromValue(inner); }
		public static void EndPacketEmployeesEmployeeHireDate(object obj, string inner) { ((EmployeeItem)obj).Employee.HireDate = FormatXml.DateTimeFromValue(inner); }
		public static void EndPacketEmployeesEmployeeDateOfBirth(object obj, string inner) { ((EmployeeItem)obj).Employee.BirthDate = FormatXml.DateTimeFromValue(inner); }

		/// <summary>The PIN travels as the Base64 form that Employee.Pin holds.</summary>
		public static void EndPacketEmployeesEmployeePin(object obj, string inner) { ((EmployeeItem)obj).Employee.Pin = inner.Trim(); }

		/// <summary>
		/// The element text is Base64 and is stored as the decoded bytes.
		/// </summary>
		public static void EndPacketEmployeesEmployeePhoto(object obj, string inner)
		{
			((EmployeeItem)obj).Employee.Photo = Convert.FromBase64String(inner.Trim());
		}

		#endregion

		#region Equipment

		public static object StartPacketEquipmentEquip(Attributes attributes, SyncCounts receiveCounts)
		{
			EquipItem item = new EquipItem();
			Equipment equipment = new Equipment();
			equipment.Guid = GetGuid(attributes, "guid");
			equipment.Status = FROM_SERVER;
			equipment.CreatedDate = GetAttributeDateTime(attributes.getValue("createdDate"));
			equipment.ModifiedDate = GetAttributeDateTime(attributes.getValue("modifiedDate"));
			equipment.CreatedByGuid = GetGuid(attributes, "createdByGuid");
			string rate = attributes.getValue("rate");
			if (rate != null)
				equipment.Rate = Double.Parse(rate, System.Globalization.CultureInfo.InvariantCulture);
			item.Equipment = equipment;
			item.Inactive = IsInactive(attributes);
			receiveCounts.Equipment++;
			return item;
		}

		public static void EndPacketEquipmentEquip(object obj, SqlCeConnection conn)
		{
			EquipItem item = (EquipItem)obj;
			if (item.Inactive)
			{
				Equipment.Remove(conn, item.Equipment.Guid);
				return;
			}
			item.Equipment.Save(conn);
			// Media is set only when at least one photo element arrived.
			if (item.Photos != null)
				Media.Set(conn, item.Photos, item.Equipment.Guid, (int)MediaKind.Equipment);
		}

		public static object StartPacketEquipmentEquipAliasesAlias(Attributes attributes, object obj) { return null; }

		public static object StartPacketEquipmentEquipType(Attributes attributes, object obj)
		{
			EquipmentType type = new EquipmentType();
			type.Guid = GetGuid(attributes, "guid");
			((EquipItem)obj).Equipment.EquipmentTypeGuid = type.Guid;
			return type;
		}

		public static void EndPacketEquipmentEquipType(object obj, string inner, SqlCeConnection conn)
		{
			EquipmentType type = (EquipmentType)obj;
			type.Name = FormatXml.StringFromValue(inner);
			EquipmentType.Set(conn, type);
		}

		public static void EndPacketEquipmentEquipName(object obj, string inner) { ((EquipItem)obj).Equipment.Name = FormatXml.StringFromValue(inner); }
		public static void EndPacketEquipmentEquipNumber(object obj, string inner) { ((EquipItem)obj).Equipment.IdNumber = FormatXml.StringFromValue(inner); }
		public static void EndPacketEquipmentEquipAlternateId(object obj, string inner) { ((EquipItem)obj).Equipment.AlternateIdNumber = FormatXml.StringFromValue(inner); }
		public static void EndPacketEquipmentEquipDescription(object obj, string inner) { ((EquipItem)obj).Equipment.Details = FormatXml.StringFromValue(inner); }
		public static void EndPacketEquipmentEquipSiteGuid(object obj, string inner) { ((EquipItem)obj).Equipment.JobsiteGuid = FormatXml.GuidFromValue(inner.Trim()); }

		public static void EndPacketEquipmentEquipPhotosPhoto(object obj, string inner)
		{
			EquipItem item = (EquipItem)obj;
			if (item.Photos == null)
				item.Photos = new ArrayList();
			// Each photo element appends one decoded image in packet order.
			item.Photos.Add(Convert.FromBase64String(inner.Trim()));
		}

		#endregion

		#region Groups

		public static object StartPacketGroupsGroup(Attributes attributes, SyncCounts receiveCounts)
		{
			GroupItem item = new GroupItem();
			Group group = new Group();
			group.Guid = GetGuid(attributes, "guid");
			group.Status = FROM_SERVER;
			group.Kind = FormatXml.ShortFromValue(attributes.getValue("kind"));
			string position = attributes.getValue("listPosition");
			// A missing listPosition gives 0.
			group.ListPosition = position == null ? 0 : FormatXml.IntFromValue(position);
			item.Group = group;
			item.Inactive = IsInactive(attributes);
			// Only crew, jobsite and cost-code groups are counted; other kinds are still read but
			// not tallied.
			switch (group.Kind)
			{
				case Group.CrewGroupKind: receiveCounts.EmployeeGroup++; break;
				case Group.JobsiteGroupKind: receiveCounts.JobsiteGroup++; break;
				case Group.CostCodeGroupKind: receiveCounts.ActivityGroup++; break;
			}
			// Set for any group element, even one that End then removes.
			AppSettings.Instance.LastSyncWithGroups = true;
			return item;
		}

		public static void EndPacketGroupsGroupName(object obj, string inner) { ((GroupItem)obj).Group.Name = FormatXml.StringFromValue(inner); }

		public static object StartPacketGroupsGroupAliasesAlias(Attributes attributes, object obj) { return null; }

		public static object StartPacketGroupsGroupMembersMember(Attributes attributes, object obj, SqlCeConnection conn)
		{
			((GroupItem)obj).MemberGuids.Add(GetGuid(attributes, "guid"));
			return null;
		}

		/// <summary>The group replaces its stored members with those of the packet.</summary>
		public static void EndPacketGroupsGroup(object obj, SqlCeConnection conn)
		{
			GroupItem item = (GroupItem)obj;
			Group group = item.Group;
			// Unsupported kinds are removed just as inactive groups are, so the device keeps only
			// groups it can show.
			if (item.Inactive || !Group.isSupportedKind(group.Kind))
			{
				Group.Remove(group.Guid);
				return;
			}
			group.Save(conn);
			// Every stored member of the group is deleted before the packet's members are
			// inserted, so the group ends with exactly the members sent.
			using (SqlCeCommand cmd = new SqlCeCommand("DELETE FROM tb_GroupMember WHERE GroupGuid = @GroupGuid", conn))
			{
				cmd.Parameters.Add("@GroupGuid", group.Guid);
				cmd.ExecuteNonQuery();
			}
			foreach (Guid memberGuid in item.MemberGuids)
			{
				Group.InsertGroupMember(conn, group.Guid, memberGuid, group.Kind);
				// Members are stored in the table even when the entity is not on the device; only
				// those found join the in-memory list.
				BasicEntity member = (BasicEntity)DataContext.Instance.FetchEntityWithGuid(group.Kind, memberGuid);
				if (member != null)
					group.BasicEntities.Add(member);
			}
			// Sorted once after all members are added.
			group.sortBasicEntities();
		}

		#endregion

		#region Settings

		/// <summary>The device settings that the server decides (by AppSettings property name).</summary>
		private static readonly string[] ServerSettings =
		{
			"IsIncrementalGroupSync", "ShowCrewConfirmation", "RequireFixForClockMeIn", "AskForOutJobsite",
			"LogoutAfterClockEvent", "UseGps", "EmployeeShow", "JobsiteShow", "ActivityShow", "EquipmentShow",
			"EmployeeDisplayOrder", "AutoSyncDaily"
		};

		/// <summary>
		/// Returns no holder; each setting element makes its own Pair.
		/// </summary>
		public static object StartPacketSettings(Attributes attributes, object obj) { return null; }

		public static object StartPacketSettingsSetting(Attributes attributes, object obj)
		{
			Pair setting = new Pair();
			// The name must match an AppSettings property exactly, because it is looked up in
			// ServerSettings and then by reflection.
			setting.Name = attributes.getValue("name");
			return setting;
		}

		public static void EndPacketSettingsSetting(object obj, string inner)
		{
			string name = ((Pair)obj).Name;
			// Names not in the list are logged and skipped, so the server can set only these
			// properties.
			if (Array.IndexOf(ServerSettings, name) < 0)
			{
				LogFile.Instance.AddInfo("Sync:UnknownSetting:" + name);
				return;
			}
			System.Reflection.PropertyInfo property = typeof(AppSettings).GetProperty(name);
			string value = FormatXml.StringFromValue(inner).Trim();
			// A bool property is true for "1" or "true" in any case. Other properties are parsed
			// as an int, so "3" sets 3.
			if (property.PropertyType == typeof(bool))
				property.SetValue(AppSettings.Instance, value == "1" || value.ToLower() == "true", null);
			else
				property.SetValue(AppSettings.Instance, Int32.Parse(value), null);
		}

		public static void EndPacketSettings(object obj)
		{
			// AppSettings is written once after all the settings in the section have been applied.
			AppSettings.Instance.Write();
		}

		#endregion

		#region Sites (jobsites)

		public static object StartPacketSitesSite(Attributes attributes, SyncCounts receiveCounts)
		{
			SiteItem item = new SiteItem();
			Jobsite jobsite = new Jobsite();
			jobsite.Guid = GetGuid(attributes, "guid");
			jobsite.Status = FROM_SERVER;
			jobsite.CreatedDate = GetAttributeDateTime(attributes.getValue("createdDate"));
			jobsite.ModifiedDate = GetAttributeDateTime(attributes.getValue("modifiedDate"));
			jobsite.CreatedByGuid = GetGuid(attributes, "createdByGuid");
			// Only the exact text "true" gives 1; a missing attribute gives 0.
			jobsite.FollowsDst = (short)(attributes.getValue("followsDST") == "true" ? 1 : 0);
			item.Jobsite = jobsite;
			item.Inactive = IsInactive(attributes);
			receiveCounts.Jobsite++;
			return item;
		}

		public static void EndPacketSitesSite(object obj, SqlCeConnection conn)
		{
			SiteItem item = (SiteItem)obj;
			if (item.Inactive)
			{
				Jobsite.Remove(conn, item.Jobsite.Guid);
				return;
			}
			// The latitude and longitude are taken from the address before the save, so they are
			// stored with the site.
			item.Jobsite.UpdateLatLongFromAddress();
			item.Jobsite.Save(conn);
			AssignedDevice.Set(conn, item.Devices, item.Jobsite.Guid);
			item.Jobsite.Dehydrate();
		}

		public static object StartPacketSitesSiteAliasesAlias(Attributes attributes, object obj) { return null; }
		public static object StartPacketSitesSiteIncludedCostCodesIncludedCostCode(Attributes attributes, object obj, SqlCeConnection conn) { return null; }

		public static object StartPacketSitesSiteAssignedDevicesAssignedDevice(Attributes attributes, object obj, SyncCounts receiveCounts)
		{
			SiteItem item = (SiteItem)obj;
			// The device is tied to the site's guid; assignments collected here are saved after
			// the site in its End.
			AssignedDevice device = StartAssignedDevice(attributes, item.Jobsite.Guid);
			item.Devices.Add(device);
			receiveCounts.JobClockAssignment++;
			return device;
		}

		public static void EndPacketSitesSiteAssignedDevicesAssignedDevice(object obj, string inner)
		{
			((AssignedDevice)obj).SerialNumber = inner.Trim();
		}

		public static void EndPacketSitesSiteName(object obj, string inner) { ((SiteItem)obj).Jobsite.Name = FormatXml.StringFromValue(inner); }
		public static void EndPacketSitesSiteNumber(object obj, string inner) { ((SiteItem)obj).Jobsite.IdNumber = FormatXml.StringFromValue(inner); }
		public static void EndPacketSitesSiteContactName(object obj, string inner) { ((SiteItem)obj).Jobsite.ContactName = FormatXml.StringFromValue(inner); }

		#endregion

		#region System licences

		public static object StartPacketSystemLicenses(Attributes attributes, object obj)
		{
			return new Licenses();
		}

		/// <summary>A licence names the application it enables: the two modes and the modules of AppModule.</summary>
		public static object StartPacketSystemLicensesLicense(Attributes attributes, object obj)
		{
			Licenses licenses = (Licenses)obj;
			// Application names other than these four are ignored.
			switch (attributes.getValue("application"))
			{
				case "PocketClock": licenses.PocketClock = true; break;
				case "JobClockReader": licenses.JobClockReader = true; break;
				// Expenses and Equipment set separate bits, so a packet with both gives a mask of
				// 3.
				case "Expenses": licenses.ModuleMask |= 1; break;
				case "Equipment": licenses.ModuleMask |= 2; break;
			}
			return null;
		}

		/// <summary>
		/// The licences set the modes (MenuForm shows them when FeaturesChanged) and every employee's
		/// module mask (AppModule.HasExpenses, HasEquipment).
		/// </summary>
		public static void EndPacketSystemLicenses(object obj)
		{
			Licenses licenses = (Licenses)obj;
			// Each mode is 1 when its licence element was present and 0 otherwise, so a mode
			// without a licence in the packet is turned off.
			AppSettings.Instance.EnablePocketClock = licenses.PocketClock ? 1 : 0;
			AppSettings.Instance.EnableJobClockReader = licenses.JobClockReader ? 1 : 0;
			AppSettings.Instance.FeaturesChanged = true;
			AppSettings.Instance.Write();

			// Opens its own connection, because this End is not given the sync's connection.
			using (SqlCeConnection conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
			{
				conn.Open();
				// Sets the mask on every employee row at once; for example, with only Equipment
				// licensed every row gets 2.
				using (SqlCeCommand cmd = new SqlCeCommand("UPDATE tb_Employee SET E1 = @Mask", conn))
				{
					cmd.Parameters.Add("@Mask", licenses.ModuleMask);
					cmd.ExecuteNonQuery();
				}
			}
			// Loaded employee objects are given the same mask so they match the rows just updated.
			foreach (Employee employee in DataContext.Instance.FetchEntity("Employee"))
				employee.ApplicationMask = licenses.ModuleMask;
		}

		#endregion
	}
}
