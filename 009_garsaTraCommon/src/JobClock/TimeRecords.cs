/*
 * Holds an ordered list of job clock TimeRecords, built either from parsed fields or from raw
 * record byte arrays, and exposes them for enumeration and as an XML document. Each record becomes
 * a timeRecord element whose text is the keytab serial number and whose date attribute is its
 * timestamp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace garsaTra.Common.JobClock
{
    public class TimeRecords : IEnumerable<TimeRecord>
    {
        List<TimeRecord> _items = new List<TimeRecord>();

        public void Add(TimeRecord timeRecord)
        {
            _items.Add(timeRecord);
        }

        public void Add(UInt32 time, byte familyCode, byte[] buttonID)
        {
            _items.Add(new TimeRecord(time, familyCode, buttonID));
        }

        /// <summary>
        /// Expects at least 11 bytes: a 4-byte time at offset 0 in the machine's byte order, the
        /// family code at 4 and six button ID bytes at 5 to 10. Returns -1 without adding when the
        /// family code is 0, otherwise 0.
        /// </summary>
        public int Add(byte[] record)
        {
            int err = 0;

            if (record[4] == 0)
            {
                err = -1; // we don't want to add bogus timeRecords
            }
            else
            {
                UInt32 time = BitConverter.ToUInt32(record, 0);
                byte familyCode = record[4];
                byte[] buttonID = { record[5], record[6], record[7], record[8], record[9], record[10] };

                Add(time, familyCode, buttonID);
            }

            return err;
        }

        public void Clear()
        {
            _items.Clear();
        }

        public int Count
        {
            get
            {
                return _items.Count;
            }
        }

        public IEnumerator<TimeRecord> GetEnumerator()
        {
            foreach (TimeRecord tr in _items)
            {
                yield return tr;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (TimeRecord tr in _items)
            {
                yield return tr;
            }
        }

        public XmlDocument ToXml()
        {
            XmlDocument xmlRecords = new XmlDocument();

            xmlRecords.LoadXml("<timeRecords />");
            XmlNode root = xmlRecords.SelectSingleNode("/timeRecords");

            foreach (TimeRecord tr in this)
            {
                XmlNode trXml = xmlRecords.CreateNode(XmlNodeType.Element, "timeRecord", "");
                trXml.InnerText = tr.KeytabSerialNumber;
                // The date is written in sortable ISO 8601 form with no time zone suffix, taken
                // from the record's POSIX-based DateTime.
                trXml.Attributes.Append(xmlRecords.CreateAttribute("date")).Value = tr.DateTime.ToString("yyyy-MM-ddTHH:mm:ss");
                root.AppendChild(trXml);
            }

            return xmlRecords;
        }
    }
}
