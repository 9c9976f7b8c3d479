/*
 * Stores one site's custom field value under SiteGUID. EntityGUID only mirrors that key, so shared
 * code can read the owner the same way for site and employee values.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    /// <summary>
    /// Custom field value for one site. EntityGUID lets it be handled through
    /// IgarsaTraUDFEntityData together with employee values.
    /// </summary>
    public class UDFSiteData : IgarsaTraUDFEntityData, IgarsaTraEntity
    {
        #region Properties
        public Guid UDFGUID { get; set; }
        public Guid SiteGUID { get; set; }
        public Guid? UDFValuesGUID { get; set; }
        public string Data { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public int UDFEntityTypeID { get; set; }



        public virtual Site Site { get; set; }
        public virtual UDF UDF { get; set; }
        public virtual UDFValues UDFValues { get; set; }
        #endregion

        #region Unmapped Properties
        /// <summary>
        /// NotMapped stops Entity Framework from expecting an EntityGUID column. The getter and
        /// setter go straight to SiteGUID, so setting EntityGUID to some value G leaves SiteGUID
        /// equal to G, and that is the value that gets saved.
        /// </summary>
        [NotMapped]
        public Guid EntityGUID {
            get{
                return SiteGUID;
            }
            set {
                SiteGUID = value;
            }
        }
        #endregion
    }
}
