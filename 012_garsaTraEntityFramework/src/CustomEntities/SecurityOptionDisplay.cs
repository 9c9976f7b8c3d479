/*
 * Plain data holder for showing a security option: its UI group, key, description, optional mask,
 * its own and parent GUIDs, three display-order integers and a Level.
 */
using System;

namespace garsaTra.EntityFramework.CustomEntities
{
    public class SecurityOptionDisplay
    {
        public string UIGroup { get; set; }

        public string Key { get; set; }

        public string Description { get; set; }

        public long? Mask { get; set; }

        public Guid ParentOptionGUID { get; set; }

        public Guid SecurityOptionGUID { get; set; }

        public int ParentDisplayOrder { get; set; }

        public int OptionDisplayOrder { get; set; }

        public int UIGroupOrder { get; set; }

        public int Level { get; set; }
    }
}
