/*
 * Property bag for an entity record on top of BasicEntity and declaring IGuid: its Guid, status,
 * comments, id number, creating and modifying users and times, display titles and a short kind
 * code.
 */
using RalsaTix.Forms;
using garsaTra.CF.Data;
using garsaTra.CF.Util;
using System;

namespace RalsaTix.Forms
{
    public class EntityItem : BasicEntity, IGuid
    {
        public Guid Guid { get; set; }
        public int Status { get; set; }
        public string Comments { get; set; }
        public string IdNumber { get; set; }
        public Guid CreatedByGuid { get; set; }
        public Guid ModifiedByGuid { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string TitleSingle { get; set; }
        public string ListTitle { get; set; }
        public string ListSubtitle { get; set; }
        public short Kind { get; set; }
    }   
}
