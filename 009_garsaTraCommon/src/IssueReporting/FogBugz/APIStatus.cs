/*
 * Whether the issue-reporting API is absent, installed or incompatible.
 */
namespace garsaTra.Common.IssueReporting.FogBugz
{
    public enum APIStatus
    {
        NotInstalled,
        Installed,
        NotCompatible
    }
}
