/*
 * Computes and checks Luhn check digits for serial numbers written in hex. Generate appends a
 * decimal check digit to the number's decimal digits. The hex methods convert that whole result to
 * or from hexadecimal, and JobClockGenerateHex pads it to seven digits behind a leading "5".
 * Validation runs the other way: it checks the leading digit, parses the rest back to a long and
 * tests the Luhn sum.
 */
using System;
using System.Text.RegularExpressions;

namespace garsaTra.Communication.JobClock.Bluetooth
{
    public class Luhn
    {
        /// <summary>
        /// Generates a Luhn Hex string
        /// </summary>
        /// <param name="number">Number to convert</param>
        /// <returns>A Luhn Number as a hex string</returns>
        public static string GenerateHex(long number)
        {
            // The check digit is decimal; only the finished value goes to hex. Generate(5) gives
            // 59, which becomes "3B", and JobClockGenerateHex turns that into "5000003B".
            return Convert.ToString(Luhn.Generate(number), 16).ToUpper();
        }

        /// <summary>
        /// Generates luhn Hex, pads it to 7 characters and adds 5 in front.
        /// </summary>
        public static string JobClockGenerateHex(long number)
        {
            // Generate luhn number, as hex
            string result = garsaTra.Communication.JobClock.Bluetooth.Luhn.GenerateHex(number);

            // Pad the number to 7 digits
            result = result.PadLeft(7, '0');

            // Prepend the jobclock code "5" to the hex string
            result = "5" + result;

            return result;
        }

        public static bool JobClockValidateHex(string number)
        {
            bool result = false;

            try
            {
                string number2 = number;
                // Leading digits 5 through F pass. A null, empty or non-hex input throws, and the
                // catch leaves the result false.
                if (Convert.ToInt16(number2.Substring(0, 1), 16) >= 5)
                {
                    result = ValidateHex(number2.Substring(1));
                }
            }
            catch
            {

            }

            return result;
        }

        public static bool ValidateHex(string number)
        {
            long number2 = Convert.ToInt64(number, 16);

            return Luhn.Validate(number2);
        }

        public static long Generate(long number)
        {
            // For 7992739871 the doubled-digit sum is 67, so (10 - 7) % 10 = 3 is appended, giving
            // 79927398713. The outer % 10 makes a sum ending in 0 give check digit 0 instead of
            // 10.
            return Convert.ToInt64(number.ToString() + Convert.ToString((10 - (LuhnNumber(number, true) % 10)) % 10));
        }

        public static bool Validate(long number)
        {
            return (LuhnNumber(number, false) % 10 == 0);
        }

        private static long LuhnNumber(long number, bool generate)
        {
            long sum = 0;
            string s = Regex.Replace(number.ToString(), "[^0-9]*", "");
            char[] chars = s.ToCharArray();
            // Generating doubles the rightmost digit, because the check digit will sit to its
            // right. Validating leaves the rightmost digit, which is the check digit, undoubled.
            bool doubleDigit = generate;

            for (int loop = chars.Length - 1; loop >= 0; loop--)
            {
                int digit = Convert.ToInt32(chars[loop].ToString());
                if (doubleDigit)
                {
                    int value = digit * 2;
                    // A doubled digit above 9 counts as the sum of its digits: 8 doubles to 16,
                    // which adds 7.
                    sum += value / 10 + value % 10;
                }
                else
                {
                    sum += digit;
                }

                doubleDigit = !doubleDigit;
            }

            return sum;
        }
    }
}
