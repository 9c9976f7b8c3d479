/*
 * Holds one overtime-after rule's settings as strings, tagged with its policy group policy and
 * named group, which the debugger shows.
 */
using System;
using System.Diagnostics;

namespace garsaTra.Policies.ShiftOvertimeAfterPolicy.Models
{
	[DebuggerDisplay("{NamedGroup}")]
	public class OvertimeAfterRule
	{
		public Guid PolicyGroupPolicyGuid { get; set; }
		public string NamedGroup { get; set; }
		public string UseOT1 { get; set; }
		public string UseOT2 { get; set; }
		public string OT1After { get; set; }
		public string OT2After { get; set; }
	}
}
