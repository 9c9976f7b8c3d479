using System;

namespace garsaTra.CF.Communication.JobClock
{
	internal class ByteConverter
	{
		/// <summary>
		/// Parses a dash-separated hex string such as "0A-1B" into {0x0A, 0x1B}.
		/// </summary>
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
