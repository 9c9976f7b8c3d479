/*
 * Parses hyphen-separated hexadecimal pairs, the format BitConverter.ToString produces, into
 * bytes: "0A-FF" becomes {0x0A, 0xFF}.
 */
using System;
using Convert = System.Convert;

namespace garsaTra.Communication.JobClock
{
    class ByteConverter
    {
        internal static byte[] StringToBytes(string value)
        {
            string[] split = value.Split('-');
            byte[] result = new byte[split.Length];

            for (int i = 0; i < split.Length; i++)
            {
                result[i] = Convert.ToByte(split[i], 16);
            }

            return result;
        }


    }
}
