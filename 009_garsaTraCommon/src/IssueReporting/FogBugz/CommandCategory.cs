/*
 * Issue-report categories, with Bug at zero and Feature at one.
 */
namespace garsaTra.Common.IssueReporting.FogBugz
{
    public enum CommandCategory
    {
        Bug,
        Feature
    }
}
