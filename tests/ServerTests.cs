using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Server;
using Xunit;

namespace CashCalC_Plus.Tests
{
    /// <summary>The stand-in server on a free loopback port, for the whole class.</summary>
    public sealed class ServerFixture : IDisposable
    {
        public readonly string Address;
        public readonly StandInServer Server;

        public ServerFixture()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + port + "/";
            Server = new StandInServer(Address);
        }

        public void Dispose() => Server.Stop();
    }

    public class ServerTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture server;

        public ServerTests(ServerFixture server) => this.server = server;

        HostRun Run(AppSettings row = null)
        {
            var run = new HostRun { Server = server.Address };
            return row == null ? run : run.Seed(row);
        }

        [Fact]
        public void Exchange_rates_convert_from_the_home_currency_or_alert_offline()
        {
            using (var run = Run(HostRun.Row("INDIA")))
            {
                var screens = run.Run("network on", "type 12 3", "tap 3", "wait 3", "pick 3 USD", "wait 2", "back", "network off", "tap 3");
                Assert.Contains("[1] <INR:₹ : India>", screens[4]);
                Assert.Contains("[3] <INR:₹ : India>", screens[4]);
                Assert.Contains("₹ 3000", screens[4]);
                Assert.Contains("[3] <USD:$ : United States>", screens[6]);
                Assert.Contains("$ 36.04", screens[6]);
                Assert.Contains("!! ALERT: You're offline", screens[9]);
            }
            // The servers go away once the list has come: a lookup shows no rate and nothing fails.
            using (var down = new ServerFixture())
            using (var run = new HostRun { Server = down.Address }.Seed(HostRun.Row("INDIA")))
            {
                _ = System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(8)).ContinueWith(_ => down.Server.Stop());
                var screens = run.Run("network on", "tap 3", "wait 3", "wait 8", "type 2 7", "wait 2");
                Assert.Contains("[1] <INR:₹ : India>", screens[3]);
                Assert.Contains("Missing Symbol, Please Wait And Try Later", screens[6]);
                Assert.DoesNotContain("error: ", string.Concat(screens));
            }
        }

        [Fact]
        public void Validation_is_refused_with_its_reason_counted_and_stores_the_location()
        {
            var row = HostRun.Row();
            row.ServerComFailureTimes = 21;
            row.LastSerVerCommunicatedOn = DateTime.UtcNow.AddDays(-20);
            using (var run = Run(row))
            {
                var screens = run.Run("network on", "tap 1", "wait 4", "tap 2");
                Assert.Contains("Reason: device not registered", screens[3]);
                Assert.Contains("[1] (Validate) [2] (Later)", screens[3]);
                Assert.Contains("== CashCalc+ ==", screens[4]);
                var stored = run.Read(db => db.Table<AppSettings>().First());
                Assert.Equal(22, stored.ServerComFailureTimes);
                Assert.Equal(0, stored.installedversion);
                Assert.Equal(new DateTime(1990, 1, 1), stored.ProductExpiryDate);
                Assert.Equal(new[] { "India", "Karnataka", "Bengaluru", "560001" },
                    new[] { stored.SystemCountryName, stored.RegionName, stored.City, stored.ZipCode });
            }
        }

        [Fact]
        public void Background_checks_at_start_up_and_in_About_count_the_refusal()
        {
            var row = HostRun.Row();
            row.LastSerVerCommunicatedOn = DateTime.UtcNow.AddDays(-20);
            using (var run = Run(row))
            {
                run.Run("network on", "wait 3");
                Assert.Equal(1, run.Read(db => db.Table<AppSettings>().First()).ServerComFailureTimes);
                var screens = run.Run("network on", "tap 10", "wait 3", "tab 3");
                Assert.Equal(3, run.Read(db => db.Table<AppSettings>().First()).ServerComFailureTimes);
                Assert.Contains("image: web_hi_res_512.png", screens[4]);
            }
        }

        [Fact]
        public void Client_prefers_the_india_server_when_india_is_stored()
        {
            string home = Environment.GetEnvironmentVariable("HOME");
            var context = System.Threading.SynchronizationContext.Current;
            Host.Platform.Init();
            App.ServerIndiaURL = "http://127.0.0.1:9/india/";
            App.ServerWorldURL = "http://127.0.0.1:9/world/";
            try
            {
                var india = HostRun.Row();
                india.SystemCountryName = "India";
                using (var run = Run(india))
                {
                    Environment.SetEnvironmentVariable("HOME", run.Home);
                    Assert.Equal(App.ServerIndiaURL, new ClientLorraRo().GetActiveServiceURL);
                }
                using (var run = Run(HostRun.Row()))
                {
                    Environment.SetEnvironmentVariable("HOME", run.Home);
                    Assert.Equal(App.ServerWorldURL, new ClientLorraRo().GetActiveServiceURL);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        [Fact]
        public void Ad_card_shows_the_ad_and_a_tap_opens_it_and_reports_the_click()
        {
            using (var run = Run())
            {
                int clicks = server.Server.Clicks.Count;
                var screens = run.Run("tap 1", "tap 1", "wait 1", "tap 4", "wait 1");
                Assert.Contains("[4] [5] ", screens[3]);
                Assert.Contains("image: http://www.bluefield-labs.example/", screens[3]);
                Assert.Contains("open: http://www.bluefield-labs.example/", screens[4]);
                Assert.Equal(clicks + 1, server.Server.Clicks.Count);
                Assert.StartsWith("AD", server.Server.Clicks.Last()[0]);
            }
        }
    }
}
