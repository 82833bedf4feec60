using System;
using Xunit;

namespace CashCalC_Plus.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void Settings_page_keeps_country_and_tally_and_asks_before_leaving_when_tallies_are_saved()
        {
            using (var run = new HostRun().Seed(HostRun.Row("INDIA"), HostRun.Tally("1", "Morning", "3|0|0|0|0|0|0:0|0|0|30", 3030)))
            {
                // Settings: [1] country, [2] tally switch, [3] proceed.
                var screens = run.Run("tap 5", "pick 1 UK", "toggle 2", "tap 3", "answer cancel", "tap 3", "answer accept", "back", "type 13 1");
                Assert.Contains("!! ALERT: Information", screens[4]);
                Assert.Contains("== Settings ==", screens[5]);
                Assert.Contains("== Denominations ==", screens[7]);
                Assert.Contains("System Balance: [12]", screens[8]);
                Assert.Contains("1000 X [13] [0] = £0.00", screens[8]);
                Assert.Contains("Total Currency: £1,000.00", screens[9]);
                var row = run.Read(db => db.Table<AppSettings>().First());
                Assert.Equal("UK", row.CountryName);
                Assert.True(row.CashTally);
            }
        }

        [Fact]
        public void Denomination_settings_add_move_remove_and_save()
        {
            using (var run = new HostRun().Seed(HostRun.Row(), HostRun.Tally("1", "Morning", "3|0|0|0|0|0|0:0|0|0|30", 3030)))
            {
                // Each row is [entry] (up) (down) (remove); the notes' rows start at [1], [5], [9] ...
                var screens = run.Run("tap 5", "tap 3", "answer accept",
                    "tap 29", "type 29 5", "tap 30", "tap 3", "tap 8", "tap 7", "tap 47");
                Assert.Contains("[25] [5] [26]", screens[6]);
                Assert.Contains("[29] [10] [30]", screens[6]);
                Assert.Contains("[1] [500] [2]", screens[7]);
                Assert.Contains("[5] [200] [6]", screens[8]);
                Assert.Contains("[5] [100] [6]", screens[9]);
                Assert.Contains("500 X [12] [0]", screens[10]);
                Assert.Contains("100 X [13] [0]", screens[10]);
                Assert.Contains("5 X [17] [0]", screens[10]);
                var row = run.Read(db => db.Table<AppSettings>().First());
                Assert.Equal("500|100|200|50|20|5|10", row.NotesDeno);
                Assert.Equal(0, run.Tallies());
            }
            using (var run = new HostRun().Seed(HostRun.Row()))
            {
                // A cleared row is not saved, and the page stays.
                var screens = run.Run("tap 5", "tap 3", "tap 29", "type 29", "tap 51");
                Assert.DoesNotContain("error: ", screens[5]);
                Assert.Contains("== Denominations ==", screens[5]);
                Assert.Equal("1000|500|200|100|50|20|10", run.Read(db => db.Table<AppSettings>().First()).NotesDeno);
            }
        }

        [Fact]
        public void About_shows_products_system_info_and_the_logo_by_country()
        {
            var india = HostRun.Row();
            india.SystemCountryName = "India";
            using (var run = new HostRun().Seed(india))
            {
                var screens = run.Run("network off", "tap 10", "tap 1", "tab 2", "tab 3", "tap 1");
                Assert.Contains("tabs: 1 Compony Info* | 2 System Info | 3 Bluefield Info", screens[2]);
                Assert.Contains("CashCalC Plus - The legend in Cash Calculator Apps", screens[2]);
                Assert.Contains("open: http://www.bluefield-labs.example/", screens[3]);
                Assert.Contains("App Version : 1.0.0", screens[4]);
                Assert.Contains("Device Details", screens[4]);
                Assert.Contains("Server At : 01/Jan/1990", screens[4]);
                Assert.Contains("Your App is upto date", screens[4]);
                Assert.Contains("[1] image: web_hi_res_512.png", screens[5]);
                Assert.Contains("open: http://www.bluefield-labs.example/", screens[6]);
            }
            using (var run = new HostRun().Seed(HostRun.Row()))
            {
                var screens = run.Run("network off", "tap 10", "tab 3", "tap 1");
                Assert.Contains("[1] image: web_hi_res_512basic.png", screens[3]);
                Assert.Contains("open: http://www.bluefield-labs-global.example/", screens[4]);
            }
        }
    }
}
