using System;

namespace ModuleHostViews
{
    /// <summary>
    /// Subclassed to supply the messages passed to IModuleCallback.ActionCompleted.
    /// </summary>
    public abstract class ModuleMessage
    {
        // Message text.
        public abstract String Text { get; }

        // The message code.
        public abstract String Code { get; }
    }
}
