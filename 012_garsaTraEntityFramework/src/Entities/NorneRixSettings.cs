/*
 * Holds one named setting value under an integer ID, with who created and last modified it and
 * when, as non-nullable dates.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public partial class NorneRixSettings
    {
        public int NorneRixSettingID { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public System.DateTime ModifiedDate { get; set; }
    }
}
