using System;
using Xunit;

namespace CashCalC_Plus.Tests
{
    public class StartUpTests
    {
        [Fact]
        public void StartUp_picks_the_first_page()
        {
            using (var run = new HostRun())
                Assert.Contains("== Welcome ==", run.Run()[0]);

            using (var run = new HostRun().Seed(HostRun.Row()))
            {
                string screen = run.Run()[0];
                Assert.Contains("== CashCalc+ ==", screen);
                Assert.Contains("1000 X", screen);
                Assert.Contains("1 X", screen);
            }

            var failed = HostRun.Row();
            failed.ServerComFailureTimes = 21;
            failed.LastSerVerCommunicatedOn = DateTime.UtcNow.AddDays(-20);
            using (var run = new HostRun().Seed(failed))
            {
                string screen = run.Run()[0];
                Assert.Contains("Device not verified!", screen);
                Assert.Contains("(Validate)", screen);
                Assert.Contains("(Later)", screen);
            }

            var expiring = HostRun.Row();
            expiring.installedversion = HostRun.AppBuild;
            expiring.ProductExpiryDate = DateTime.UtcNow.AddDays(3);
            using (var run = new HostRun().Seed(expiring))
            {
                string screen = run.Run()[0];
                Assert.Contains("Install latest version to continue", screen);
                Assert.Contains("(Tap here for instructions!)", screen);
            }
        }

        [Fact]
        public void FirstRun_leads_to_the_calculator_with_the_saved_choices()
        {
            using (var run = new HostRun())
            {
                var screens = run.Run("tap 1", "tap 2", "tap 1", "pick 1 UK", "tap 3", "type 25 2000", "tap 47", "type 12 2");
                Assert.Contains("I agree with the terms and conditions", screens[1]);
                Assert.Contains("By tapping \"I agree\" you accept these terms.", screens[1]);
                Assert.Contains("open: http://www.appmaker.example/terms-privacy.html", screens[2]);
                Assert.Contains("<MALAYSIA>", screens[3]);
                Assert.Contains("<UK>", screens[4]);
                Assert.Contains("(Save and proceed)", screens[5]);
                Assert.Contains("== CashCalc+ ==", screens[7]);
                Assert.Contains("2000 X", screens[7]);
                Assert.Contains("1000 X [12] [2] = £2,000.00", screens[8]);

                var row = run.Read(db => db.Table<AppSettings>().First());
                Assert.Equal("UK", row.CountryName);
                Assert.Equal("1000|500|200|100|50|20|2000", row.NotesDeno);
                Assert.Equal("10|5|2|1", row.CoinsDeno);
            }
        }
    }
}
