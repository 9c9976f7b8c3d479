using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;
using garsaTra.EntityFramework.Entities;
using EntityFramework.Extensions;

namespace garsaTra.EntityFramework.Entities
{
}
