/*
 * Builds the 58-byte add-activity request from one Activity: a leading 4, the converted
 * description from index 1, six bytes of the serial number at 51 to 56 and the flags byte at 57.
 * The Activity can come from a constructor, the property setter or Send(Activity), and the
 * property creates an empty one on first read.
 */
using System.Text;
using System;
using garsaTra.Common;
namespace garsaTra.VKD
{
	public class AddActivity : Command
	{
		/// <summary>
		/// This is the largest value that fits in 48 bits, matching the six serial bytes Send
		/// copies.
		/// </summary>
		private const ulong _maxSerialNumber = 281474976710655;	
		private Activity _activity		= null;		
		
		#region Public Constructors
        public AddActivity(ModelNumber type)
            : base(type, "Add Activity")
        {
        }
        public AddActivity(ModelNumber type, Activity activity)
            : this(type)
        {
            _activity = activity;
        }
        public AddActivity(ModelNumber type, string description, ulong serialNumber, bool parent, byte level)
            :this(type, new Activity(description, serialNumber, parent, level))
        {
        }
		#endregion
		#region Public Properties
		public static ulong MaxSerialNumber
		{ 
			get {return _maxSerialNumber;}
		}
        public Activity Activity
		{
            get
            {
                if (_activity == null)
                    _activity = new Activity();
                return _activity;
            } 
            set { _activity = value; }        
        }

		#endregion
        #region Public Methods

        public override byte[] Send()
		{
			int c;
            byte[] sPacket = new byte[58];
			sPacket[0] = 4;	//Request Command			
			// Reads the property, so a default activity is created if none has been set. A
			// converted description longer than 50 bytes is overwritten by the serial.
			byte[] vkdDescription = Language.ConvertToVKD(Activity.Description);
			vkdDescription.CopyTo(sPacket, 1);
			// GetBytes follows the machine's byte order; on a little-endian machine the six bytes
			// copied are the low-order ones, least significant first.
			byte[] bytes = BitConverter.GetBytes(_activity.SerialNumber);
            for (c = 0; c < 6; c++)
                sPacket[(51 + c)] = bytes[c];
            sPacket[57] = _activity.Flags;
            return sPacket;
		}

        public byte[] Send(Activity activity)
        {
            Activity = activity;
            return Send();
        }
        #endregion
	}
}
