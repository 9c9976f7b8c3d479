/*
 * Pairs a GridEX filter condition with readable text, so a filter can be shown by its description
 * alongside the condition it applies.
 */
using Janus.Windows.GridEX;

namespace garsaTra.Common
{
	public class GridEXFilterDescriptive
	{
		public GridEXFilterCondition filterCondition { get; set; }
		public string filterDescription { get; set; }

		public GridEXFilterDescriptive(GridEXFilterCondition filter, string description)
		{
			filterDescription = description;
			filterCondition = filter;
		}
	}
}
