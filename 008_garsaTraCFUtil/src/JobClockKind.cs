namespace garsaTra.CF.Util
{
    /// <summary>
    /// JobClock hardware generations, as the clock reports its model.
    /// </summary>
    public enum JobClockKind
    {
        RACC1 = 1,
        RACC2 = 2
    }
}
