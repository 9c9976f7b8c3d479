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
