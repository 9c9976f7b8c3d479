/*
 * Concrete context over the shared base; its parameterless constructor takes the current default
 * connection, and the other passes a given connection through.
 */
using garsaTra.DataLayer;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Interfaces;
using System.Data.Entity;


namespace garsaTra.EntityFramework.Context
{
    public class GarsaTraContext : AgarsaTraContext
    {
        public GarsaTraContext()
        {
        }

        public GarsaTraContext(string connection)
            : base(connection)
        {
        }

    }
}
