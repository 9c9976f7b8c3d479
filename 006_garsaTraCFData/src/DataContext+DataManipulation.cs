using System;
using System.Collections;
using System.Data.SqlServerCe;

using garsaTra.CF.Util;

namespace garsaTra.CF.Data
{
	public partial class DataContext
	{
		/// <summary>
		/// This function executes the SQL statements necessary
		/// that will erase any old data from the database that should be removed.
		/// </summary>
		/// <param name="eraseAll">true to delete all existing data</param>
		public void EraseOldData(bool eraseAll)
		{
			// A failed purge is only logged and does not throw. Stop depends on this so it can
			// still release the connection.
			try
			{
				// Find the current DateTime minus 3 weeks to denote how much data should be
				// deleted from the sdf, which will preserve the database footprint.
				String modifiedBefore = FormatSql.DateTimeToSql(DateTime.Now.Subtract(new TimeSpan(21, 0, 0, 0)));
				// eraseAll only moves the cutoff to now. Records that are not yet sent, or that
				// are stamped in the future, are still kept.
				if (eraseAll)
				{
					// The 21-day cutoff above is replaced. For example, run at noon, the normal
					// cutoff is noon 21 days earlier, and with eraseAll it becomes this noon.
					modifiedBefore = FormatSql.DateTimeToSql(DateTime.Now);
				}

				using (SqlCeConnection conn = new SqlCeConnection(ConnectionString))
				{
					conn.Open();

					// Execute the delete statements
					String commandText = String.Format("DELETE FROM tb_KnownEvent WHERE TouchDate < {0} AND Status & {1} = {1}", modifiedBefore, 1);
					using (SqlCeCommand cmd = new SqlCeCommand(commandText, conn))
					{
						cmd.ExecuteNonQuery();
					}

					commandText = String.Format("DELETE FROM tb_FieldNote WHERE CreatedDate < {0} AND Status & {1} = {1}", modifiedBefore, 1);
					using (SqlCeCommand cmd = new SqlCeCommand(commandText, conn))
					{
						cmd.ExecuteNonQuery();
					}

					// Raw events have no in-memory list, so this table is only pruned here.
					commandText = String.Format("DELETE FROM tb_RawEvent WHERE TouchDate < {0} AND Status & {1} = {1}", modifiedBefore, 1);
					using (SqlCeCommand cmd = new SqlCeCommand(commandText, conn))
					{
						cmd.ExecuteNonQuery();
					}

					commandText = String.Format("DELETE FROM tb_Session WHERE CollectedDate < {0} AND Status & {1} = {1}", modifiedBefore, 1);
					using (SqlCeCommand cmd = new SqlCeCommand(commandText, conn))
					{
						cmd.ExecuteNonQuery();
					}

					// The in-memory lists are not changed. Purged rows stay in memory until the
					// next Refresh.
					conn.Close();
				}
			}
			catch (Exception e)
			{
				LogFile.Instance.AddException(e);
			}
		}

		/// <summary>
		/// Fetches the appropriate type of entity, given its numeric kind
		/// </summary>
		/// <param name="entityKind">A numeric value for the entity kind</param>
		/// <param name="entityGuid">Used for finding the item</param>
		/// <returns>null if not found or the constant is invalid, otherwise
		/// it will either return a Employee, Jobsite, Activity or Equipment as appropriate</returns>
		public object FetchEntityWithGuid(int entityKind, Guid entityGuid)
		{
			// These kind numbers must match the Group.Kind values stored in tb_Group, because
			// LoadGroups passes Kind straight in here.
			switch (entityKind)
			{
				case EntityKind.EMPLOYEE:
					return FetchEntityWithGuid("Employee", entityGuid);
				case EntityKind.JOBSITE:
					return FetchEntityWithGuid("Jobsite", entityGuid);
				case EntityKind.ACTIVITY:
					return FetchEntityWithGuid("Activity", entityGuid);
				case EntityKind.EQUIPMENT:
					return FetchEntityWithGuid("Equipment", entityGuid);
			}

			// An unknown kind returns null and does not throw, unlike the string overload.
			return null;
		}

		/// <summary>
		/// Returns the appropriate entity, given a Guid.  An entity name is used
		/// to keep track of what should be federated.
		/// </summary>
		/// <param name="entityName">what entity to search in class</param>
		/// <param name="entityGuid">the Guid to search for</param>
		/// <returns>An IGuid object if found, otherwise null if not</returns>
		public object FetchEntityWithGuid(string entityName, Guid entityGuid)
		{
			// An unknown name throws, while a name that is known but not found returns null.
			// Callers must tell these two cases apart.
			ArrayList entityList = null;

			// Use the entity name to determine which ArrayList to search for the
			// entityGuid object.
			switch (entityName)
			{
				case "Employee":
					entityList = employees;
					break;
				case "Jobsite":
					entityList = jobsites;
					break;
				case "Activity":
					entityList = activities;
					break;
				case "Equipment":
					entityList = equipments;
					break;
				case "FieldNote":
					entityList = fieldNotes;
					break;
				case "KnownEvent":
					entityList = knownEvents;
					break;
				case "Group":
					entityList = groups;
					break;
				case "Session":
					entityList = sessions;
					break;
				default:
					// unknown class
					throw new Exception(String.Format("Invalid kind [{0}] in DataContext.FetchEntityWithGuid", entityName));
			}

			// Search for the appropriate entity.
			for (int i = 0; i < entityList.Count; i++)
			{
				// Check that the GUID exists, otherwise return null.
				if (entityGuid == ((IGuid)entityList[i]).Guid)
				{
					return (IGuid)entityList[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Sets all entities of a certain type as sent and read only.
		/// </summary>
		/// <param name="entityName">type of entity</param>
		public void SetEntityAsSentAndReadOnly(string entityName)
		{
			String tableName = null;

			// Fetch the table name from the entityName.
			switch (entityName)
			{
				case "Employee":
					tableName = "tb_Employee";
					break;
				case "Jobsite":
					tableName = "tb_Jobsite";
					break;
				case "Activity":
					tableName = "tb_Activity";
					break;
				case "Equipment":
					tableName = "tb_Equipment";
					break;
				case "FieldNote":
					tableName = "tb_FieldNote";
					break;
				case "KnownEvent":
					tableName = "tb_KnownEvent";
					break;
				case "Session":
					tableName = "tb_Session";
					break;
				case "RawEvent":
					tableName = "tb_RawEvent";
					break;
                case "AssignedDevice":
                    tableName = "tb_AssignedDevice";
                    break;
                default:
					// unknown class
					throw new Exception(String.Format("Invalid kind [{0}] in DataContext.SetEntityAsSentAndReadOnly", entityName));
			}

			// Set the entities to be sent and read only.
			using (SqlCeConnection conn = new SqlCeConnection(ConnectionString))
			{
				// The value 3 sets both the sent (1) and read-only (2) bits on every row of the
				// table and leaves the other bits alone. For example, 4 | 3 = 7.
				string commandText = String.Format("UPDATE {0} SET Status = Status | {1}", tableName, 3);

				// An unknown name has already thrown in the switch above, so no database write
				// happens for it.
				using (SqlCeCommand cmd = new SqlCeCommand(commandText, conn))
				{
					conn.Open();
					cmd.ExecuteNonQuery();
					conn.Close();
				}
			}

			// Set each ArrayList data structure to sent and read only.
			if (entityName != "RawEvent"
                && entityName != "AssignedDevice")
            {
				ArrayList entityList = FetchEntity(entityName);
				// The in-memory flags are changed after the database update succeeds. If the
				// update throws, memory and file stay in step.
				for (int i = 0; i < entityList.Count; i++)
				{
					switch (entityName)
					{
						case "Employee":
						case "Jobsite":
						case "Activity":
						case "Equipment":
							((BasicEntity)entityList[i]).Status |= 3;
							break;
						case "FieldNote":
							((FieldNote)entityList[i]).Status |= 3;
							break;
						case "KnownEvent":
							((KnownEvent)entityList[i]).Status |= 3;
							break;
						case "Session":
							((Session)entityList[i]).Status |= 3;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Sets a basic entity as read only.
		/// </summary>
		/// <param name="conn">The current sql connection</param>
		/// <param name="entity">Object to set as read only</param>
		public void SetBasicEntityAsReadOnly(SqlCeConnection conn, BasicEntity entity)
		{
			// A null connection opens a short-lived one and calls this method again with it.
			// Callers that update many entities should pass an open connection to avoid reopening
			// for each one.
			if (conn == null)
			{
				using (conn = new SqlCeConnection(ConnectionString))
				{
					conn.Open();
					SetBasicEntityAsReadOnly(conn, entity);
					conn.Close();
				}
			}
			else
			{
				// Only Employee, Jobsite, Activity and Equipment are mapped to tables. Any other
				// BasicEntity type leaves tableName null.
				String tableName = null;

				//determine the type of entity and its table
				if (entity is Employee)
				{
					tableName = "tb_Employee";
				}
				else if (entity is Jobsite)
				{
					tableName = "tb_Jobsite";
				}
				else if (entity is Activity)
				{
					tableName = "tb_Activity";
				}
				else if (entity is Equipment)
				{
					tableName = "tb_Equipment";
				}

				// Update the entity's read only flag in the database.
				string commandText = String.Format("UPDATE {0} SET Status = Status | {1}", tableName, 2)
					+ " WHERE Guid = " + FormatSql.GuidToSql(entity.Guid);
				using (var cmd = new SqlCeCommand(commandText, conn))
				{
					cmd.ExecuteNonQuery();
				}

				// Only bit 2 (read-only) is set. The sent bit is left as it was.
				entity.Status |= EntityStatus.ReadOnly;
			}
		}

		/// <summary>
		/// Gets the number of the unsent (new) entities.
		/// </summary>
		/// <param name="entityName">the name of the entity to check</param>
		/// <returns>number of unsent entities</returns>
		public int GetUnsentEntityCount(string entityName)
		{
			int count = 0;
			// FetchEntity throws for names it does not know, so an unknown name throws here.
			ArrayList entities = FetchEntity(entityName);

			for (int i = 0; i < entities.Count; i++)
			{
				int status = 0;
				// Group and Session have no case here, so their status stays 0 and every item of
				// those lists is counted as unsent.
				switch (entityName)
				{
					case "Employee":
					case "Jobsite":
					case "Activity":
					case "Equipment":
						status = ((BasicEntity)entities[i]).Status;
						break;
					case "FieldNote":
						status = ((FieldNote)entities[i]).Status;
						break;
					case "KnownEvent":
						status = ((KnownEvent)entities[i]).Status;
						break;
				}

				// Increment the count if the unsent flag is active.
				if ((status & 1) == 0)
				{
					count++;
				}
			}

			return count;
		}

		/// <summary>
		/// Gets the number of unsent JCR raw events.
		/// </summary>
		/// <returns>number of unsent raw events</returns>
		public int GetUnsentRawEventCount()
		{
			int count = 0;
			ArrayList entities = FetchEntity("Session");

			// Count up each of the unsent Session records event count.
			for (int i = 0; i < entities.Count; i++)
			{
				Session session = (Session)entities[i];

				// Each unsent session adds its stored EventCount. For example, unsent sessions
				// with 12 and 30 events give 42.
				if ((session.Status & EntityStatus.Sent) == 0)
				{
					count += session.EventCount;
				}
			}

			return count;
		}

		/// <summary>
		/// Marks all knownevents as unsent
		/// </summary>
		public void MarkKnownEventsUnsent()
		{
			// The in-memory records are changed before the database, so if the update fails the
			// two differ until the next Refresh.
			ArrayList knownEvents = FetchEntity("KnownEvent");
			for (int i = 0; i < knownEvents.Count; i++)
			{
				KnownEvent knownEvent = (KnownEvent)knownEvents[i];
				// Assigning 4 replaces the whole status, clearing the sent (1) and read-only (2)
				// bits together.
				knownEvent.Status = EntityStatus.Edited;
			}

			using (SqlCeConnection conn = new SqlCeConnection(Instance.ConnectionString))
			{
				conn.Open();

				using (var cmd = new SqlCeCommand())
				{
					cmd.Connection = conn;
					// No WHERE clause, so every row in the table is reset, not just sent ones.
					cmd.CommandText = "UPDATE tb_KnownEvent SET Status = 4";
					cmd.ExecuteNonQuery();
				}

				conn.Close();
			}
		}

		/// <summary>
		/// Marks all sessions as unsent, and the stored sessions and raw events
		/// from the last 14 days.
		/// </summary>
		public void MarkRecentJcrRecordsUnsent()
		{
			// Clear entity state.
			ArrayList sessions = FetchEntity("Session");

			// Every in-memory session is reset, not only those from the last 14 days that the
			// UPDATE below touches.
			foreach (Session session in sessions)
			{
				session.Status = EntityStatus.Edited;
			}

			// Update Session table.
			using (SqlCeConnection conn = new SqlCeConnection(Instance.ConnectionString))
			{
				conn.Open();

				using (var cmd = new SqlCeCommand())
				{
					cmd.Connection = conn;
					// The 14-day window is measured from now against CreatedDate. For example, run
					// at noon, rows created after noon 14 days earlier are reset.
					cmd.CommandText =
						"UPDATE tb_Session SET Status = 4 WHERE CreatedDate > "
						+ FormatSql.DateTimeToSql(DateTime.Now - TimeSpan.FromDays(14));
					cmd.ExecuteNonQuery();
				}

				conn.Close();
			}

			// Update RawEvent table.
			using (SqlCeConnection conn = new SqlCeConnection(Instance.ConnectionString))
			{
				conn.Open();

				using (var cmd = new SqlCeCommand())
				{
					cmd.Connection = conn;
					cmd.CommandText =
						"UPDATE tb_RawEvent SET Status = 4 WHERE CreatedDate > "
						+ FormatSql.DateTimeToSql(DateTime.Now - TimeSpan.FromDays(14));
					cmd.ExecuteNonQuery();
				}

				conn.Close();
			}
		}

		/// <summary>
		/// Sorts a specified entity
		/// </summary>
		/// <param name="entityName">name of the entity to sort</param>
		public void SortEntity(string entityName)
		{
			// Each name is tested on its own. A name that matches none sorts nothing and does not
			// throw, unlike FetchEntity.
			if (entityName == "Employee")
			{
				employees.Sort();
			}
			if (entityName == "Jobsite")
			{
				jobsites.Sort();
			}
			if (entityName == "Activity")
			{
				activities.Sort();
			}
			if (entityName == "Equipment")
			{
				equipments.Sort();
			}
			if (entityName == "KnownEvent")
			{
				knownEvents.Sort();
			}
			if (entityName == "Session")
			{
				sessions.Sort();
			}
			if (entityName == "FieldNote")
			{
				fieldNotes.Sort();
			}
			if (entityName == "Group")
			{
				groups.Sort();
			}
		}

		/// <summary>
		/// Every group has its BasicEntities sorted.
		/// </summary>
		public void SortGroupMembers()
		{
			// Use this after adding members to a group, since loading sorts members only once.
			for (int i = 0; i < groups.Count; i++)
			{
				Group group = (Group)groups[i];
				group.sortBasicEntities();
			}
		}

		/// <summary>
		/// Finds a group that uses the specified name
		/// </summary>
		/// <param name="groupName">name of group to search for</param>
		/// <returns>the group, or null if not found</returns>
		public Group FetchGroupWithName(string groupName)
		{
			for (int i = 0; i < groups.Count; i++)
			{
				// Names are compared case-sensitively, and the first group in list order wins when
				// names repeat.
				if (((Group)groups[i]).Name == groupName)
				{
					return (Group)groups[i];
				}
			}
			//group not found
			return null;
		}

		/// <summary>
		/// Gets the list holding all entities of a kind
		/// </summary>
		/// <param name="entityName">Specific entity to check</param>
		/// <returns>the list of entities</returns>
		public ArrayList FetchEntity(string entityName)
		{
			// The list returned is the live list, not a copy. Changes made by callers show up in
			// DataContext.
			switch (entityName)
			{
				case "Employee":
					return employees;
				case "Jobsite":
					return jobsites;
				case "Activity":
					return activities;
				case "Equipment":
					return equipments;
				case "KnownEvent":
					return knownEvents;
				case "FieldNote":
					return fieldNotes;
				case "Group":
					return groups;
				case "Session":
					return sessions;
				default:
					throw new Exception(String.Format("Invalid kind [{0}] in DataContext.FetchEntity", entityName));
			}
		}

		/// <summary>
		/// Gets the entities of a kind whose title contains the filter text
		/// </summary>
		/// <param name="entityName">name of the entity to search in</param>
		/// <param name="filterText">text to filter by (optional)</param>
		/// <returns>the matching entities</returns>
		public ArrayList FetchBasicEntity(string entityName, string filterText)
		{
			ArrayList basicEntities = FetchEntity(entityName);

			// With no filter the live list is returned. With a filter, a new list is built, so the
			// two paths differ in whether callers can change the stored list.
			if (filterText == null || filterText.Length == 0)
			{
				// No filtering needed, hand over the entire set.
				return basicEntities;
			}
			else
			{
				// Filter out the entities that do not match with the filter criteria.
				filterText = filterText.ToLower();
				ArrayList filteredEntities = new ArrayList();

				for (int i = 0; i < basicEntities.Count; i++)
				{
					// NOTE: The fact that this function assumes that everything is a BasicEntity makes some assumptions that are not valid:
					//   a) That we don't actually also want to filter a Group list on this same interface.
					//   b) That the entityName matches the types of Employee, Jobsite, Activity, etc (all of BasicEntity)...
					if (((BasicEntity)basicEntities[i]).TitleSingle.ToLower().IndexOf(filterText) >= 0)
					{
						filteredEntities.Add(basicEntities[i]);
					}
				}

				return filteredEntities;
			}
		}

		/// <summary>
		/// Finds a group that uses the specified guid
		/// </summary>
		/// <param name="groupGuid">guid of group to search for</param>
		/// <returns>the group, or null if not found</returns>
		public Group FetchGroupWithGuid(Guid groupGuid)
		{
			for (int i = 0; i < groups.Count; i++)
			{
				if (((Group)groups[i]).Guid == groupGuid)
				{
					return (Group)groups[i];
				}
			}
			//group not found
			return null;
		}

		/// <summary>
		/// Gets all the groups that exist currently
		/// </summary>
		/// <returns>all groups</returns>
		public ArrayList FetchGroups()
		{
			// Returns the live list, so callers share it with DataContext.
			return groups;
		}

		/// <summary>
		/// Gets the groups of a certain kind that exists in the database currently
		/// </summary>
		/// <param name="kind">kind to sort by</param>
		/// <returns>the groups of that kind</returns>
		public ArrayList FetchGroupsWithKind(int kind)
		{
			return FetchGroupsWithKind(kind, null);
		}

		/// <summary>
		/// Gets the groups of a certain kind and name that exists in the database currently
		/// </summary>
		/// <param name="kind">kind of group to search in</param>
		/// <param name="filterText">name of group to search for (optional)</param>
		/// <returns>the matching groups</returns>
		public ArrayList FetchGroupsWithKind(int kind, string filterText)
		{
			// An empty filter is treated the same as no filter.
			if (filterText != null)
			{
				if (filterText.Length == 0)
				{
					filterText = null;
				}
				else
				{
					filterText = filterText.ToLower();
				}
			}

			ArrayList filteredGroups = new ArrayList();
			for (int i = 0; i < groups.Count; i++)
			{
				if (((Group)groups[i]).Kind == kind)
				{
					// Lowercased Contains, so "north" matches a group named "North Yard".
					if (filterText == null || ((Group)groups[i]).Name.ToLower().Contains(filterText))
					{
						filteredGroups.Add(groups[i]);
					}
				}
			}
			return filteredGroups;
		}

		/// <summary>
		/// Gets the entities from groups by the guid
		/// </summary>
		/// <param name="groupGuid">guid of group to search for</param>
		/// <returns>group if the group is found/if not then null</returns>
		public ArrayList FetchEntityForGroup(Guid groupGuid)
		{
			for (int i = 0; i < groups.Count; i++)
			{
				if (((Group)groups[i]).Guid == groupGuid)
				{
					// The live member list is returned. The string overload below returns a new
					// list when it filters.
					return ((Group)groups[i]).BasicEntities;
				}
			}
			//group not found
			return null;
		}

		/// <summary>
		/// Searches through an entity and selects a group for that entity,
		/// used for basic entities (such as jobsites and employees) that interact
		/// with groups
		/// </summary>
		/// <param name="entityName">name of the entity to search in</param>
		/// <param name="groupGuid">group that we are searching for</param>
		/// <param name="filterText">add a filter by name</param>
		/// <returns>the matching entities</returns>
		public ArrayList FetchEntityForGroup(string entityName, Guid groupGuid, string filterText)
		{
			// If no filter is specified or matches all groups...
			if (filterText != null)
			{
				filterText = filterText.ToLower();
			}

			// Constants.GUID_ALL stands for all entities. With no filter text, the live list is
			// returned without copying.
			if (groupGuid == Constants.GUID_ALL)
			{
				if (filterText == null || filterText.Length == 0)
				{
					// just return all because no filtering has been specified
					return FetchEntity(entityName);
				}
			}

			// First get entities:  either all of the entities if no group, or entities matching a group
			ArrayList entities = null;
			if (groupGuid == Constants.GUID_ALL)
			{
				entities = FetchEntity(entityName);
			}
			else
			{
				// Any Guid other than GUID_ALL is looked up as a group. The result is cast and
				// used at once, so the Guid must belong to a loaded group.
				Group g = (Group)FetchEntityWithGuid("Group", groupGuid);
				entities = g.BasicEntities;
			}

			// Now filter further by filtering text if any
			ArrayList filteredEntities = new ArrayList();
			for (int i = 0; i < entities.Count; i++)
			{
				if (filterText != null && filterText.Length > 0)
				{
					if (((BasicEntity)entities[i]).TitleSingle.ToLower().Contains(filterText))
					{
						filteredEntities.Add(entities[i]);
					}
				}
				else
				{
					filteredEntities.Add(entities[i]);
				}
			}
			return filteredEntities;
		}

		/// <summary>
		/// Sets or clears a status bit of a record and optionally writes it to the database
		/// </summary>
		/// <param name="tableName">the name of the table that holds the record</param>
		/// <param name="status">the current status, as an INT</param>
		/// <param name="guid">guid of the record</param>
		/// <param name="statusBit">a bit that we should use to change boolean flag val (sent=1, read=2)</param>
		/// <param name="set">this determines if we should add or remove flags</param>
		/// <param name="updateDatabase">true to write the new status to the database</param>
		public static void SetStatus(string tableName, int status, Guid guid, int statusBit, bool set, bool updateDatabase)
		{
			// An empty Guid returns at once, so nothing is written for a record that has no Guid.
			if (guid == Guid.Empty)
			{
				// Nothing to update.
				return;
			}

			// First check if the bit is set already.
			if ((set && (status & statusBit) != 0) ||
				(!set && (status & statusBit) == 0))
			{
				return;
			}

			// Update to the new status.
			if (set)
			{
				// The new value is only written to the database. The caller's copy of the status
				// is passed by value and does not change.
				status |= statusBit;
			}
			else
			{
				// Clearing works by masking. For example, clearing bit 2 from 7 gives 7 & ~2 = 5.
				status &= ~statusBit;
			}

			if (updateDatabase)
			{
				// Update database
				using (SqlCeConnection conn = new SqlCeConnection(Instance.ConnectionString))
				{
					conn.Open();

					using (var cmd = new SqlCeCommand())
					{
						cmd.Connection = conn;
						// The whole status column is overwritten with the value worked out from
						// the status passed in. Bits changed in the database since the caller read
						// that value are lost.
						cmd.CommandText = "UPDATE " + tableName + " SET Status = " + status + " WHERE Guid = " + FormatSql.GuidToSql(guid);
						cmd.ExecuteNonQuery();
					}

					conn.Close();
				}
			}
		}

		/// <summary>
		/// Tries to connect to the database and report
		/// </summary>
		/// <param name="connectionString">path to an sdf file</param>
		/// <param name="upgradeIfNecessary">if there's a version problem, upgrade to fix</param>
		/// <returns>true if the database can be opened</returns>
		public static bool CheckConnection(String connectionString, bool upgradeIfNecessary)
		{
			try
			{
				// Opening and closing right away is only a check that the file can be opened. No
				// data is read.
				using (SqlCeConnection conn = new SqlCeConnection(connectionString))
				{
					conn.Open();
					conn.Close();
				}
			}
			catch (SqlCeException e)
			{
				// 25138 indicates a database file of an older version.
				if (e.NativeError == 25138)
				{
					// Only this native error is upgraded. After a successful upgrade the method
					// falls through and returns true without opening the file again.
					if (upgradeIfNecessary)
					{
						try
						{
							// SqlCeEngine.Upgrade converts the file in place, at the path given in
							// the connection string.
							SqlCeEngine engine = new SqlCeEngine(connectionString);
							engine.Upgrade();
						}
						catch (SqlCeException)
						{
							return false;
						}
					}
					else
					{
						return false;
					}
				}
				else
				{
					// Unexpected exception.
					return false;
				}
			}
			return true;
		}


		/// <summary>
		/// This function will create a table, together with its indexes, in the sdf database.
		/// </summary>
		/// <param name="tableName">name of the table to create</param>
		/// <param name="conn">An open SqlCeConnection object</param>
		public void CreateTable(string tableName, SqlCeConnection conn)
		{
			// One command is reused for all the statements of a table. The table is always created
			// before its indexes, because the indexes refer to it.
			using (SqlCeCommand cmd = new SqlCeCommand("", conn))
			{
				switch (tableName)
				{
					case "Employee":
						cmd.CommandText = Sql.SQL_EMPLOYEE_CREATE_TABLE;
						cmd.ExecuteNonQuery();
						cmd.CommandText = Sql.SQL_EMPLOYEE_CREATE_INDEX1;
						cmd.ExecuteNonQuery();
						cmd.CommandText = Sql.SQL_EMPLOYEE_CREATE_INDEX2;
						cmd.ExecuteNonQuery();
						break;
					case "Jobsite":
						cmd.CommandText = Sql.SQL_JOBSITE_CREATE_TABLE;
						cmd.ExecuteNonQuery();
						cmd.CommandText = Sql.SQL_JOBSITE_CREATE_INDEX;
						cmd.ExecuteNonQuery();
						break;
					case "Activity":
						cmd.CommandText = Sql.SQL_ACTIVITY_CREATE_TABLE;
						cmd.ExecuteNonQuery();
						cmd.CommandText = Sql.SQL_ACTIVITY_CREATE_INDEX;
						cmd.ExecuteNonQuery();
						break;
					case "Equipment":
						cmd.CommandText = Sql.SQL_EQUIPMENT_CREATE_TABLE;
						cmd.ExecuteNonQuery();
						cmd.CommandText = Sql.SQL_EQUIPMENT_CREATE_INDEX;
						cmd.ExecuteNonQuery();
						break;
					case "EquipmentType":
						cmd.CommandText = Sql.SQL_EQUIPMENT_TYPE_CREATE_TABLE;
						cmd.ExecuteNonQuery();
						cmd.CommandText = Sql.SQL_EQUIPMENT_TYPE_CREATE_INDEX;
						cmd.ExecuteNonQuery();
						break;
					case "KnownEvent":
						cmd.CommandText = Sql.SQL_KNOWN_EVENT_CREATE_TABLE;
						cmd.ExecuteNonQuery();
						cmd.CommandText = Sql.SQL_KNOWN_EVENT_CREATE_INDEX;
						cmd.ExecuteNonQuery();
						break;
					case "Group":
						cmd.CommandText = Sql.SQL_GROUP_CREATE_TABLE;
						cmd.ExecuteNonQuery();
						cmd.CommandText = Sql.SQL_GROUP_CREATE_INDEX;
						cmd.ExecuteNonQuery();
						// The Group case also builds the membership table read by the second pass
						// of LoadGroups.
						cmd.CommandText = Sql.SQL_GROUP_MEMBER_CREATE_TABLE;
						cmd.ExecuteNonQuery();
						cmd.CommandText = Sql.SQL_GROUP_MEMBER_CREATE_INDEX;
						cmd.ExecuteNonQuery();
						break;
					case "FieldNote":
						cmd.CommandText = Sql.SQL_FIELDNOTE_CREATE_TABLE;
						cmd.ExecuteNonQuery();
						cmd.CommandText = Sql.SQL_FIELDNOTE_CREATE_INDEX;
						cmd.ExecuteNonQuery();
						break;
					case "UsageStat":
						cmd.CommandText = Sql.SQL_USAGE_STAT_CREATE_TABLE;
						cmd.ExecuteNonQuery();
						cmd.CommandText = Sql.SQL_USAGE_STAT_CREATE_INDEX;
						cmd.ExecuteNonQuery();
						break;
					case "Address":
						cmd.CommandText = Sql.SQL_ADDRESS_CREATE_TABLE;
						cmd.ExecuteNonQuery();
						cmd.CommandText = Sql.SQL_ADDRESS_CREATE_INDEX;
						cmd.ExecuteNonQuery();
						break;
					case "ContactInformation":
						cmd.CommandText = Sql.SQL_CONTACT_INFORMATION_CREATE_TABLE;
						cmd.ExecuteNonQuery();
						cmd.CommandText = Sql.SQL_CONTACT_INFORMATION_CREATE_INDEX;
						cmd.ExecuteNonQuery();
						break;
                    case "AssignedDevice":
                        cmd.CommandText = Sql.SQL_ASSIGNED_DEVICE_CREATE_TABLE;
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = Sql.SQL_ASSIGNED_DEVICE_CREATE_INDEX;
                        cmd.ExecuteNonQuery();
                        break;
					case "Session":
						cmd.CommandText = Sql.SQL_SESSION_CREATE_TABLE;
						cmd.ExecuteNonQuery();
						cmd.CommandText = Sql.SQL_SESSION_CREATE_INDEX;
						cmd.ExecuteNonQuery();
						// The Session case also builds the raw event table that EraseOldData and
						// MarkRecentJcrRecordsUnsent write to.
						cmd.CommandText = Sql.SQL_RAW_EVENT_CREATE_TABLE;
						cmd.ExecuteNonQuery();
						cmd.CommandText = Sql.SQL_RAW_EVENT_CREATE_INDEX;
						cmd.ExecuteNonQuery();
						break;
					case "Media":
						cmd.CommandText = Sql.SQL_MEDIA_CREATE_TABLE;
						cmd.ExecuteNonQuery();
						cmd.CommandText = Sql.SQL_MEDIA_CREATE_INDEX;
						cmd.ExecuteNonQuery();
						break;
					default:
						// An unknown name throws before any statement runs, so nothing is created.
						throw new Exception("Unknown table");
				}
			}
		}

		/// <summary>
		/// This function will update the statistics of each table to
		/// increase SQLCE performance
		/// </summary>
		public static void UpdateStatistics()
		{
			try
			{
				// The statements run in this order on one connection. The first failure stops the
				// rest, and is only logged.
				ArrayList commands = new ArrayList();
				commands.Add(Sql.SQL_EMPLOYEE_UPDATE_STATS);
				commands.Add(Sql.SQL_JOBSITE_UPDATE_STATS);
				commands.Add(Sql.SQL_ACTIVITY_UPDATE_STATS);
				commands.Add(Sql.SQL_EQUIPMENT_UPDATE_STATS);
				commands.Add(Sql.SQL_EQUIPMENT_TYPE_UPDATE_STATS);
				commands.Add(Sql.SQL_GROUP_UPDATE_STATS);
				commands.Add(Sql.SQL_GROUP_MEMBER_UPDATE_STATS);
				commands.Add(Sql.SQL_FIELDNOTE_UPDATE_STATS);
				commands.Add(Sql.SQL_KNOWN_EVENT_UPDATE_STATS);
				commands.Add(Sql.SQL_ADDRESS_UPDATE_STATS);
				commands.Add(Sql.SQL_CONTACT_INFORMATION_UPDATE_STATS);
				commands.Add(Sql.SQL_SESSION_UPDATE_STATS);
				commands.Add(Sql.SQL_RAW_EVENT_UPDATE_STATS);
				commands.Add(Sql.SQL_USAGE_STAT_UPDATE_STATS);
                commands.Add(Sql.SQL_ASSIGNED_DEVICE_UPDATE_STATS);

				using (SqlCeConnection conn = new SqlCeConnection(Instance.ConnectionString))
				{
					conn.Open();
					using (var cmd = new SqlCeCommand())
					{
						cmd.Connection = conn;
						for (int i = 0; i < commands.Count; i++)
						{
							cmd.CommandText = (string)commands[i];
							cmd.ExecuteNonQuery();
						}
					}
					conn.Close();
				}
			}
			catch (Exception e)
			{
				LogFile.Instance.AddException(e);
			}
		}

		/// <summary>
		/// Creates the database
		/// </summary>
		void CreateDatabase()
		{
			// CreateDatabase throws if the file already exists, so Setup only calls this when it
			// cannot find the file.
			using (SqlCeEngine sqlEngine = new SqlCeEngine(ConnectionString))
			{
				sqlEngine.CreateDatabase();
			}
		}


	}
}
