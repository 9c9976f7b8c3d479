/*
 * Callbacks a home control uses to hand module messages back, on close or for storing.
 */
using System.Collections.Generic;
using ModuleAddInViews;

namespace ModuleAddIns
{
    public interface HomeControlDelegate
    {
        void HomeControlClose(IList<ModuleMessage> messages);
        void HomeControlStoreMessages(IList<ModuleMessage> messages);
    }
}
