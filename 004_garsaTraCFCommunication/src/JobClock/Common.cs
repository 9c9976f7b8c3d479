using System;

namespace garsaTra.CF.Communication.JobClock
{
	internal class Common
	{

		/// <summary>
		/// 
		/// </summary>
		/// <param name="length">The length of the subset of the array returned</param>
		private static byte[] GetBytes(byte length, byte[] value)
		{
			// Keeps the first length bytes. A length above value.Length throws
			// IndexOutOfRangeException.
			byte[] returnValue=new byte[length];
			for(int i=0;i<length;i++)
			{
				returnValue[i]=value[i];
			}
			return returnValue;
		}


		/// <summary>
		/// Copies length bytes into a zeroed array of size bytes. When signed, it then writes 0xFF into
		/// the last byte when the byte before it has its high bit set. With size 4 and length 3, F0 F1
		/// FF becomes -3600.
		/// </summary>
		private static byte[] FromBytes(byte[] buffer, int startIndex, int length, ushort size, bool signed)
		{
			byte[] returnValue=new byte[size];
			
			for(int i=0;i<length;i++)
			{
				returnValue[i]=buffer[startIndex+i];
			}

			if(signed && (returnValue[returnValue.Length-2] & 0x80)!=0)
			{
				returnValue[returnValue.Length-1]=0xFF;
			}
			 
			return returnValue;
			
		}

		internal static UInt64 ToUInt64(byte[] buffer, int startIndex, int length)
		{
			return BitConverter.ToUInt64(Common.FromBytes(buffer,startIndex,length,8,false),0);
		}

		internal static Int32 ToInt32(byte[] buffer, int startIndex, int length)
		{
			return BitConverter.ToInt32(Common.FromBytes(buffer,startIndex,length,4,true),0);
		}
		
		internal static byte[] GetBytes(byte length, UInt64 value)
		{
			return Common.GetBytes(length, BitConverter.GetBytes(value));
		}

		internal static byte[] GetBytes(byte length, Int32 value)
		{
			return Common.GetBytes(length, BitConverter.GetBytes(value));
		}

		

	}

}
