namespace garsaTra.CF.Data
{
    /// <summary>
    /// Bit flags for optional modules in a licence mask; each module is one bit, so a mask of 3
    /// enables both.
    /// </summary>
    public class AppModule
    {
        private const int maskExpenses = 1;
        private const int maskEquipment = 2;

        // The chooser's steps: an entity kind (as EntityKind and Group.Kind) or the choice among them.
        public const int EMPLOYEE = EntityKind.EMPLOYEE;
        public const int JOBSITE = EntityKind.JOBSITE;
        public const int ACTIVITY = EntityKind.ACTIVITY;
        public const int EQUIPMENT = EntityKind.EQUIPMENT;
        public const int CHOICE = 5;

        public static bool HasExpenses(int mask)
        {
            return ((mask & maskExpenses) != 0);
        }

        public static bool HasEquipment(int mask)
        {
            return ((mask & maskEquipment) != 0);
        }
    }
}
