/*
 * Issue-report command kinds; New, at zero, is the only member.
 */
namespace garsaTra.Common.IssueReporting.FogBugz
{
    public enum CommandType
    {
        New
    }
}
