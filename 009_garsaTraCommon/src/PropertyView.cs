/*
 * Property display modes: Basic is zero, Advanced one and List two.
 */
namespace garsaTra.Common
{
	public enum PropertyView
	{
		Basic = 0,
		Advanced = 1,
		List = 2
	}
}
