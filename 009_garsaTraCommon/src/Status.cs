/*
 * Active or inactive state, stored as one or zero.
 */
namespace garsaTra.Common
{
	public enum Status
	{
		Inactive = 0,
		Active = 1
	}
}
