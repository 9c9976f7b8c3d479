/*
 * Models one activity as a description, a serial number and a one-byte flags value, where bit 7
 * marks a parent and the low seven bits hold the level. The setters keep Flags, Parent and Level
 * in step: setting Flags splits it into the other two, and setting Parent or Level rebuilds Flags
 * through SetFlags.
 */
using System;

namespace garsaTra.VKD
{
    public class Activity
    {
        private string _description = string.Empty;
        private ulong _serialNumber = 0;
        private byte _flags = 0;
        private bool _parent = false;
        private byte _level = 0;

        #region Public Constructors
        public Activity()
        {
        }
        public Activity(string description, ulong serialNumber, bool parent, byte level)
        {
            Description         = description;
            SerialNumber        = serialNumber;
            Parent              = parent;
            Level               = level;
        }

        public Activity(string description, ulong serialNumber, byte flags)
        {
            Description = description;
            SerialNumber = serialNumber;
            Flags = flags;
        }
        #endregion
        #region Public Properties
        public string Description
        {
            get { return _description; }
            set 
            { 
                // Trim runs before the length cut, so " Lunch " becomes "Lunch"; text over 50
                // characters keeps its first 50, and a null value throws.
                _description = value.Trim(); 
                if (_description.Length > 50)
                    _description = _description.Substring(0, 50);
            }
        }
        public ulong SerialNumber
        {
            get { return _serialNumber; }
            set 
            {   
                // The limit is shared with AddActivity, whose Send copies only six bytes of the
                // serial.
                if (value > AddActivity.MaxSerialNumber)
                    throw new OverflowException(string.Format("Serial numbers must be between 0 and {0:N0}.", AddActivity.MaxSerialNumber));

                _serialNumber = value;
            }
        }
        public byte Flags
        {
            get 
            { 
                return _flags;
            }
            set 
            {
                _flags = value;
                // Example: 0x85 gives Parent true and Level 5 (0x85 ^ 0x80); 0x05 gives Parent
                // false and Level 5.
                _parent = (_flags & 0x80) != 0;
                if (_parent)
                    _level = Convert.ToByte(_flags ^ 0x80);
                else
                    _level = _flags;
            }
        }
        public bool Parent 
        { 
            get 
            { 
                return _parent; 
            } 
            set 
            { 
                _parent = value; 
                SetFlags(); 
            } 
        }
        private void SetFlags()
        {
            if (_parent)
                _flags = Convert.ToByte(0x80 | _level);
            else
                _flags = Convert.ToByte(0x00 | _level);
        }
        public byte Level
        {
            get { return _level; }
            set 
            { 
                _level = value; 
                // Clamping to 127 keeps bit 7 free for the parent mark, so Level 200 is stored as
                // 127 and, with Parent set, Flags becomes 0xFF.
                if (_level >= 128)
                    _level = 127; 
                
                SetFlags(); 
            }
        }
        #endregion
    }
}
