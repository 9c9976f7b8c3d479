/*
 * Records touch events in the tb_RawEvent table and reads or removes them through DataContext's
 * cached RawEvent list. InsertNew gives a new event a fresh Guid and writes it with Add. Add and
 * Remove open a private connection when handed null, then rerun on it. Get searches only the
 * cache, never the table, while Remove deletes from both. Events order by TouchDate through
 * CompareTo and serialize to a small rawEvent XML element.
 */
using System;
using System.Collections;
using System.Data.SqlServerCe;
using System.Text;
using garsaTra.CF.Communication;
using garsaTra.CF.Util;

namespace garsaTra.CF.Data
{
    /// <summary>
    /// Implementing IComparable lets ArrayList.Sort order events by TouchDate, oldest first.
    /// </summary>
    public class RawEvent : IComparable
    {

        //Constructor *************************************************************************************************
        public RawEvent()
        {
            Guid = Guid.Empty;
            SessionGuid = Guid.Empty;
            TouchDate = DateTime.MinValue;
            KeytabSerialNumber = null;
        }

        //Public Properties *******************************************************************************************
        public Guid Guid { get; set; }
        public Guid SessionGuid { get; set; }
        public DateTime TouchDate { get; set; }
        public string KeytabSerialNumber { get; set; }
        public string ListTitle { get; set; }
        public string ListSubtitle { get; set; }
        public string ListDetail1 { get; set; }

        //Public Methods **********************************************************************************************
        public static RawEvent InsertNew(SqlCeConnection conn, Guid createdByGuid,
                                         Guid sessionGuid, DateTime touchDate,
                                         string jobClockSerialNumber, string keytabSerialNumber)
        {
            // The Guid is generated here, so two calls with identical arguments still produce two
            // distinct rows.
            RawEvent evt = new RawEvent();
            evt.Guid = Guid.NewGuid();
            evt.SessionGuid = sessionGuid;
            evt.TouchDate = touchDate;
            evt.KeytabSerialNumber = keytabSerialNumber;
            Add(conn, evt);
            return evt;
        }

        public static RawEvent Get(Guid guid)
        {
            // Guid.Empty is never looked up and yields null at once.
            if (guid == Guid.Empty)
            {
                return null;
            }

            // This is a linear scan of the cached list: the first event with a matching Guid is
            // returned, or null if none matches.
            ArrayList rawEvents = DataContext.Instance.FetchEntity("RawEvent");
            for (int i = 0; i < rawEvents.Count; i++)
            {
                if (((RawEvent)rawEvents[i]).Guid == guid)
                {
                    return (RawEvent)rawEvents[i];
                }
            }
            return null;
        }

        public static void Add(SqlCeConnection conn, RawEvent rawEvent)
        {
            // A null connection gets a private one, opened for the recursive call and disposed by
            // the using block.
            if (conn == null)
            {
                using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
                {
                    conn.Open();
                    Add(conn, rawEvent);
                    conn.Close();
                }
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("INSERT INTO tb_RawEvent(Status,Guid");
                sb.Append(",CreatedDate,SessionGuid,TouchDate,KeytabSerialNumber) VALUES(");
                sb.Append(EntityStatus.NeverBeenSentOrEdited);
                sb.Append(",");
                sb.Append(FormatSql.GuidToSql(rawEvent.Guid));
                sb.Append(",");
                // CreatedDate is the UTC time of this insert, taken from the clock rather than
                // from the event, so it can differ from TouchDate.
                sb.Append(FormatSql.DateTimeToSql(DateTime.UtcNow));
                sb.Append(",");
                sb.Append(FormatSql.GuidToSql(rawEvent.SessionGuid));
                sb.Append(",");
                sb.Append(FormatSql.DateTimeToSql(rawEvent.TouchDate));
                sb.Append(",");
                sb.Append(FormatSql.StringToSql(rawEvent.KeytabSerialNumber));
                sb.Append(")");
                using (SqlCeCommand cmd = new SqlCeCommand(sb.ToString(), conn))
                {
                    int i = cmd.ExecuteNonQuery();
                    // Zero affected rows is logged together with the full statement instead of
                    // throwing, so the caller gets no indication.
                    if (i == 0)
                    {
                        LogFile.Instance.AddError(string.Format("RawEvent.Insert:failed:[{0}]", sb));
                    }
                }
            }
        }

        public static void Remove(SqlCeConnection conn, Guid guid)
        {
            if (conn == null)
            {
                using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
                {
                    conn.Open();
                    Remove(conn, guid);
                    conn.Close();
                }
            }
            else
            {
                // The table row is deleted first. The cache entry is removed afterwards even when
                // no row matched.
                string query = string.Format("DELETE FROM tb_RawEvent WHERE Guid = {0}",
                                             FormatSql.GuidToSql(guid));
                using (SqlCeCommand cmd = new SqlCeCommand(query, conn))
                {
                    cmd.ExecuteNonQuery();
                }

                //remove entity in cache
                ArrayList rawEvents = DataContext.Instance.FetchEntity("RawEvent");
                for (int i = 0; i < rawEvents.Count; i++)
                {
                    if (((RawEvent)rawEvents[i]).Guid == guid)
                    {
                        // Only the first matching cache entry is removed. The break also stops the
                        // loop from indexing a list that RemoveAt has just shifted.
                        rawEvents.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        public int CompareTo(object obj)
        {
            // Sorting is ascending by TouchDate. A non-RawEvent argument makes the cast throw
            // InvalidCastException, and a null one causes a NullReferenceException.
            return TouchDate.CompareTo(((RawEvent)obj).TouchDate);
        }

        public string ToXml()
        {
            StringBuilder sb = new StringBuilder();
            // TouchDate fills the date attribute through FormatXml.FormatDateTime.
            // KeytabSerialNumber fills entityID without EncodeValue, and a null serial number
            // leaves entityID empty.
            sb.Append(string.Format("<rawEvent date=\"{0}\">", FormatXml.FormatDateTime(TouchDate)));
            sb.Append(string.Format("<entityID>{0}</entityID>", KeytabSerialNumber));
            sb.Append("</rawEvent>");
            return sb.ToString();
        }
    }
}
