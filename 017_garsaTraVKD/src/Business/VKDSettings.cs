/*
 * Plain holder filled by VKDGroupAssignment.GetSettings from name-value pairs; missing keys leave
 * false, 0 or null, and byte values are parsed as hexadecimal.
 */
namespace garsaTra.VKD.Business
{
    public class VKDSettings
    {
        public bool FollowsDST { get; set; }
        public byte FamilyCode { get; set; }
        public string CustomIdentifier { get; set; }
        public byte IdentifierTimer { get; set; }
        public bool CustomDateTimeFormat { get; set; }
        public string DateTimeFormat { get; set; }
        public byte ShutDownDelay { get; set; }
        public bool AutoNumber { get; set; }
        public bool Employee { get; set; }
    }
}
