/*
 * Callbacks a Synchronizer uses to drive a wait dialog by the id SynchronizerShowWait returns,
 * hand collected activity XML over for storage, and report the final outcome with messages and
 * install state.
 */
using System.Collections.Generic;
using ModuleAddInViews;

namespace ModuleAddIns
{
    public interface SynchronizerDelegate
    {
        void SynchronizerCompleted(int resultCode, string message, int batteryCode, bool dismiss, IList<ModuleMessage> messages, int installState);
        string SynchronizerShowWait();
        void SynchronizerHideWait(string id);
        void SynchronizerWaitCancelDisable(string id);
        void SynchronizerUpdateWaitStatus(string id, string message);
        void SynchronizerUpdateWaitCaption(string id, string message);

        bool SynchronizerStoreActivityXml(string activityXml);
    }
}
