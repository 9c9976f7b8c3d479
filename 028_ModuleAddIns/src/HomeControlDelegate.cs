/*
 * Two callbacks that each pass a list of module messages: one on close, one to store them.
 */
using ModuleAddInViews;
using System.Collections.Generic;

namespace ModuleAddIns
{
    public interface HomeControlDelegate
    {
        void HomeControlClose(IList<ModuleMessage> messages);
        void HomeControlStoreMessages(IList<ModuleMessage> messages);
    }
}
