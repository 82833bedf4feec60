using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SQLite;
using Xunit;

namespace CashCalC_Plus.Tests
{
    /// <summary>
    /// Runs the app in the stand-in host, as a user starts it, on a database in a temporary home.
    /// </summary>
    public sealed class HostRun : IDisposable
    {
        public readonly string Home = Directory.CreateTempSubdirectory("cashcalc").FullName;
        // Nothing listens there unless a test starts the stand-in server on it.
        public string Server = "http://127.0.0.1:9/";

        public string DbPath => Path.Combine(Home, "Documents", Globals.Constants.DBName);

        // The build the app reads through the device-info stand-in; Row() has loaded the app's assembly.
        public static int AppBuild => Convert.ToInt32(Plugin.DeviceInfo.CrossDeviceInfo.Current.AppBuild);

        /// <summary>A settings row as the first run leaves it, with a recent server contact.</summary>
        public static AppSettings Row(string country = "INDIA") => new AppSettings
        {
            ID = 0, IsFirstRun = true, CountryName = country,
            NotesDeno = "1000|500|200|100|50|20|10", CoinsDeno = "10|5|2|1",
            ProductExpiryDate = new DateTime(1990, 1, 1), LastSerVerCommunicatedOn = DateTime.UtcNow
        };

        public HostRun Seed(params object[] rows)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(DbPath));
            using (var db = new SQLiteConnection(DbPath))
                foreach (var row in rows)
                {
                    db.CreateTable(row.GetType());
                    db.Insert(row);
                }
            return this;
        }

        /// <summary>A tally saved today, in the form the calculator saves.</summary>
        public static Denomination Tally(string id, string title, string counts, long amount) => new Denomination
        {
            ID = id, Title = title, DenoList = counts, Amount = amount,
            CreatedOn = DateTime.UtcNow, LastModifiedOn = DateTime.UtcNow
        };

        public int Tallies() => Read(db => { db.CreateTable<Denomination>(); return db.Table<Denomination>().Count(); });

        public T Read<T>(Func<SQLiteConnection, T> read)
        {
            using (var db = new SQLiteConnection(DbPath))
                return read(db);
        }

        /// <summary>Types the commands into the host; returns the screen shown at start, then after each command.</summary>
        public string[] Run(params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
            };
            start.Environment["HOME"] = Home;
            start.Environment["CASHCALC_SERVER"] = Server;
            using (var host = Process.Start(start))
            {
                host.StandardInput.Write(string.Join("\n", commands) + "\n");
                host.StandardInput.Close();
                var output = host.StandardOutput.ReadToEndAsync();
                Assert.True(host.WaitForExit(120000), "the host did not end");
                return output.Result.Split("\n> ");
            }
        }

        public void Dispose() => Directory.Delete(Home, true);
    }
}
