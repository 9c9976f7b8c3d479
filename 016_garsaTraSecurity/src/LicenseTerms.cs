/*
 * Holds license terms and converts them to and from a 14-character uppercase hex string. Encode
 * writes, in order, year (4 digits), month (1), day (2), a random two-digit marker, term (3) and
 * license type (2), and Unencode reads the same positions back, so the layout has to change in
 * both together. The marker carries a single bit: below 0x7F means permanent. As a result, each
 * read of EncodedTerms can give a different string, but all of them decode to the same terms.
 */
using System;

namespace garsaTra.Security
{
    public class LicenseTerms
    {
        private int _year;
        private int _month;
        private int _day;
        private bool _permanentLicense;
        private UInt16 _term;
        private LicenseType _licenseType;

        public LicenseTerms()
        {
        }

        public LicenseTerms(string EncodedTerm)
        {
            Unencode(EncodedTerm);
        }

        /// <summary>
        /// A string of any length other than 14 is ignored and leaves the fields as they were. A
        /// 14-character string with non-hex digits throws FormatException. Enum.ToObject accepts
        /// any number without checking that it names a defined member.
        /// </summary>
        private void Unencode(string EncodedTerm)
        {
            if (EncodedTerm.Length == 14)
            {
                try
                {
                    if (int.TryParse(EncodedTerm.Substring(0, 4), System.Globalization.NumberStyles.HexNumber, null, out _year) &&
                        int.TryParse(EncodedTerm.Substring(4, 1), System.Globalization.NumberStyles.HexNumber, null, out _month) &&
                        int.TryParse(EncodedTerm.Substring(5, 2), System.Globalization.NumberStyles.HexNumber, null, out _day))
                    {
                        _year = int.Parse(EncodedTerm.Substring(0, 4), System.Globalization.NumberStyles.HexNumber);
                        _month = int.Parse(EncodedTerm.Substring(4, 1), System.Globalization.NumberStyles.HexNumber);
                        _day = int.Parse(EncodedTerm.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                        _permanentLicense = int.Parse(EncodedTerm.Substring(7, 2), System.Globalization.NumberStyles.HexNumber) < 0x7F;
                        _term = UInt16.Parse(EncodedTerm.Substring(9, 3), System.Globalization.NumberStyles.HexNumber);
                        _licenseType = (LicenseType)Enum.ToObject(typeof(LicenseType), int.Parse(EncodedTerm.Substring(12, 2)));
                    }
                    else
                    {
                        throw new FormatException("Unable to parse license data");
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        private string Encode()
        {
            string encode = string.Empty;
            Random rand = new Random();
            // Example: month 12 gives "C", day 9 gives "09", term 365 gives "16D" and type 3 gives
            // "03".
            encode = _year.ToString("X4");
            encode += _month.ToString("X1");
            encode += _day.ToString("X2");
            // Next's upper bound is exclusive, so a permanent license gets 0x00 to 0x7E and a
            // limited one 0x80 to 0xFE, which keeps each range on its own side of the 0x7F test in
            // Unencode.
            if (_permanentLicense)
            {
                encode += rand.Next(0x00, 0x7F).ToString("X2");
            }
            else
            {
                encode += rand.Next(0x80, 0xFF).ToString("X2");
            }
            encode += _term.ToString("X3");
            encode += ((int)_licenseType).ToString("X2");

            return encode.ToUpper();
        }

        public string EncodedTerms
        {
            get
            {
                return Encode();
            }
            set
            {
                Unencode(value);
            }
        }

        public DateTime LicenseDate
        {
            get
            {
                // On a default-constructed instance year, month and day are zero, and the DateTime
                // constructor throws ArgumentOutOfRangeException.
                return new DateTime(_year, _month, _day);
            }
            set
            {
                _year = value.Year;
                _month = value.Month;
                _day = value.Day;
            }
        }

        public bool PermanentLicense
        {
            get
            {
                return _permanentLicense;
            }
            set
            {
                _permanentLicense = value;
            }
        }

        public UInt16 LicenseTerm
        {
            get
            {
                return _term;
            }
            set
            {
                if (value <= 4096)
                {
                    _term = value;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("Term", value, "Term must be less than 4097.");
                }
            }
        }

        public LicenseType LicenseType
        {
            get
            {
                return _licenseType;
            }
            set
            {
                _licenseType = value;
            }
        }
    }
}
