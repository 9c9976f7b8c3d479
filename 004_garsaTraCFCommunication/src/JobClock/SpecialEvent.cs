/*
 * Recognises time records that carry a device event instead of a button touch, and gives each
 * event a text. A record is special when the last byte of its button ID is 0xFE. The byte before
 * that gives the event kind, and the first four bytes are returned as data. The string overloads
 * parse a hex keytab serial into 8 bytes with BitConverter. They require byte 6 to be 0xFE, and
 * they take byte 5 as the kind and bytes 1 to 4 as the data.
 */
using System;

namespace garsaTra.CF.Communication.JobClock
{
	public enum TouchSpecialEvent : byte
	{
		No=0x00,
		DSTForward=0x01,
		DSTBackward=0x02,
		Bluetooth=0x03,
		PreviousTime=0x04,
		NewTime=0x05,
		BluetoothClosed=0x06,
		ClockReset=0x07,
		/// <summary>
		/// Same value as No: what IsSpecialEvent returns for a plain record.
		/// </summary>
		None=0x00
	}

    

	public class SpecialEvent
	{

		public static TouchSpecialEvent IsSpecialEvent(TimeRecord tr)
		{
			uint temp=0;
			return IsSpecialEvent(tr, out temp);
		}

		public static TouchSpecialEvent IsSpecialEvent(TimeRecord tr, out uint data)
		{
			data=0;
			TouchSpecialEvent returnValue=TouchSpecialEvent.No;
			// A record with no button ID is never special.
			if(tr.ButtonID!=null)
			{
				if(tr.ButtonID[tr.ButtonID.Length-1]==0xFE)
				{
					// The cast accepts any byte, so a value outside 0 to 7 gives an unnamed kind
					// that GetDescription reports with its default text.
					returnValue=(TouchSpecialEvent)tr.ButtonID[tr.ButtonID.Length-2];
					data=BitConverter.ToUInt32(tr.ButtonID,0);
				}
			}
			return returnValue;
		}

		public static TouchSpecialEvent IsSpecialEvent(string keytabSerialNumber)
		{
			uint temp=0;
			return IsSpecialEvent(keytabSerialNumber, out temp);
		}

		public static TouchSpecialEvent IsSpecialEvent(string keytabSerialNumber, out uint data)
		{
			data=0;
			TouchSpecialEvent returnValue=TouchSpecialEvent.No;

			// Any exception while parsing is swallowed, and the result stays No with data 0.
			try
			{
				byte[] id=BitConverter.GetBytes(Convert.ToUInt64(keytabSerialNumber,16));

				if(id.Length==8)
				{
					if(id[6]==0xFE)
					{
						returnValue=(TouchSpecialEvent)id[5];
						data=BitConverter.ToUInt32(id,1);
					}
				}
			}
			catch{}
			return returnValue;
		}

		public static string GetDescription(TouchSpecialEvent specialEvent)
		{
			switch(specialEvent)
			{
				case TouchSpecialEvent.Bluetooth:
					return "Bluetooth Started";
				case TouchSpecialEvent.DSTBackward:
					return "Daylight Savings Backward";
				case TouchSpecialEvent.DSTForward:
					return "Daylight Savings Forward";
				case TouchSpecialEvent.PreviousTime:
					return "Previous Time";
				case TouchSpecialEvent.NewTime:
					return "New Time";
				case TouchSpecialEvent.BluetoothClosed:
					return "Bluetooth Stopped";
				case TouchSpecialEvent.ClockReset:
					return "JobClock Reset";
				case TouchSpecialEvent.No:
					return "No";
				default:
					return "Uknown";
			}
		}
	
	}
}
