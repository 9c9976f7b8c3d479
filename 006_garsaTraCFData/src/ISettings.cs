using System;

namespace garsaTra.CF.Data
{
    /// <summary>
    /// The program's settings that the data layer reads: who is signed in, in which language, and
    /// how entities are shown and ordered.
    /// </summary>
    public interface ISettings
    {
        Guid EmployeeGuid { get; }
        int EmployeeLanguage { get; }
        int EmployeeShow { get; }
        int JobsiteShow { get; }
        int ActivityShow { get; }
        int EquipmentShow { get; }
        int EmployeeDisplayOrder { get; }
    }
}
