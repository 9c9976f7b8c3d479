namespace garsaTra.CF.Data
{
    /// <summary>
    /// The entity a field note is about, numbered as EntityKind.
    /// </summary>
    public enum FieldNoteKind
    {
        Employee = 1,
        Jobsite = 2,
        Activity = 3,
        Equipment = 4
    }

    /// <summary>
    /// The Kind column of tb_Media: what owns the blob.
    /// </summary>
    public enum MediaKind
    {
        FieldNoteAttachment = 1,
        Equipment = 2
    }

    /// <summary>
    /// ISettings.EmployeeShow: 0 the name only, 1 the name then the ID, 2 the ID (when present)
    /// then the name, 3 the ID only; as ActivityShow and EquipmentShow.
    /// </summary>
    public enum EmployeeShow
    {
        Neither = 0,
        Both = 1,
        OnlyIfPresent = 2,
        IdNumberOnly = 3
    }

    /// <summary>
    /// ISettings.EmployeeDisplayOrder: "Ann Lee" or "Lee, Ann".
    /// </summary>
    public enum HierarchicalDisplayOrder
    {
        FirstName = 0,
        LastName = 1
    }
}
