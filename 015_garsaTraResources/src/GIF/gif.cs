/*
 * Names embedded GIF images; Resource.GetImage looks up each member's name plus ".gif", so each
 * name must match a resource.
 */
namespace garsaTra.Resources.GIF
{
    public enum gif
    {
        GreenKeytab = 1,
        GreenRedKeytabs = 2,
        GreenYellowRedKeytabs = 3,
        KTR = 4,
        LightColorKeytabs = 5,
        LightGreenKeytab = 6,
        LightGreenRedKeytabs = 7,
        LightRedKeytab = 8,
        LightYellowKeytab = 9,
        MultiColorKeytabs = 10,
        RedKeytab = 11,
        YellowKeytab = 12,
    }
}
