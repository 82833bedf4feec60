/*
 * Holds app-wide static state and, in its constructor, picks the first page by running start-up
 * checks in a fixed order, any of which can return early. A long gap since the last server
 * contact, combined with too many failed contacts, forces the validation page. A stale or negative
 * gap then starts a background validation, and an installed build whose stored expiry is near
 * forces the expired page. Otherwise the first-run flag chooses between the welcome page and the
 * calculator, and each chosen page is wrapped in a NavigationPage.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Provider;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CashCalC_Plus
{
    public class App : Application
    {
        //LIVE
        public static string ServerIndiaURL = "http://india.bluefield-labs.example/CashCalC/Binaries/",
                             ServerWorldURL = "https://world.bluefield-labs.example/CashCalC/Binaries/";

        #region Opened Calculations
        public static string CurrentDeno = "";
        public static bool IsOpened = false,
                           IsTallyEnabled = false;
        public static long SystemBalance = 0;
        public static string opennedTitle = "", opennedID = "";

        //New(Ads) Advertisement Variables
        public static bool LorraRoADEnabled = true,
                           GoogleADEnabled = false;
        #endregion

        #region Texts and bindings of the saved-tallies drawer
        public static string ContentPageSavedList = "Saved Tallies",
                             ContentPageSavedListButtonText = "Open Today's Total",
                             CurrentDenoHeading = "Total Cash Balance",
                             EmptySavedList = "No tallies saved yet",
                             Saved_On = "Saved on ",
                             lClickToOpen = "Tap to open",
                             ItemSourceTitle = "Title",
                             ItemSourceAmt = "Amount",
                             ItemSourceSaveDate = "SavedDateTime",
                             lButtonTextOK = "OK",
                             sClearListOverflow = "Overflow",
                             msgListsCannotBeOpenedDueToOverflow = "Today's tallies cannot be added together: a denomination's count would pass 9999.",
                             language = "en";
        #endregion

        // Screen height, set by the platform.
        public static double dh;

        private static bool IsAlternateServerIsActive = false;

        public App()
        {
            int daysElapsed = DATABASE.DaysBeforeLastServerCommunicated();
            //Server connection after 'n' days
            //Days exceeding forced update limits
            if (daysElapsed > 15 || daysElapsed == 999999)
            {
                // For example, 16 days since contact with 21 failed contacts opens AppValidation
                // with no arguments and skips every later check, while 16 days with 5 failures
                // falls through.
                if (DATABASE.GetServerComFailedTimes() > 20)
                {
                    MainPage = new NavigationPage(new AppValidation());
                    return;
                }
            }

            // A negative gap, or one over 15 days, starts a fresh check; a 10-day gap triggers
            // neither this nor the forced page above.
            if (daysElapsed < 00 || daysElapsed > 15)
            {
                //Server Check to paused in the time of all ready checkings
                _ = Task.Factory.StartNew(async () =>
                   {
                       // The check runs on a pool thread half a second later and is not awaited,
                       // so the constructor carries on choosing a page at once.
                       await Task.Delay(500);
                       new AppValidation(true);
                   });
            }

            // Convert.ToInt32 throws when the build string is not a whole number, and gives 0 for
            // null.
            int currentVersionName = Convert.ToInt32(new DeviceInformation().GetAppBuild());

            // The expiry check is skipped when the stored installed version differs from this
            // build.
            if (DATABASE.GetInstalledVersion() == currentVersionName)
            {
                DateTime expiryDate = DATABASE.GetExpiryDate();
                // The same two fixed-moment tests used on the system info tab mark an expiry that
                // is never enforced. Any other expiry fewer than 7 days away, or already past,
                // opens AppVersionExpired; for example, 3 days left gives 3 < 7.
                if (Convert.ToInt32((new DateTime(2099, 12, 31, 11, 59, 59) - expiryDate).TotalDays) != 0 &&
                    Convert.ToInt32((new DateTime(2098, 12, 31, 23, 59, 59) - expiryDate).TotalDays) != 364)
                {
                    if ((expiryDate - DateTime.Now).TotalDays < 7)
                    {
                        MainPage = new NavigationPage(new AppVersionExpired());
                        return;
                    }
                }
            }

            if (DATABASE.IsFirstRun() == true)
            {
                MainPage = new NavigationPage(new WelCome());
            }
            else
            {
                MainPage = new NavigationPage(new MasterDetailedCalc());
            }
        }

        public static bool IsAlternativeServerActiveNow { get => IsAlternateServerIsActive; set => IsAlternateServerIsActive = value; }

        /// <summary>
        /// Platforms are tested in order: any platform other than Android, iOS, Windows and UWP
        /// gets "9", while UWP falls through to the empty string.
        /// </summary>
        public static string GetProductID()
        {
            if (Device.RuntimePlatform == "Android")
            {
                return "2";
            }

            if (Device.RuntimePlatform == "iOS")
            {
                return "5";
            }

            if (Device.RuntimePlatform == "Windows")
            {
                return "6";
            }

            if (Device.RuntimePlatform != "UWP")
            {
                return "9";
            }

            return "";
        }

        /// <summary>
        /// Only Android returns a store address (the Play Store's); every other platform gets an empty string.
        /// </summary>
        public static string GetStoreURL()
        {
            if (Device.RuntimePlatform == "Android")
            {
                return "https://play.google.com/store/apps";
            }

            if (Device.RuntimePlatform == "iOS")
            {
                return "";
            }

            if (Device.RuntimePlatform == "Windows")
            {
                return "";
            }

            if (Device.RuntimePlatform == "UWP")
            {
                return "";
            }

            return "";
        }

        /// <summary>
        /// The lifecycle overrides are empty, so resuming never reruns the start-up checks in the
        /// constructor.
        /// </summary>
        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
