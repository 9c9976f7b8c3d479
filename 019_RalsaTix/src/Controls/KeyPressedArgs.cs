/*
 * Event data carrying a single NumKey value, which the constructor sets.
 */
using System;
using System.Windows.Forms;


using System.Resources;

namespace RalsaTix.Controls
{
    public class KeyPressedArgs : System.EventArgs
    {
        public NumKey key;

        public KeyPressedArgs(NumKey k)
        {
            key = k;
        }
    }

}
