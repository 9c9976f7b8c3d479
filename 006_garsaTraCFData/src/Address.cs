/*
 * Stores one address per owner in the tb_Address table of the local SQL Server CE database and
 * renders it as an XML element. Get and Set each accept a null connection. In that case they open
 * their own from DataContext.Instance.ConnectionString and call themselves again with it, so the
 * query code only runs on an open connection. Set replaces rather than updates: it deletes the old
 * rows, then inserts a row tagged EntityStatus.NeverBeenSentOrEdited. ToXml builds an address
 * element from whichever fields are set.
 */
using System;
using System.Data.SqlServerCe;
using System.Globalization;
using System.Text;
using garsaTra.CF.Communication;
using garsaTra.CF.Util;

namespace garsaTra.CF.Data
{
    public class Address : IGuid
    {

        //Constructor *************************************************************************************************
        public Address()
        {
            // Every field starts empty. ToXml leaves null strings out, while a Radius of 0 is
            // still written.
            Guid = Guid.Empty;
            Address1 = null;
            Address2 = null;
            City = null;
            State = null;
            Zip = null;
            Country = null;
            Radius = 0;
            Location = null;
        }

        //Public Properties *******************************************************************************************
        public Guid Guid { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        /// <summary>
        /// Radius is stored in the Radius column and is always written to XML with two decimals, so
        /// 2.5 becomes 2.50.
        /// </summary>
        public double Radius { get; set; }
        /// <summary>
        /// Unlike the other strings, ToXml appends this value as it stands, without EncodeValue, so
        /// any markup it holds becomes part of the output directly.
        /// </summary>
        public string Location { get; set; }

        //Public Methods **********************************************************************************************
        public static Address Get(SqlCeConnection conn, Guid ownerGuid)
        {
            Address addr = null;

            // A null connection means the caller has none open. One is created, opened, used for
            // the recursive call and disposed by the using block before the method returns.
            if (conn == null)
            {
                using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
                {
                    conn.Open();
                    addr = Get(conn, ownerGuid);
                    conn.Close();
                }
            }
            else
            {
                // Only rows owned by ownerGuid are selected. The column order here fixes the
                // reader indexes 0 to 8 used below.
                string query = string.Format("SELECT Guid,Address1,Address2,City,State,Zip,Country,Radius" +
                                             ",Location FROM tb_Address WHERE OwnerGuid = {0}",
                                             FormatSql.GuidToSql(ownerGuid));
                using (SqlCeCommand cmd = new SqlCeCommand(query, conn))
                {
                    SqlCeDataReader reader = cmd.ExecuteReader();
                    // Only the first row is read. With no matching row, addr stays null and that
                    // null is what the caller receives.
                    if (reader.Read())
                    {
                        addr = new Address();
                        addr.Guid = FormatSql.GuidFromSql(reader[0]);
                        addr.Address1 = FormatSql.StringFromSql(reader[1]);
                        addr.Address2 = FormatSql.StringFromSql(reader[2]);
                        addr.City = FormatSql.StringFromSql(reader[3]);
                        addr.State = FormatSql.StringFromSql(reader[4]);
                        addr.Zip = FormatSql.StringFromSql(reader[5]);
                        addr.Country = FormatSql.StringFromSql(reader[6]);
                        addr.Radius = FormatSql.DoubleFromSql(reader[7], 0);
                        addr.Location = FormatSql.StringFromSql(reader[8]);
                    }
                    reader.Close();
                }
            }
            return addr;
        }

        public static void Set(SqlCeConnection conn, Address address, Guid ownerGuid)
        {
            // This uses the same null-connection pattern as Get: a private connection is opened
            // just for the recursive call and disposed afterwards.
            if (conn == null)
            {
                using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
                {
                    conn.Open();
                    Set(conn, address, ownerGuid);
                    conn.Close();
                }
            }
            else
            {
                //delete any existing address
                string query = string.Format("DELETE FROM tb_Address WHERE OwnerGuid = {0}",
                                             FormatSql.GuidToSql(ownerGuid));
                using (SqlCeCommand cmd = new SqlCeCommand(query, conn))
                {
                    cmd.ExecuteNonQuery();
                }
                //delete any existing address that matches the key
                if (address != null)
                {
                    // Removing any row with this Guid, whatever its owner, keeps the insert below
                    // from producing a second row with the same Guid. With a null address only the
                    // owner delete runs, so passing null clears the owner's address.
                    query = string.Format("DELETE FROM tb_Address WHERE Guid = {0}",
                                          FormatSql.GuidToSql(address.Guid));
                    using (SqlCeCommand cmd = new SqlCeCommand(query, conn))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
                //insert new address
                if (address != null)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("INSERT INTO tb_Address(Status,Guid,OwnerGuid,Address1,Address2");
                    sb.Append(",City,State,Zip,Country,Radius,Location) VALUES(");
                    // Every non-null Set writes a fresh row with this status, so re-saving an
                    // address resets its status.
                    sb.Append(EntityStatus.NeverBeenSentOrEdited);
                    sb.Append(",");
                    sb.Append(FormatSql.GuidToSql(address.Guid));
                    sb.Append(",");
                    sb.Append(FormatSql.GuidToSql(ownerGuid));
                    sb.Append(",");
                    sb.Append(FormatSql.StringToSql(address.Address1));
                    sb.Append(",");
                    sb.Append(FormatSql.StringToSql(address.Address2));
                    sb.Append(",");
                    sb.Append(FormatSql.StringToSql(address.City));
                    sb.Append(",");
                    sb.Append(FormatSql.StringToSql(address.State));
                    sb.Append(",");
                    sb.Append(FormatSql.StringToSql(address.Zip));
                    sb.Append(",");
                    sb.Append(FormatSql.StringToSql(address.Country));
                    sb.Append(",");
                    sb.Append(FormatSql.DoubleToSql(address.Radius));
                    sb.Append(",");
                    sb.Append(FormatSql.StringToSql(address.Location));
                    sb.Append(")");
                    using (SqlCeCommand cmd = new SqlCeCommand(sb.ToString(), conn))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Child elements appear in a fixed order and null strings are skipped. For example, with
        /// City "Oslo", Radius 2.5 and the rest null, the result is an address element holding
        /// &lt;city&gt;Oslo&lt;/city&gt;&lt;radius&gt;2.50&lt;/radius&gt;.
        /// </summary>
        public string ToXml()
        {
            StringBuilder sb = new StringBuilder();
            if (Address1 != null)
            {
                sb.Append(string.Format("<address1>{0}</address1>", FormatXml.EncodeValue(Address1)));
            }
            if (Address2 != null)
            {
                sb.Append(string.Format("<address2>{0}</address2>", FormatXml.EncodeValue(Address2)));
            }
            if (City != null)
            {
                sb.Append(string.Format("<city>{0}</city>", FormatXml.EncodeValue(City)));
            }
            if (State != null)
            {
                sb.Append(string.Format("<state>{0}</state>", FormatXml.EncodeValue(State)));
            }
            if (Zip != null)
            {
                sb.Append(string.Format("<zip>{0}</zip>", FormatXml.EncodeValue(Zip)));
            }
            if (Country != null)
            {
                sb.Append(string.Format("<country>{0}</country>", FormatXml.EncodeValue(Country)));
            }
            // Radius is emitted even when it is 0, as 0.00. InvariantCulture keeps the decimal
            // separator a dot whatever the device culture.
            sb.Append(string.Format("<radius>{0}</radius>", Radius.ToString("F2", CultureInfo.InvariantCulture)));
            if (Location != null)
            {
                // Location is appended raw, after radius, as the last child.
                sb.Append(Location);
            }
            // The Guid is concatenated in its default hyphenated string form as the guid
            // attribute.
            return sb.Length == 0 ? "" : "<address guid=\"" + Guid + "\">" + sb + "</address>";
        }
    }
}
