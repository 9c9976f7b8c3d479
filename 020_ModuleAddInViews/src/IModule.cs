using System;
using System.AddIn.Pipeline;
using System.Windows;

namespace ModuleAddInViews
{
    /// <summary>
    /// Defines the interface for an add-in to the Rusty Taskbar, providing a WPF FrameworkElement on demand, that can be
    /// called on to do things, and be called to respond to things.
    /// </summary>
    [AddInBase]
    public interface IModule
    {
        /// <summary>
        /// A readable name for the module.
        /// </summary>
        string ModuleName { get; }
        /// <summary>
        /// The module's version.
        /// </summary>
        Version ModuleVersion { get; }
        /// <summary>
        /// The module's GUID.
        /// </summary>
        Guid ModuleGuid { get; }
        /// <summary>
        /// The module's icon.
        /// </summary>
        byte[] ModuleIcon { get; }

        /// <summary>
        /// Ask whether the module can perform a specified action.
        /// </summary>
        /// <param name="actionCode">The specific action to perform.</param>
        /// <returns><tt>true</tt> if the action can be performed, <tt>false</tt> otherwise.</returns>
        bool CanPerformAction(string actionCode);

        /// <summary>
        /// Create a FrameworkElement, that does the requested action, starting at the specified bit of data.
        /// </summary>
        FrameworkElement PerformAction(string actionCode, string actionExtras, ModuleCallback callback);
    }
}
