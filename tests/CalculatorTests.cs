using System;
using Xunit;

namespace CashCalC_Plus.Tests
{
    // Calculator numbers: [1]-[11] the menu (Clear, Save, Currency Exchange, Support, Settings,
    // Prilavia.com, Terms & Conditions, LorraRo.org, Privacy policy, About, Share), then the
    // counts [12]-[18] notes 1000..10 and [19]-[22] coins 10..1, then Reset All and Delete.
    public class CalculatorTests
    {
        [Fact]
        public void Counts_give_amounts_total_and_words_in_the_home_currency()
        {
            using (var run = new HostRun().Seed(HostRun.Row("INDIA")))
            {
                var screens = run.Run("type 12 3", "type 22 30", "type 13 2x5");
                Assert.Contains("1000 X [12] [3] = ₹3,000.00", screens[2]);
                Assert.Contains("1 X [22] [30] = ₹30.00", screens[2]);
                Assert.Contains("Total Currency: ₹3,030.00", screens[2]);
                Assert.Contains("In words: THREE THOUSAND THIRTY ONLY", screens[2]);
                // A stray character is dropped and every digit kept.
                Assert.Contains("500 X [13] [25] = ₹12,500.00", screens[3]);
            }
            using (var run = new HostRun().Seed(HostRun.Row("UK")))
            {
                string screen = run.Run("type 13 3", "type 19 2")[2];
                Assert.Contains("500 X [13] [3] = £1,500.00", screen);
                Assert.Contains("Total Currency: £1,520.00", screen);
                Assert.Contains("one thousand five hundred and twenty", screen);
            }
            using (var run = new HostRun().Seed(HostRun.Row("PORTUGAL")))
            {
                var screens = run.Run("type 12 3", "tap 5", "pick 1 SCOTLAND", "back");
                Assert.Contains("000,00 €", screens[1]);
                Assert.Contains("1000 X [12] [3] = £3,000.00", screens[4]);
            }
        }

        [Fact]
        public void Tally_compares_the_count_with_the_system_balance()
        {
            var row = HostRun.Row();
            row.CashTally = true;
            using (var run = new HostRun().Seed(row))
            {
                // With the tally on, the system balance is [12] and the counts move up by one.
                var screens = run.Run("type 12 5000", "type 13 3", "type 13 5", "type 13 6",
                    "tap 10", "back", "type 13 7", "tap 10", "back");
                Assert.Contains("System Balance: [12] [0]", screens[0]);
                Assert.Contains("You have ₹2,000.00 Less in the denominations", screens[2]);
                Assert.Contains("You have Perfectly tally the cash! Great Job", screens[3]);
                Assert.Contains("You have ₹1,000.00 more in the denominations", screens[4]);
                // Back from another page, the counts are as they were left, in the normal layout.
                Assert.Contains("System Balance: [12] [5000]", screens[7]);
                Assert.Contains("You have ₹2,000.00 more in the denominations", screens[7]);
                Assert.DoesNotContain("(Delete)", screens[7]);
                Assert.Contains("1000 X [13] [7]", screens[9]);
                // So after a restart.
                string restarted = run.Run("type 14 1")[1];
                Assert.Contains("1000 X [13] [7]", restarted);
                Assert.Contains("System Balance: [12]", restarted);
            }
        }

        [Fact]
        public void Reset_all_clears_counts_and_total()
        {
            using (var run = new HostRun().Seed(HostRun.Row()))
            {
                string screen = run.Run("type 12 3", "type 22 30", "tap 23")[3];
                Assert.Contains("1000 X [12] [] = ₹0.00", screen);
                Assert.Contains("1 X [22] [] = ₹0.00", screen);
                Assert.Contains("Total Currency: ₹0.00", screen);
            }
        }

        [Fact]
        public void Save_keeps_a_titled_tally_and_refuses_bad_titles()
        {
            using (var run = new HostRun().Seed(HostRun.Row()))
            {
                var screens = run.Run("type 12 3", "tap 2", "tap 2", "answer accept",
                    "type 1 Additional values", "tap 2", "answer accept", "type 1 Till one", "tap 2", "drawer");
                Assert.Contains("No title was entered", screens[3]);
                Assert.Contains("Title cannot be 'Additional values'", screens[6]);
                Assert.Contains("== CashCalc+ ==", screens[9]);
                Assert.Contains("Till one | 3000", screens[10]);
                Assert.Equal(1, run.Tallies());
            }
        }

        [Fact]
        public void Drawer_lists_tallies_and_reopens_one_with_delete()
        {
            using (var run = new HostRun().Seed(HostRun.Row(),
                HostRun.Tally("1", "Counter two at the main branch", "3|0|0|0|0|0|0:0|0|0|30", 3030)))
            {
                var screens = run.Run("drawer", "tap 1", "type 13 1", "tap 10", "back", "tap 24", "answer cancel", "tap 24", "answer accept");
                Assert.Contains("[1] Counter two at the mai ... | 3030 Tap to open Saved on ", screens[1]);
                Assert.Contains("Counter two at the mai ...:", screens[2]);
                Assert.Contains("1000 X [12] [3] = ₹3,000.00", screens[2]);
                Assert.Contains("1 X [22] [30] = ₹30.00", screens[2]);
                Assert.Contains("[24] (Delete)", screens[2]);
                // The opened tally keeps its edits, heading and Delete across pages.
                Assert.Contains("Counter two at the mai ...:", screens[5]);
                Assert.Contains("500 X [13] [1]", screens[5]);
                Assert.Contains("[24] (Delete)", screens[5]);
                Assert.Contains("1000 X [12] [3]", screens[7]);
                Assert.Contains("Total Currency: ₹0.00", screens[9]);
                Assert.Equal(0, run.Tallies());
            }
        }

        [Fact]
        public void Todays_total_adds_the_tallies_or_refuses_an_overflow()
        {
            using (var run = new HostRun().Seed(HostRun.Row(),
                HostRun.Tally("1", "Morning", "3|0|0|0|0|0|0:0|0|0|30", 3030),
                HostRun.Tally("2", "Evening", "2|1|0|0|0|0|0:0|0|0|5", 2505)))
            {
                string screen = run.Run("drawer", "tap 3")[2];
                Assert.Contains("Total Cash Balance:", screen);
                Assert.Contains("1000 X [12] [5] = ₹5,000.00", screen);
                Assert.Contains("1 X [22] [35] = ₹35.00", screen);
                Assert.Contains("Total Currency: ₹5,535.00", screen);
                Assert.DoesNotContain("(Delete)", screen);
            }
            using (var run = new HostRun().Seed(HostRun.Row(),
                HostRun.Tally("1", "Morning", "6000|0|0|0|0|0|0:0|0|0|0", 6000000),
                HostRun.Tally("2", "Evening", "4000|0|0|0|0|0|0:0|0|0|0", 4000000)))
            {
                string screen = run.Run("drawer", "tap 3")[2];
                Assert.Contains("!! ALERT: Overflow", screen);
                Assert.DoesNotContain("Total Cash Balance", screen);
            }
        }

        [Fact]
        public void Share_and_LorraRo_share_the_tally_and_the_download_message()
        {
            using (var run = new HostRun().Seed(HostRun.Row()))
            {
                var screens = run.Run("type 12 3", "tap 11", "tap 8");
                Assert.Contains("share: Cashcalc+", screens[2]);
                Assert.Contains("1000 X 3 = ₹3,000.00", screens[2]);
                Assert.Contains("Total Currency: ₹3,000.00", screens[2]);
                Assert.Contains("In words: THREE THOUSAND  ONLY", screens[2]);
                Assert.Contains("share: CashCalc+ Cash Calculator", screens[3]);
                Assert.Contains("https://app-download.example/?ref=" + Plugin.DeviceInfo.CrossDeviceInfo.Current.Id, screens[3]);
            }
        }

        [Fact]
        public void Clear_menu_deletes_every_tally_only_after_yes()
        {
            using (var run = new HostRun().Seed(HostRun.Row(), HostRun.Tally("1", "Morning", "3|0|0|0|0|0|0:0|0|0|30", 3030)))
            {
                var screens = run.Run("tap 1", "answer cancel");
                Assert.Contains("!! ALERT: Confirmation", screens[1]);
                Assert.Equal(1, run.Tallies());
                run.Run("tap 1", "answer accept");
                Assert.Equal(0, run.Tallies());
            }
        }

        [Fact]
        public void Terms_and_privacy_open_their_addresses()
        {
            using (var run = new HostRun().Seed(HostRun.Row()))
            {
                var screens = run.Run("tap 7", "tap 9");
                Assert.Contains("open: http://lorraro.org/", screens[1]);
                Assert.Contains("open: http://privacy-policy.example/CashCalcPlus/privacy_policy.html", screens[2]);
            }
        }

        [Fact]
        public void Support_opens_the_news_page_online_and_alerts_offline()
        {
            using (var run = new HostRun().Seed(HostRun.Row()))
            {
                var screens = run.Run("network on", "tap 4", "back", "network off", "tap 4");
                Assert.Contains("web: https://news.appmaker.example/?id=" + Plugin.DeviceInfo.CrossDeviceInfo.Current.Id + "&app=2", screens[2]);
                Assert.Contains("!! ALERT: You're offline", screens[5]);
            }
        }

        [Fact]
        public void Expired_page_opens_the_store_and_closes_the_app()
        {
            var row = HostRun.Row();
            row.installedversion = HostRun.AppBuild;
            row.ProductExpiryDate = DateTime.UtcNow.AddDays(-1);
            using (var run = new HostRun().Seed(row))
            {
                var screens = run.Run("tap 1", "tap 1");
                Assert.Contains("open: https://play.google.com/store/apps", screens[1]);
                Assert.Contains("app closed", screens[1]);
                Assert.Equal(2, screens.Length);
            }
        }
    }
}
