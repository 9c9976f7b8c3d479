using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;
using garsaTra.Common.Util;
using garsaTra.EntityFramework.Constants;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Entities.Exports;
using garsaTra.EntityFramework.Extended;
using EntityFramework.Extensions;

namespace garsaTra.EntityFramework.Entities
{
}
