using System;
using System.Collections.Generic;
using System.Linq;

namespace ModuleHostViews
{
    ///
    /// <remarks> This interface is implemented by a the host to handle callback from a module. This
    ///           is done when an action has completed. </remarks>
    /// <since>ModuleHostView v1.0.0.0</since>
    ///
    public interface IModuleCallback
    {
        ///
        /// <summary> Action has been completed. </summary>
        ///
        /// <param name="moduleGuid">   The unique identifier for the module calling this. No specific
        ///                             reason for this, but why not.
        /// </param>
        /// <param name="actionCode">   The identifying code matching the PerformAction call completed.
        /// </param>
        /// <param name="resultCode">   The result of the action being performed. This is a specific code
        ///                             to specify how the action went.
        /// </param>
        /// <param name="messages">     A collection of additional messages added during the action's
        ///                             performance.
        /// </param>
        ///
        /// <returns> True if handled, false if the module should assume the action callback is
        ///           unsupported.
        /// </returns>
        ///
        /// <remarks> This function will be called by any module that implements a callback (not
        ///           necessary) allowing the host to react when the module it's currently
        ///           interacting with via the UI. NOTE: YOU ARE NOT CERTAIN THAT THIS FUNCTION WILL
        ///           BE CALLED FOLLOWING THE CALL TO PerformAction! Ensure the recipient (as well as
        ///           this call) is resilient to that. </remarks>
        ///
        /// <since> ModuleHostView v1.0.0.0 </since>
        ///
        /// <seealso cref="IModule.PerformAction"/>
        ///
        bool ActionCompleted(Guid moduleGuid, String actionCode, String resultCode, IList<ModuleMessage> messages);

        ///
        /// <summary> Request an additional action from the host. </summary>
        ///
        /// <param name="moduleGuid">   The unique identifier for the module calling this.
        /// </param>
        /// <param name="actionCode">   The identifying code for the action request.
        /// </param>
        /// <param name="actionExtras"> Additional context or other added requirements for parsing the
        ///                             action request.
        /// </param>
        ///
        /// <returns> True if handled, false if the module should assume the action request is
        ///           unsupported (or not fulfilled).
        /// </returns>
        ///
        /// <remarks> This function will be called by any module that implements a callback (not
        ///           necessary) allowing the host to expose additional services (as in host-provided
        ///           services) to the module. 
        ///           
        ///           A module should be resilient in the event
        ///           the callback either returns false or throws an exception.
        ///           
        ///           Likewise, the action requested may/not be performed as expected. The success
        ///           nor even the YES/NO response of this function tells the module more than if
        ///           the callback was supported within the host (i.e., if the action will be
        ///           performed). </remarks>
        ///
        /// <since> ModuleHostView v1.0.0.0 </since>
        ///
        /// <seealso cref="IModule.PerformAction"/>
        ///
        bool RequestAction(Guid moduleGuid, String actionCode, String actionExtras);

        ///
        /// <summary> Store binary data. </summary>
        ///
        /// <param name="moduleGuid">   The unique identifier for the module calling this.
        /// </param>
        /// <param name="dataCode">     Previously Unknown or Invalid Data code specifying what to
        ///                             store.
        /// </param>
        /// <param name="data">         Data to store on the host. Structure and requirements of this
        ///                             data are unknown.
        /// </param>
        ///
        /// <returns> True if handled, false if the module should assume the store operation is
        ///           unsupported (or not fulfilled).
        /// </returns>
        ///
        /// <remarks> This function will be called by any module that implements a callback (not
        ///           necessary) allowing the host to expose a means of persistent binary storage
        ///           between instantiation of the module.
        ///
        ///           A typical implementation method would be to ensure BLOBs aligned to the running
        ///           application which is using the module. The connected file to the program (in
        ///           whichever way such a relationship exists) should be used/relied on.
        ///   
        ///           A module should be resilient in the event the persistent storage objeciver is
        ///           not supported. </remarks>
        ///
        /// <since> ModuleHostView v1.0.0.0 </since>
        ///
        /// <seealso cref="GetData"/>
        ///
        bool SetData(Guid moduleGuid, String dataCode, Byte[] data);

        ///
        /// <summary> Load a previously saved binary blob from the host. </summary>
        ///
        /// <param name="moduleGuid">   The unique identifier for the module calling this.
        /// </param>
        /// <param name="dataCode">     Previously Unknown or Invalid Data code specifying what is to
        ///                             be loaded.
        /// </param>
        ///
        /// <returns> Requested data, or a NULL might be returned. See remarks.
        /// </returns>
        ///
        /// <remarks> This function will be called by any module that implements a callback (not
        ///           necessary) allowing the host to expose a means of persistent binary storage
        ///           between instantiation of the module.
        ///
        ///   
        ///           A module should be resilient in the event the persistent storage objeciver is
        ///           not supported or the data requested was never previously saved (via SetData). </remarks>
        ///
        /// <since> ModuleHostView v1.0.0.0 </since>
        ///
        Byte[] GetData(Guid moduleGuid, String dataCode);
    }
}
