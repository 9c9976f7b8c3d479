/*
 * Names the two transport kinds a communication link reports, IrDA and Bluetooth.
 */
namespace garsaTra.CF.Communication
{
	public enum CommunicationType
	{
		IrDA=0,
		Bluetooth=1
	}
}
