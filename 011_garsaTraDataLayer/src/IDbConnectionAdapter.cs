namespace MitaTo.SaaS.Common
{
    /// <summary>
    /// Supplies the connection string that the data classes open; registered through IoC.
    /// </summary>
    public interface IDbConnectionAdapter
    {
        string GetConnectionString();
    }
}
