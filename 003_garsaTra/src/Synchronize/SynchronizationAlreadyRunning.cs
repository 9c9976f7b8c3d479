/*
 * An exception with a fixed message, for a synchronization run that is already in progress.
 */
using System;

namespace garsaTra.Synchronize
{
    public class SynchronizationAlreadyRunning : Exception
    {
        public SynchronizationAlreadyRunning()
            : base("Synchronization is already in progress.")
        {

        }
    }
}
