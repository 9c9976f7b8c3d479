namespace garsaTra.Common
{
	/// <summary>
	/// Keytab settings, used for bitwise value on IsTest column of RawEvents table.
	/// </summary>
	public enum RawEventError
	{
	    ///No error.
		NoError,
		/// Keytab unassigned.
		KeytabUnassigned,
		/// Clock unassigned.
		ClockUnassigned,
		/// Both Keytab and Clock unassigned.
		KeytabAndClockUnassigned,
		/// Date/time error.
		DateError,
        /// <summary>
        /// Members above this line are implicit from 0, so DateError is 4 and this one is
        /// explicitly 16; KeytabAndClockUnassigned, at 3, equals KeytabUnassigned combined with
        /// ClockUnassigned.
        /// </summary>
        TimeRecordDeleted = 16,
    }
}
