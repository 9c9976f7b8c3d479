using System;
using System.Collections.Generic;

namespace ModuleAddInViews
{
    /// <summary>
    /// Abstract so the host supplies the implementation; a module receives it through PerformAction
    /// and passes its own ModuleGuid so the host can tell which module is calling. Each method
    /// returns a bool, and GetData returns bytes, so results cross the add-in boundary as simple
    /// values.
    /// </summary>
    public abstract class ModuleCallback
    {
        /// <summary>
        /// Tell the host application (the Rusty Taskbar) that an action was completed.
        /// </summary>
        public abstract bool ActionCompleted(Guid moduleGuid, string actionCode, string resultCode, IList<ModuleMessage> messages);

        /// <summary>
        /// Request an action happen, as the side-effect of another action.
        /// </summary>
        /// <param name="actionCode">The action to make happen. Must be an action recognized by the module calling this method.</param>
        /// <param name="actionExtras">Hints to the module. Actions will make specific or optional use of hints.</param>
        public abstract bool RequestAction(Guid moduleGuid, string actionCode, string actionExtras);

        /// <summary>
        /// Set a piece of data, from the module to the Rusty Taskbar.
        /// </summary>
        public abstract bool SetData(Guid moduleGuid, string dataCode, byte[] data);

        /// <summary>
        /// Get a piece of data, from the Rusty Taskbar to the module.
        /// </summary>
        public abstract byte[] GetData(Guid moduleGuid, string dataCode);
    }
}
