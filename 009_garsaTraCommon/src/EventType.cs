/*
 * Categories of logged events; Any shares zero with All, so the two compare equal.
 */
namespace garsaTra.Common
{
    public enum EventType
    {
        All,
        System,
        Audit,
        JCNET,
        RawEventErrors,
        SerialNumber,
        LowBattery,
        General,
        MobileFormsTravel,
        MobileFormsInjury,
        Any = All
    }
}
