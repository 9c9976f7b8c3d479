/*
 * Pairs a button caption with a Process action, visible only within this assembly.
 */
using System.Windows.Forms;

namespace garsaTra.Communication.JobClock.UI
{
    interface IJobClockDownloader
    {
        string ButtonText { get; }
        void Process();
    }
}
