/*
 * Keeps an owner's contacts in a table keyed by contact type, loads and saves them in
 * tb_ContactInformation by owner Guid, and renders them as an XML fragment. Get builds the object
 * one row at a time through SetContact. Set replaces the stored rows wholesale. Both load and save
 * open their own connection when given null, then call themselves again with it.
 */
using System;
using System.Collections;
using System.Data.SqlServerCe;
using System.Text;

using garsaTra.CF.Util;

namespace garsaTra.CF.Data
{
	public class ContactInformation
	{
		/// <summary>
		/// Keys are type strings and values are Contact objects; null means no contact has been set
		/// yet.
		/// </summary>
		public Hashtable Contacts;

		public ContactInformation()
		{
			this.Contacts = null;
		}

		public Contact GetContact(string type)
		{
			// A missing key also yields null, because the Hashtable indexer returns null for keys
			// it does not hold.
			if (this.Contacts == null)
				return null;
			return (Contact)this.Contacts[type];
		}

		public void SetContact(string type, Contact contact)
		{
			// A null contact is ignored, so it neither creates the table nor takes up the key.
			if (contact == null)
					return;

			if (this.Contacts == null)
				this.Contacts = new Hashtable();

			// Hashtable.Add throws on an existing key, so setting the same type twice fails
			// instead of overwriting it.
			this.Contacts.Add(type, contact);
		}

		static public ContactInformation Get(SqlCeConnection conn, Guid ownerGuid)
		{
			// Stays null when the owner has no rows, so callers get null rather than an empty
			// object.
			ContactInformation contactInfo = null;

			if (conn == null)
			{
				using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					contactInfo = ContactInformation.Get(conn, ownerGuid);
					conn.Close();
				}
			}
			else
			{
				string sql = String.Format("SELECT Type, Info FROM tb_ContactInformation WHERE OwnerGuid = {0}", FormatSql.GuidToSql(ownerGuid));

				SqlCeCommand cmd = new SqlCeCommand(sql, conn);
				try
				{
					SqlCeDataReader r = cmd.ExecuteReader();
					while(r.Read())
					{
						// The object is created only on the first row read.
						if (contactInfo == null)
							contactInfo = new ContactInformation();
						string type = FormatSql.StringFromSql(r[0]);
						string info = FormatSql.StringFromSql(r[1]);

						// Two rows with the same Type for one owner would make SetContact throw
						// here.
						contactInfo.SetContact(type, new Contact(info));
					}
					r.Close();
				}
				finally
				{
					if (cmd != null)
						cmd.Dispose();
				}
			}
			return contactInfo;
		}

		/// <summary>
		/// When contactInfo is null, or holds no contacts, the owner's rows are deleted and nothing
		/// is re-added.
		/// </summary>
		static public void Set(SqlCeConnection conn, ContactInformation contactInfo, Guid ownerGuid)
		{
			if (conn == null)
			{
				using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					ContactInformation.Set(conn, contactInfo, ownerGuid);
					conn.Close();
				}
			}
			else
			{
				// Remove all existing and re-add those provided
				string sql = String.Format("DELETE FROM tb_ContactInformation WHERE OwnerGuid = {0}", FormatSql.GuidToSql(ownerGuid));

				SqlCeCommand cmd = new SqlCeCommand(sql, conn);
				try
				{
					cmd.ExecuteNonQuery();
				}
				finally
				{
					if (cmd != null)
						cmd.Dispose();
				}

				if (contactInfo != null && contactInfo.Contacts != null)
				{
					// Iterate the list
					foreach (string type in contactInfo.Contacts.Keys)
					{
						Contact contact = (Contact)contactInfo.Contacts[type];
						// Contacts whose Info is null are not stored, so after a Get they come
						// back as absent.
						if(contact.Info != null)
						{
							StringBuilder s = new StringBuilder();
							s.Append("INSERT INTO tb_ContactInformation(Status,Type,Info,OwnerGuid) VALUES(");
							s.Append(EntityStatus.ReadWrite);
							s.Append(",");
							s.Append(FormatSql.StringToSql(type));
							s.Append(",");
							s.Append(FormatSql.StringToSql(contact.Info));
							s.Append(",");
							s.Append(FormatSql.GuidToSql(ownerGuid));
							s.Append(")");

							cmd = new SqlCeCommand(s.ToString(), conn);
							try
							{
								cmd.ExecuteNonQuery();
							}
							finally
							{
								if (cmd != null)
									cmd.Dispose();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Output as XML (for inclusion in other objects)
		/// </summary>
		public string ToXml()
		{
			// For example, one "email" contact holding a@b gives <contactInformation><contact
			// type="email">a@b</contact></contactInformation>.
			if (this.Contacts == null)
				return "";

			StringBuilder sb = new StringBuilder();

			// Iterate the list
			foreach (string type in this.Contacts.Keys)
			{
				Contact contact = this.GetContact(type);
				if (contact != null)
				{
					sb.Append(String.Format("<contact type=\"{0}\">{1}</contact>", type, FormatXml.EncodeValue(contact.Info)));
				}
			}
			// If no entry produced output, an empty string is returned instead of an empty wrapper
			// element.
			if (sb.Length > 0)
				return String.Format("<contactInformation>{0}</contactInformation>", sb);
			return "";
		}
	}
}
