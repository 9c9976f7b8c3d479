namespace RalsaTix
{
    // Kinds and values that the screens name, numbered as the data layer stores them
    // (garsaTra.CF.Data.EntityKind, Group.Kind, the ISettings *Show values, AppSettings.ServerKind).

    /// <summary>The entities that EntityListForm lists (its first argument).</summary>
    public enum Entities
    {
        Employees = 1,
        Jobsites = 2,
        Activities = 3,
        Equipment = 4
    }

    /// <summary>Group.Kind: what a group holds.</summary>
    public enum GroupKind
    {
        Crew = 1,
        Jobsite = 2,
        Activity = 3,
        Equipment = 4
    }

    /// <summary>DefaultEntity.EntityKind of the default location and cost code.</summary>
    public static class EntityType
    {
        public const short Jobsite = 2;
        public const short Job = Jobsite;
        public const short Activity = 3;
    }

    /// <summary>The steps a ChooserForm is given (AddStep), as AppModule numbers them.</summary>
    public static class ChooserStep
    {
        public const int Employee = garsaTra.CF.Data.AppModule.EMPLOYEE;
        public const int Jobsite = garsaTra.CF.Data.AppModule.JOBSITE;
        public const int Activity = garsaTra.CF.Data.AppModule.ACTIVITY;
        public const int Equipment = garsaTra.CF.Data.AppModule.EQUIPMENT;
    }

    /// <summary>AppSettings.ServerKind (GetJobClockNetUrl: 1 production, 2 test, 3 development, 4 custom).</summary>
    public static class ServerKind
    {
        public const int Release = 1;
        public const int Test = 2;
        public const int Development = 3;
        public const int Custom = 4;
    }

    // AppSettings.EmployeeShow, JobsiteShow, ActivityShow and EquipmentShow (garsaTra.CF.Data.EmployeeShow):
    // 0 the name only, 1 the name and the ID, 3 the ID only.

    public enum EmployeeShowValues { Name_Only = 0, Name_and_Number = 1, Number_Only = 3 }
    public enum JobsiteShowValues { Name_Only = 0, Name_and_Number = 1, Number_Only = 3 }
    public enum ActivityShowValues { Name_Only = 0, Name_and_Number = 1, Number_Only = 3 }
    public enum EquipmentShowValues { Name_Only = 0, Name_and_Number = 1, Number_Only = 3 }

    public static class PersonViewValues
    {
        public const int PersonShowNameOnly = 0;
        public const int PersonShowBoth = 1;
        public const int PersonShowIdNumberOnly = 3;
    }

    public static class JobsiteViewValues
    {
        public const int JobsiteShowNameOnly = 0;
        public const int JobsiteShowBoth = 1;
        public const int JobsiteShowIdNumberOnly = 3;
    }

    public static class ActivityViewValues
    {
        public const int ActivityShowNameOnly = 0;
        public const int ActivityShowBoth = 1;
        public const int ActivityShowIdNumberOnly = 3;
    }

    public static class EquipmentViewValues
    {
        public const int EquipmentShowNameOnly = 0;
        public const int EquipmentShowBoth = 1;
        public const int EquipmentShowIdNumberOnly = 3;
    }
}
