using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using garsaTra.EntityFramework.Context;

namespace EntityFramework.Tests
{
    /// <summary>
    /// GarsaTraContext over a SQL Server connection string that is never opened: EF takes the provider manifest
    /// token "2008" instead of asking the server, so the model builds and LINQ translates without SQL Server.
    /// </summary>
    internal static class OfflineContext
    {
        private const string ConnectionString = "Data Source=127.0.0.1;Initial Catalog=garsaTra;User ID=test;Password=test;Connect Timeout=1";

        static OfflineContext()
        {
            DbConfiguration.Loaded += (sender, e) =>
                e.ReplaceService<IManifestTokenResolver>((resolver, key) => new FixedManifestToken());
        }

        public static GarsaTraContext Create()
        {
            return new GarsaTraContext(ConnectionString);
        }

        private class FixedManifestToken : IManifestTokenResolver
        {
            public string ResolveManifestToken(DbConnection connection)
            {
                return "2008";
            }
        }
    }
}
