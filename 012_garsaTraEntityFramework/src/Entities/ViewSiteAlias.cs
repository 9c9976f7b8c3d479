/*
 * Pairs a site with an alias GUID and reads the name and status through the Site navigation, which
 * must be loaded first.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public  class ViewSiteAlias
    {
        #region Properties
        public System.Guid SiteGUID { get; set; }
        public System.Guid AliasGUID { get; set; }
        public string SiteName
        {
            get { return Site.Name; }
        }

        public short SiteStatus
        {
            get { return Site.Status; }
        }

        /// <summary>
        /// Gives Site.Status only when AliasGUID equals the site's own GUID, else 0: a status of 1
        /// with matching GUIDs gives 1, and any other alias gives 0.
        /// </summary>
        public short SiteAliasStatus
        {
            get { return (Site.SiteGUID == AliasGUID ? Site.Status : (short)0); }
        }



        public virtual Site Site { get; set; }
        #endregion
    }
}
