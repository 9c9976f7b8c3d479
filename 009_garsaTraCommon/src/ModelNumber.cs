namespace garsaTra.Common
{
    /// <summary>
    /// Model number, identifies the keytab model
    /// </summary>
    public enum ModelNumber : byte
    {
        /// <summary>
        /// The byte backing keeps each model number to one byte; VKD is 1 and Cyclops is 2.
        /// </summary>
        VKD = 1, Cyclops = 2,
        // The device reports model 2 for the JobClock (Pro) model and another value for the timer model (017 GetConfiguration); stored rows default to 1 (003 EmployeeVKDGroup)
        Timer = VKD,
        Touch = VKD,
        FastTrakker = VKD,
        FTRAK = VKD,
        WWSW004 = VKD,
        Telemis = VKD,
        JobClock = Cyclops,
        Pro = Cyclops,
        ProModel = Cyclops,
        FTRAK2 = Cyclops,
        WWSW002 = Cyclops
    }
}
