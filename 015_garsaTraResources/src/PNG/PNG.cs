/*
 * Names the embedded PNG images that Resource.GetImage loads from the member name plus ".png".
 */
namespace garsaTra.Resources.PNG
{
    /// <summary>
    /// The numbers play no part in the file name, and they are not in order. A new member needs an
    /// unused value, because two members sharing a value make ToString, and so the file name,
    /// ambiguous.
    /// </summary>
    public enum PNG
    {
        AboutScreen = 1,
        AboutScreenEnterprise = 31,
        AL_AboutScreen = 2,
        AL_Install = 3,
        AL_QBOFirstDayOfWeek = 4,
        AL_QBOServices = 5,
        AL_QBOTimesheet = 6,
        AL_Splash = 7,
        ClockPoint_About = 8,
        ClockPoint_Splash = 9,
        ClockPoint_Solo_About = 21,
        ClockPoint_Solo_Splash = 22,
        Connection = 10,
        EmployeeToEmployee = 11,
        MitatoLogo = 23,
        MitatoLogoNoTranpanency = 24,
        Help = 12,
        JobClockPalm = 13,
        KTR = 14,
        KTRToEmployee = 15,
        LightKTR = 16,
        NoPhoto = 25,
        RemoteLinx_Splash = 17,
        RightBlue = 18,
        SerialNumber = 19,
        SL_Splash = 32,
        SplashScreen = 20,
        SplashScreenEnterprise = 30,
        JobClockAll = 26,
        JobClock = 27,
        JobClockEx = 28,
        JobClockHornet = 29,
        Search = 33,
        ProductName_NO_TAG = 34,
    }
}
