using SQLite;

namespace Globals
{
    /// <summary>
    /// Names, status codes and queries shared by the settings store. Failures are negative so
    /// they never read as a count; NoDatabase is the 999999 that start-up treats on its own.
    /// </summary>
    public static class Constants
    {
        // Public-IP location service; its XML reply carries countryName, regionName, city and zip.
        public static string _PublicIP = "http://ip.bluefield-labs.example/xml/";

        public const string DBName = "CashCalC.db3";

        public const int Success = 1;
        public const int ErrorUpdating = 0;
        public const int ConnectError = -1;
        public const int NoRows = -2;
        public const int InputError = -3;
        public const int ErrorReading = -4;
        public const int ErrorGettingPublicIP = -5;
        public const int NoDatabase = 999999;

        public const string GetAppSettings = "SELECT * FROM AppSettings";
        public const string GetCalcRecords = "SELECT * FROM Denomination ORDER BY CreatedOn DESC";
        public const string GetCalcTodayRecords = "SELECT * FROM Denomination WHERE CreatedOn BETWEEN ? AND ?";
        public const string GetAllCalcRecords = "SELECT * FROM Denomination";

        public const string TwoDigitsFormat = "00";
        public const string SinglePrecission = ".0";
    }

    public static class TextHolder
    {
        public static string Text = "";
    }

    public static class DbConnectionHolder
    {
        public static SQLiteConnection Connection = null;
    }
}
