/*
 * Declares a completion callback taking sender and EventArgs, a progress callback with an integer
 * value and a description, and enums for message severity and the icon shown.
 */
using System;
using System.Windows.Forms;

namespace garsaTra.Controls
{
    public delegate void ImageProgessComplete(object sender, EventArgs e);

    public delegate void ProgressUpdate(int Value, String Description);

    public enum enmIconDisplayed
    {
        Error,
        Information,
        None,
        Warning
    }

    public enum MessageType
    {
        Information,
        Warning,
        Error
    }
}
