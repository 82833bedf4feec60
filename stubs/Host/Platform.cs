// Stand-in for the Xamarin.Forms Android platform: the services, screen and registrations that
// the Android head and its renderers give the app, done as plainly as a terminal allows.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CashCalC_Plus;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    /// <summary>
    /// The main thread's queue. Work posted from other threads, and await continuations of the
    /// main thread, run when the host drains it; an exception that escapes is printed.
    /// </summary>
    public sealed class MainThread : SynchronizationContext
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        public static Thread Thread;

        public static void Enqueue(Action action) => queue.Add(action);

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => d(state);

        static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Console.WriteLine("error: " + e.GetBaseException().Message); }
        }

        /// <summary>Runs what is queued, then waits up to the given time for more.</summary>
        public static void RunPending(TimeSpan wait = default)
        {
            DateTime until = DateTime.Now + wait;
            while (true)
            {
                TimeSpan left = until - DateTime.Now;
                if (!queue.TryTake(out Action action, left > TimeSpan.Zero ? left : TimeSpan.Zero))
                    return;
                Run(action);
            }
        }
    }

    class HostTicker : Ticker
    {
        Timer timer;
        protected override void EnableTimer() =>
            timer = new Timer(_ => Device.BeginInvokeOnMainThread(() => SendSignals()), null, 16, 16);
        protected override void DisableTimer() => timer?.Dispose();
    }

    class PhoneInfo : Xamarin.Forms.Internals.DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(411, 731);
        public override double ScalingFactor => 2.625;
    }

    class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => Thread.CurrentThread != MainThread.Thread;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => MainThread.Enqueue(action);

        public Ticker CreateTicker() => new HostTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;
        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            await new HttpClient().GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();
        public void OpenUriAction(Uri uri) => Console.WriteLine("open: " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Device.BeginInvokeOnMainThread(() =>
            {
                if (!callback()) timer.Dispose();
            }), null, interval, interval);
        }

        public void QuitApplication() => CloseApplication.Exit();
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(100, 20));
    }

    /// <summary>The app's own storage (where web images are cached), in its local data folder.</summary>
    class AppStore : IIsolatedStorageFile
    {
        static string Full(string path) => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "CashCalC", path);
        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult<DateTimeOffset>(File.GetLastWriteTimeUtc(Full(path)));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Stand-in for the Google interstitial ad.</summary>
    public class AdInterstitial : IAdInterstitial
    {
        public void ShowAd() => Console.WriteLine("ad: an interstitial ad is shown");
    }

    public class CloseApplication : ICloseApplication
    {
        public void closeApplication() => Exit();

        // MainPage's tally status thread is a foreground thread, so the host ends the process.
        public static void Exit()
        {
            Console.WriteLine("app closed");
            Console.Out.Flush();
            Environment.Exit(0);
        }
    }

    public static class Platform
    {
        /// <summary>
        /// Does what the Android head does before it starts the app. CASHCALC_SERVER, when set,
        /// points both servers and the location service at that base address.
        /// </summary>
        public static void Init()
        {
            MainThread.Thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new MainThread());
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IAdInterstitial, AdInterstitial>();
            DependencyService.Register<ICloseApplication, CloseApplication>();
            App.dh = Device.Info.ScaledScreenSize.Height;

            string server = Environment.GetEnvironmentVariable("CASHCALC_SERVER");
            if (!string.IsNullOrEmpty(server))
            {
                if (!server.EndsWith("/")) server += "/";
                App.ServerIndiaURL = App.ServerWorldURL = server;
                Globals.Constants._PublicIP = server + "location";
            }
        }
    }
}
