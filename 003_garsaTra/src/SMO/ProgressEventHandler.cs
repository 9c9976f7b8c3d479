/*
 * Declares two handler signatures, each passing the sender with either StatusEventArgs or
 * ErrorEventArgs.
 */
using System.CodeDom.Compiler;
using System.Data.SqlClient;
using System.IO;

namespace garsaTra.SMO
{
    public delegate void StatusEventHandler(object sender, StatusEventArgs e);
    
    public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);
}
