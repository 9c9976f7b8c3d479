namespace garsaTra.Common
{
	/// <summary>
	/// Enumeration for Keytab reader that is connected, indicating what state the connection is in
	/// </summary>
	public enum KeytabReaderListening
	{
		/// <summary>
		/// Keytab reader is on
		/// </summary>
		On = 1,
		/// <summary>
		/// Keytab reader is off
		/// </summary>
		Off,
		/// <summary>
		/// Keytab reader is in error
		/// </summary>
		Error,
		ON = On,
		OFF = Off
	}
}
