/*
 * Models a postal address with optional coordinates and formats it for display. ToString builds a
 * one-line or multi-line string from the trimmed address parts. HasGeoCodeInformation and
 * HasGpsInformation report whether the record holds enough data to be located, either through
 * coordinates or through a zip code or a city and state. The constructor gives the Company,
 * Employee, Site and Vendors collections empty lists, so callers can add to them before any
 * database load, while Country stays unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace garsaTra.EntityFramework.Entities
{
    public class Address
    {
        /// <summary>
        /// Puts each street line on its own line by passing the platform newline as the delimiter.
        /// </summary>
        public override string ToString()
        {
            return this.ToString(Environment.NewLine);
        }

        /// <summary>
        /// Trims each part and skips it when it is blank. The street lines end with the delimiter,
        /// the city with ", " and the state with a space, and the zip closes the string. Trim is
        /// called on every text property, so each one must be non-null.
        /// </summary>
        public string ToString(string delimiter)
        {
            StringBuilder sb = new StringBuilder();
            if (this.Address1.Trim().Length > 0)
            {
                sb.Append(this.Address1.Trim()); sb.Append(delimiter);
            }
            if (this.Address2.Trim().Length > 0)
            {
                sb.Append(this.Address2.Trim()); sb.Append(delimiter);
            }
            if (City.Trim().Length > 0)
            {
                sb.Append(City.Trim()); sb.Append(", ");
            }
            if (State.Trim().Length > 0)
            {
                sb.Append(State.Trim()); sb.Append(" ");
            }
            if (Zip.Trim().Length > 0)
            {
                sb.Append(Zip.Trim());
            }

            // Trimming removes a trailing delimiter or space, which can leave a dangling comma
            // when the state and zip are blank. For example, only City "Springfield" gives
            // "Springfield, ", then "Springfield,", then "Springfield".
            string theReturnValue = sb.ToString().Trim();
            if (theReturnValue.Length > 0 && theReturnValue.Substring(theReturnValue.Length - 1, 1) == ",")
            {
                theReturnValue = theReturnValue.Substring(0, theReturnValue.Length - 1);
            }
            return theReturnValue;
        }

        /// <summary>
        /// True when coordinates are present. Otherwise it needs a zip alone, or a city together
        /// with a state. A city without a state is not enough.
        /// </summary>
        public bool HasGeoCodeInformation
        {
            get
            {
                bool theReturnValue = false;
                if (this.HasGpsInformation)
                {
                    theReturnValue = true;
                }
                else
                {
                    theReturnValue = (this.Zip.Trim().Length > 0 || (this.City.Trim().Length > 0 && this.State.Trim().Length > 0));
                }
                return theReturnValue;
            }
        }

        public bool HasGpsInformation
        {
            get
            {
                // The non-short-circuit | evaluates both tests, and a zero in either coordinate
                // makes this false. So latitude 0 with longitude 10 counts as having no GPS data.
                return !(this.Latitude == 0 | this.Longitude == 0);
            }
        }

        public Address()
        {
            this.Company = new List<Company>();
            this.Employee = new List<Employee>();
            this.Site = new List<Site>();
            this.Vendors = new List<Vendor>();
        }

        public Guid AddressGUID { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public short CountryID { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public DateTime CreatedDate { get; set; }
        public decimal Radius { get; set; }
        public decimal? GEOFenceRadius { get; set; }
        public virtual Country Country { get; set; }
        public virtual ICollection<Company> Company { get; set; }
        public virtual ICollection<Employee> Employee { get; set; }
        public virtual ICollection<Site> Site { get; set; }
        public virtual ICollection<Vendor> Vendors { get; set; }
    }
}
