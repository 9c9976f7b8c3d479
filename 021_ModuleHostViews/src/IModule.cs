using System;
using System.Linq;
using System.Windows;

namespace ModuleHostViews
{
    ///
    /// <remarks> This interface is implemented by a module to define its interface/contract with the module host. </remarks>
    /// <since>ModuleHostView v1.0.0.0</since>
    ///
    public interface IModule
    {
        // The name of the module. No specific format.
        String ModuleName { get; }

        // The version of the module.
        Version ModuleVersion { get; }

        // The unique identifier of the module.
        Guid ModuleGuid { get; }

        // The logo/icon to represent the module in whichever context it's to be loaded. This should be
        // at least 32x32.
        //
        // NOTE: It is recommended for this to be a .ICO file. This format allows for multiple sizes.
        Byte[] ModuleIcon { get; }

        ///
        /// <summary> Can the module carry out an action. </summary>
        ///
        /// <param name="actionCode">  The code of the action. This is a very short/small code that
        ///                            uniquely identified the action out of all actions the module
        ///                            is capable of.
        /// </param>
        ///
        /// <returns> True if the module can carry out the action. False otherwise. </returns>
        ///
        /// <remarks> This function is used to determine if an action is code-matched to the
        ///           module. The same action can be done by multiple modules, so this function is
        ///           tried on all possible modules allowing the module to say 'yes, this action
        ///           performs it!'. </remarks>
        ///
        /// <since> ModuleHostView v1.0.0.0 </since>
        ///
        /// <seealso cref="PerformAction"/>
        ///
        bool CanPerformAction(String actionCode);

        ///
        /// <summary> Perform an action by the module. </summary>
        ///
        /// <param name="actionCode">   The code of the action. This is a very short/small code that
        ///                             uniquely identified the action out of all actions the module
        ///                             is capable of.
        /// </param>
        /// <param name="actionExtras"> Extra long/variable-size information about the action to
        ///                             perform.
        /// </param>
        /// <param name="callback">     Callback instance to provide data to/from the modules.
        /// </param>
        ///
        /// <returns> A FrameworkElement that contains the module host's UI of the action. If the
        ///           module and its action are complete (fire and forget), this can be NULL.
        /// </returns>
        ///
        /// <remarks> This the function through which any UI will be initially provided to the host.
        ///           If an action is complete when initiated, the function can return NULL.
        ///           Alternatively, the module may return a UI that will later be sent a callback
        ///           for when the function has been completed (or failed). The specific action
        ///           handling is left up the parties involved. </remarks>
        ///
        /// <since> ModuleHostView v1.0.0.0 </since>
        ///
        /// <seealso cref="CanPerformAction"/>
        ///
        FrameworkElement PerformAction(String actionCode, String actionExtras, IModuleCallback callback);
    }
}
