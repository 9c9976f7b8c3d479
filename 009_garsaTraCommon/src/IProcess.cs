namespace garsaTra.Common
{
    /// <summary>
    /// IProcess interface used to start backgrounded processes.
    /// </summary>
    public interface IProcess
    {
        /// <summary>
        /// Start the backgrounded process.
        /// </summary>
        void Start();
    }
}
