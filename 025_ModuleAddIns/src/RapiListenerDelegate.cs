/*
 * Callbacks that report when a RAPI device connection is made or lost.
 */
using WindowsMobile.Start;
using Common.Logging;

namespace ModuleAddIns
{
    internal interface RapiListenerDelegate
    {
        void RapiConnected();
        void RapiDisconnected();
    }
}
