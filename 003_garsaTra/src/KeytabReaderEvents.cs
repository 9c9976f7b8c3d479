/*
 * Declares three handler signatures for keytab reader callbacks: one passing an Exception, one
 * passing event args, and one passing search status args.
 */
using System;

namespace garsaTra
{
    public delegate void KeytabReaderErrorHandler(object sender, Exception e);
    public delegate void KeytabReaderEventHandler(object sender, KeytabReaderEventArgs e);
    public delegate void KeytabReaderSearchStatusHandler(object sender, KeytabReaderSearchStatusArgs e);
}
