/*
 * Computes and checks Luhn check digits over the decimal digits of a long, and wraps this for job
 * clock serial numbers written in hex. Generate appends the check digit in decimal. The hex
 * helpers convert that result, so a generated serial is "5" followed by the hex of the extended
 * number, zero-padded to seven characters. For example, 12 becomes 125, which is 7D in hex, giving
 * 5000007D. Validation strips a leading 5 or 6 and re-checks the rest.
 */
using System;
using System.Text.RegularExpressions;

namespace garsaTra.CF.Communication.JobClock.Bluetooth
{
	/// <summary>
	/// Summary description for Luhn.
	/// </summary>
	public class Luhn
	{
		public Luhn()
		{
		}

		public static string GenerateHex(long number)
		{
			return Convert.ToString(Generate(number),16).ToUpper();
		}

		
		/// <summary>
		/// Generates a job clock bluetooth serial number based on the number passed in
		/// </summary>
		public static string JobClockGenerateHex(long number)
		{
			string returnValue=Luhn.GenerateHex(number);

			returnValue="5"+returnValue.PadLeft(7,'0');

			return returnValue;
		}


		/// <summary>
		/// Validates a job clock bluetooth serial number 
		/// </summary>
		public static bool JobClockValidateHex(string number)
		{
            bool returnValue = false;

			try
			{
                string hexValue = number;
				// Any exception, such as from a null or empty string or invalid hex, is swallowed
				// and the result stays false.
				if(hexValue.Substring(0,1)=="5" || hexValue.Substring(0,1)=="6")
				{
                    returnValue = Luhn.ValidateHex(hexValue.Substring(1));
				}
			}
			catch{}
			return returnValue;
		}


		public static bool ValidateHex(string number)
		{
            long number2 = Convert.ToInt64(number, 16);
            return Validate(number2);
		}

		public static long Generate(long number)
		{
			// With 12, the sum is 4+1=5, so the check digit is (10-5)%10=5 and the result is 125.
			// Once the appended number exceeds long.MaxValue, Convert.ToInt64 throws
			// OverflowException.
			return Convert.ToInt64(number+Convert.ToString((10 - (LuhnNumber(number,true) % 10)) % 10));
		}

		public static bool Validate(long number)
		{
			return LuhnNumber(number,false) % 10 == 0;

		}

        private static long LuhnNumber(long number, bool generate) 
        {
			long luhn=0;
			// For a long, the only non-digit character is a leading minus, so a negative number is
			// treated by its digits alone.
			string luhnS=Regex.Replace(number.ToString(),"[^0-9]*","");

            char[] luhnA = luhnS.ToCharArray();

			// When generating, the rightmost digit is doubled because the check digit will sit to
			// its right. When validating, the rightmost digit is the check digit and is not
			// doubled. Validate(125) sums 5+4+1=10, which passes.
			bool luhnFlag=generate;
			for(int i= luhnA.Length-1; i >= 0; i--)
			{ 
				int tempV = Convert.ToInt32(luhnA[i].ToString());
				if(luhnFlag) 
				{ 
					int tempN = tempV*2; 
					luhn+= tempN / 10; 
					luhn+= tempN % 10; 
				}
				else 
				{
					luhn+= tempV;
				}
				luhnFlag = !luhnFlag; 
			}
			return luhn; 
		}
	}

}
