/*
 * Three named values with default numbering: Home is 0, DeviceConnected 1, EmployeeCostCode 2.
 */
namespace ModuleAddIns
{
	public enum State
	{
		Home,
		DeviceConnected,
		EmployeeCostCode
	}
}
