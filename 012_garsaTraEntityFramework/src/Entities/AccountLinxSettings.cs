/*
 * Holds one setting as a name and value string, with a User string stored beside them.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace garsaTra.EntityFramework.Entities
{
    public partial class AccountLinxSettings
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string User { get; set; }
    }
}
