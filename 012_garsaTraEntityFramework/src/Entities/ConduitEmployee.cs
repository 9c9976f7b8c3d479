/*
 * Holds a conduit ID, a session group ID and a name, all as strings.
 */
namespace garsaTra.EntityFramework.Entities
{
    public partial class ConduitEmployee
    {
        public string ConduitID { get; set; }
        public string SessionGroupID { get; set; }
        public string Name { get; set; }
    }
}
