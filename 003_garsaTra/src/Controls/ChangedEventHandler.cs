/*
 * Delegate for change notifications that receive the sender and plain event arguments.
 */
using System;

namespace garsaTra.Controls
{
    public delegate void ChangedEventHandler(object sender, EventArgs e);
}
