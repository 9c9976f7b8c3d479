/*
 * Holds one short code string per application, each value distinct. Because these are const, their
 * values are copied into every assembly that uses them at build time, so changing one also means
 * rebuilding those callers.
 */
namespace garsaTra.Security
{
    public class ApplicationNames
    {
		public const string TimeSummit = "TSS30";
		public const string PocketClockGPS = "PCLKG";
		public const string PocketClock = "PCLK";
		public const string TimeSummitReports = "TSRPT";
		public const string ExpenseManager = "EXPM";
		public const string ezJobClockManager = "EZJCM";
		public const string ClockPoint = "CLKP";
		public const string PocketClockGPSForBlackBerry = "BBPKG";
		public const string TimeSummitEnterprise = "TSENT";
		public const string TimeSummitEmployee = "TSEMP";
		public const string PocketClockGPSForiPhone = "IPPKG";
		public const string PocketClockGPSForAndroid = "ANDPKG";
		public const string PocketClockGPSForWindowsPhone = "WPPKG";
		public const string TimeSummitStarterEdition = "TSSE30";
		public const string EquipmentTracking = "EQTRK";
		public const string BudgetsAndMaterials = "PRJM";
        public const string GeoTrakker = "GTRK";
        public const string DesktopTimeCard = "DTC";

        public const string NorneRix = "SLNX";
        public const string AccountLinx = "ACLX30";
        public const string RalsaTix = "EM";
    }
}
