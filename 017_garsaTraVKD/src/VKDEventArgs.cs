/*
 * Event data holding the GetConfiguration instance passed to the constructor, exposed through a
 * read-only Configuration property.
 */
using System;

namespace garsaTra.VKD
{
    public class VKDEventArgs : EventArgs
    {
        GetConfiguration _configuration = null;

        public VKDEventArgs(GetConfiguration gc)
        {
            _configuration = gc;
        }

        public GetConfiguration Configuration
        {
            get { return _configuration; }
        }
    }
}
