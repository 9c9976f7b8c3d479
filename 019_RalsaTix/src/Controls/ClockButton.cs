/*
 * Lists the clock buttons In and Out, with None as -1.
 */
namespace RalsaTix.Controls {
    public enum ClockButton {
        None = -1,
        In = 0,
        Out = 1
    }
}
