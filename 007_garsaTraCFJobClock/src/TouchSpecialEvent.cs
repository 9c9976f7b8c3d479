/*
 * Special touch event kinds, numbered from zero in declaration order.
 */
namespace garsaTra.CF.JobClock
{
	public enum TouchSpecialEvent : byte
	{
		No,
		DSTForward,  
		DSTBackward,
		Bluetooth,      
		PreviousTime,
		NewTime,
		BluetoothClosed,
		ClockReset,
	}
}
