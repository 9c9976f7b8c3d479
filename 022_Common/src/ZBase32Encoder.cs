using System;
using System.Text;

namespace Common
{
	/// <summary>
	/// z-base-32: five bits a symbol, most significant bit first. Encode writes upper case; Decode
	/// reads upper case. A last partial symbol is padded with zero bits, and Decode drops the bits
	/// that do not fill a whole byte.
	/// </summary>
	public class ZBase32Encoder
	{
		private const string EncodingTable = "YBNDRFG8EJKMCPQXOT1UWISZA345H769";

		public string Encode(byte[] data)
		{
			var sb = new StringBuilder((data.Length * 8 + 4) / 5);
			int buffer = 0;
			int bits = 0;
			foreach (byte b in data)
			{
				buffer = (buffer << 8) | b;
				bits += 8;
				while (bits >= 5)
				{
					bits -= 5;
					sb.Append(EncodingTable[(buffer >> bits) & 0x1F]);
				}
			}
			if (bits > 0)
				sb.Append(EncodingTable[(buffer << (5 - bits)) & 0x1F]);
			return sb.ToString();
		}

		public byte[] Decode(string data)
		{
			var result = new byte[data.Length * 5 / 8];
			int buffer = 0;
			int bits = 0;
			int index = 0;
			foreach (char c in data)
			{
				int value = EncodingTable.IndexOf(c);
				if (value < 0)
					throw new ArgumentException("Not a z-base-32 character: " + c, "data");
				buffer = (buffer << 5) | value;
				bits += 5;
				if (bits >= 8)
				{
					bits -= 8;
					result[index++] = (byte)((buffer >> bits) & 0xFF);
				}
			}
			return result;
		}
	}
}
