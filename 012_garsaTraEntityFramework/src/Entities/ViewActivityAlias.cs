/*
 * Flat row that links an activity GUID to one alias GUID.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewActivityAlias
    {
        public Guid ActivityGUID { get; set; }
        public Guid AliasGUID { get; set; }
    }
}
