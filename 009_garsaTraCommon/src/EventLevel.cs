/*
 * Severity levels for events, from All at zero to Debug at five.
 */
namespace garsaTra.Common
{
    public enum EventLevel
    {
        All,
        Information = 1,
        Warning,
        Error,
        Audit,
        Debug = 5
    }
}
