/*
 * Declares the handler signature for row check changes, taking sender and
 * RowCheckChangedEventArgs.
 */
namespace garsaTra.DevXpress
{
    public delegate void RowCheckChanged(object sender, RowCheckChangedEventArgs e);
}
