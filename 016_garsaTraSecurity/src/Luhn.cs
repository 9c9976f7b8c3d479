/*
 * Computes and checks Luhn check digits on decimal numbers, with hex wrappers that convert the
 * whole number, check digit included, to or from base 16. LuhnNumber sums the digits from the
 * right and doubles every second one. The generate flag shifts which digits are doubled, because
 * the check digit has not yet been appended.
 */
using System;
using System.Text.RegularExpressions;

namespace garsaTra.Security
{
    public class Luhn
    {
        public Luhn()
        {
        }

        public static string GenerateHex(long number)
        {
            return System.Convert.ToString(Luhn.Generate(number), 16).ToUpper();
        }

        public static string JobClockGenerateHex(long number)
        {
            string hex = Luhn.GenerateHex(number);
            // Pads the hex form to seven digits and prefixes "5"; JobClockValidateHex drops that
            // first character before checking.
            hex = "5" + hex.PadLeft(7, '0');
            return hex;
        }

        public static bool JobClockValidateHex(string number)
        {
            bool valid = false;
            try
            {
                // Null, empty or non-hex input throws inside the call and comes back as false.
                valid = Luhn.ValidateHex(number.Substring(1));
            }
            catch
            { }
            return valid;
        }

        public static bool ValidateHex(string number)
        {
            return Luhn.Validate(System.Convert.ToInt64(number, 16));
        }

        public static bool Validate(long number)
        {
            return LuhnNumber(number, false) % 10 == 0L;
        }

        public static long Generate(long number)
        {
            // Example: 7992739871 sums to 67 and (10 - 7) % 10 = 3, so the result is 79927398713.
            // If the extended number exceeds long.MaxValue, Convert.ToInt64 throws
            // OverflowException.
            return System.Convert.ToInt64(number.ToString() + System.Convert.ToString((10L - Luhn.LuhnNumber(number, true) % 10) % 10));
        }

        private static long LuhnNumber(long number, bool generate)
        {
            long tsum = 0;
            char[] digits = Regex.Replace(number.ToString(), "[^0-9]*", "").ToCharArray();
            bool altdgt = generate;
            for (int ix = digits.Length - 1; ix >= 0; ix--)
            {
                int digit = System.Convert.ToInt32(digits[ix].ToString());
                if (altdgt)
                {
                    int nsum = digit * 2;
                    tsum += (nsum / 10) + (nsum % 10);
                }
                else
                {
                    tsum += digit;
                }
                altdgt = !altdgt;
            }
            return tsum;
        }
    }
}
