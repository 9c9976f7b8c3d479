/*
 * Host callbacks Synchronizer drives during a sync. ShowWait returns an id passed to every later
 * wait call, a false from StoreActivityXml fails the sync, and Completed reports the result last.
 */
using ModuleAddInViews;
using System.Collections.Generic;

namespace ModuleAddIns
{
    public interface SynchronizerDelegate
    {
        void SynchronizerCompleted(int resultCode, string message, int batteryCode, bool dismiss, IList<ModuleMessage> messages);
        string SynchronizerShowWait();
        void SynchronizerHideWait(string id);
        void SynchronizerWaitCancelDisable(string id);
        void SynchronizerUpdateWaitStatus(string id, string message);
        void SynchronizerUpdateWaitCaption(string id, string message);
        bool SynchronizerStoreActivityXml(string activityXml);
    }
}
