/*
 * Holds one address in a private typed row that is never added to its table, and loads and writes
 * it through the data layer by GUID. Setters mark the address changed only when a value really
 * differs, and Add, Update and Clear reset that mark. ProcessXML loads by the packet's GUID,
 * copies the packet's fields over, then adds a new address or updates a changed one.
 */
using System;
using System.Globalization;
using System.Xml;
using garsaTra.Logging;

namespace garsaTra
{
    /// <summary>
    /// The address of a company, employee or site, over the data layer's Addresses/Address. A new
    /// address gets its GUID on Add and hands it to its holder through GUIDUpdated.
    /// </summary>
    public class Address : IDisposable
    {
        /// <summary>
        /// Detached table that only supplies the row schema; Dispose releases it.
        /// </summary>
        private DataLayer.garsaTraDataSet.AddressDataTable _dataTable = DataLayer.Addresses.NewDataTable();
        private DataLayer.garsaTraDataSet.AddressRow _row;
        private bool _changed;

        /// <summary>
        /// Called by Add with the stored GUID so the holder can keep the reference.
        /// </summary>
        public GUIDUpdated GUIDUpdated;

        public Address()
        {
            Clear();
        }

        public Guid AddressGUID => _row.AddressGUID;
        public bool Changed => _changed;

        public string Address1 { get => _row.Address1; set => Set(v => _row.Address1 = v, _row.Address1, value); }
        public string Address2 { get => _row.Address2; set => Set(v => _row.Address2 = v, _row.Address2, value); }
        public string City { get => _row.City; set => Set(v => _row.City = v, _row.City, value); }
        public string State { get => _row.State; set => Set(v => _row.State = v, _row.State, value); }
        public string Zip { get => _row.Zip; set => Set(v => _row.Zip = v, _row.Zip, value); }
        public short CountryID { get => _row.CountryID; set => Set(v => _row.CountryID = v, _row.CountryID, value); }
        public decimal Latitude { get => _row.Latitude; set => Set(v => _row.Latitude = v, _row.Latitude, value); }
        public decimal Longitude { get => _row.Longitude; set => Set(v => _row.Longitude = v, _row.Longitude, value); }
        public decimal Radius { get => _row.Radius; set => Set(v => _row.Radius = v, _row.Radius, value); }

        private void Set<T>(Action<T> set, T current, T value)
        {
            // Equals compares the boxed values, so setting Zip from "1010" to "1010" leaves
            // Changed false and causes no write.
            if (!Equals(current, value))
            {
                set(value);
                _changed = true;
            }
        }

        /// <summary>
        /// An empty address: no GUID until Add.
        /// </summary>
        public void Clear()
        {
            _dataTable.Clear();
            _row = (DataLayer.garsaTraDataSet.AddressRow)_dataTable.NewRow();
            // Sets ten non-null defaults in the table's column order: GUID, five strings, a short
            // and three decimals. Typed getters throw on DBNull, and a wrong count or type makes
            // this assignment throw.
            _row.ItemArray = new object[] { Guid.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, (short)0, 0m, 0m, 0m };
            _changed = false;
        }

        public void Load(Guid addressGUID)
        {
            // An empty GUID, or one with no stored row, leaves the cleared address, whose
            // AddressGUID is Guid.Empty.
            Clear();
            if (addressGUID != Guid.Empty)
            {
                using (DataLayer.Addresses addresses = new DataLayer.Addresses())
                {
                    DataLayer.garsaTraDataSet.AddressDataTable loaded = addresses.Load(addressGUID);
                    if (loaded.Count > 0)
                    {
                        _row.ItemArray = loaded[0].ItemArray;
                    }
                }
            }
        }

        public void Add()
        {
            // A GUID that is already set, as ProcessXML sets the packet's, is kept.
            if (_row.AddressGUID == Guid.Empty)
            {
                _row.AddressGUID = Guid.NewGuid();
            }
            new DataLayer.Address().Add(_row);
            _changed = false;
            GUIDUpdated?.Invoke(_row.AddressGUID);
        }

        public void Update()
        {
            new DataLayer.Address().Update(_row);
            _changed = false;
        }

        public void Delete()
        {
            if (_row.AddressGUID != Guid.Empty)
            {
                new DataLayer.Address().Delete(_row.AddressGUID);
            }
            Clear();
        }

        /// <summary>
        /// Stores the address element of a packet's employee or site node (address1, address2, city,
        /// state, zip, radius; keyed by its guid attribute). A node without an address is left alone.
        /// </summary>
        public bool ProcessXML(XmlNode node)
        {
            bool ok = true;
            try
            {
                XmlNode address = node.SelectSingleNode("address");
                if (address != null)
                {
                    // A missing guid attribute or a malformed GUID throws; the catch logs it and
                    // returns false.
                    Guid guid = new Guid(address.Attributes["guid"].Value);
                    Load(guid);
                    // Taken before the GUID is overwritten, because after a failed Load the GUID
                    // is still empty.
                    bool exists = AddressGUID != Guid.Empty;
                    _row.AddressGUID = guid;
                    // A missing child element keeps the current value. For a new address that is
                    // the empty default, so no change is marked.
                    Address1 = Text(address, "address1", Address1);
                    Address2 = Text(address, "address2", Address2);
                    City = Text(address, "city", City);
                    State = Text(address, "state", State);
                    Zip = Text(address, "zip", Zip);
                    // Radius goes through invariant text, so "2.5" parses to 2.5 and a missing
                    // element keeps the current radius.
                    Radius = decimal.Parse(Text(address, "radius", Radius.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
                    // A new address is added and announced through GUIDUpdated; an existing one is
                    // written only when some value differed.
                    if (!exists)
                        Add();
                    else if (Changed)
                        Update();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                ok = false;
            }
            return ok;
        }

        private static string Text(XmlNode node, string name, string current) => node.SelectSingleNode(name)?.InnerText ?? current;

        public void Dispose()
        {
            _dataTable.Dispose();
        }
    }
}
