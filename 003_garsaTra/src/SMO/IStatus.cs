/*
 * Contract for objects that report progress through a Progress event typed as
 * ProgressEventHandler.
 */
using System;
using System.CodeDom.Compiler;
using System.Data.SqlClient;

namespace garsaTra.SMO
{
    public interface IStatus
    {
        event ProgressEventHandler Progress;
    }
}
