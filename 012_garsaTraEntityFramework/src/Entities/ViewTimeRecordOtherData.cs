/*
 * Location details for one time record, with a start group and a matching stop group. Each group
 * holds the site's coordinates and geofence radius, the recorded coordinates and distance, a
 * geo-coordinate flag, a blob flag and an other-data string.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewTimeRecordOtherData
    {
        public Guid TimeRecordGUID { get; set; }
        public decimal? StartSiteLatitude { get; set; }
        public decimal? StartSiteLongitude { get; set; }
        public decimal? StartGEOFenceRadius { get; set; }
        /// <summary>
        /// HasGEOCoordinate is an int that is always present, whereas HasBlobs is a nullable bool.
        /// The stop side uses the same pair of types.
        /// </summary>
        public int StartHasGEOCoordinate { get; set; }
        public decimal? StartLatitude { get; set; }
        public decimal? StartLongitude { get; set; }
        public decimal? StartDistance { get; set; }
        public bool? StartHasBlobs { get; set; }
        public string StartOtherData { get; set; }
        public decimal? StopSiteLatitude { get; set; }
        public decimal? StopSiteLongitude { get; set; }
        public decimal? StopGEOFenceRadius { get; set; }
        public int StopHasGEOCoordinate { get; set; }
        public decimal? StopLatitude { get; set; }
        public decimal? StopLongitude { get; set; }
        public decimal? StopDistance { get; set; }
        public bool? StopHasBlobs { get; set; }
        public string StopOtherData { get; set; }
    }
}
