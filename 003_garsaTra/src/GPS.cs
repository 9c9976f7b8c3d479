/*
 * Reports GPS support: it is true when any of the five platform flags read from PocketClock is
 * set.
 */
using garsaTra.DataLayer;

namespace garsaTra
{
    public class GPS {
        public static bool Supported {
            get {
                bool rc = false;
                rc = PocketClock.WindowsMobile || PocketClock.BlackBerry || PocketClock.iPhone || PocketClock.Android || PocketClock.WindowsPhone;
                return rc;
            }
        }
    }
}
