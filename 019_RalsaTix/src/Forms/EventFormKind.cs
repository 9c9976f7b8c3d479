/*
 * Two event form kinds: GreenCheck as 0 and RedCheck as 1.
 */
namespace RalsaTix.Forms {
    public enum EventFormKind {
        GreenCheck = 0,
        RedCheck = 1
    }
}
