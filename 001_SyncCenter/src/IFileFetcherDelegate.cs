/*
 * Callback contract through which a per-module file fetch reports progress and completion.
 */
using System;

namespace SyncCenter
{
    public interface IFileFetcherDelegate
    {
        void FileFetcherUpdateStatus(Guid moduleGuid, int percentComplete);
        void FileFetcherCompleted(Guid moduleGuid, bool success);
    }
}
