/*
 * Declares ProgressEventHandler, the sender-and-ProgressEventArgs signature that IStatus.Progress
 * uses.
 */
using System.CodeDom.Compiler;
using System.Data.SqlClient;

namespace garsaTra.SMO
{
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);
}
