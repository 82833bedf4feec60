/*
 * Builds a page that reports the app version, device details, network state, when a movable ad
 * starts, and what the server stored about versions. Device details come from one
 * DeviceInformation object, and the rest comes from static DATABASE reads made while the
 * constructor runs. The text is therefore a snapshot and does not refresh while the page stays
 * open. When the device is connected, the constructor waits for AppValidation to be built before
 * it rebuilds the version line from the database.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CashCalC_Plus
{
    public class AboutInfoTab : ContentPage
    {
        public AboutInfoTab()
        {
            this.Title = "System Info";

            DeviceInformation device_AboutInfoTab = new DeviceInformation();
            StackLayout stack_AboutInfoTab = new StackLayout();
            Label label_Info_AboutInfoTab = new Label
            {
                Margin = 60,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 72,
            };
            Label label_Details_AboutInfoTab = new Label
            {
                Margin = 80,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 92,
            };

            label_Info_AboutInfoTab.Text = "App Version : " + device_AboutInfoTab.GetAppVersion();

            label_Details_AboutInfoTab.Text = "Device Details";
            label_Details_AboutInfoTab.Text += "\r\n--------------------";
            label_Details_AboutInfoTab.Text += "\r\n" + device_AboutInfoTab.GetDeviceModel();
            label_Details_AboutInfoTab.Text += "\r\n" + device_AboutInfoTab.GetDeviceManufacturer();
            label_Details_AboutInfoTab.Text += "\r\nOS Version : " + device_AboutInfoTab.GetDeviceOSVersion();
            // IsConnected is read here for the displayed text and read again below to decide on
            // the version check, so the two reads can disagree.
            label_Details_AboutInfoTab.Text += "\r\nInternet Connected : " + (device_AboutInfoTab.IsConnected() ? "Yes" : "No");

            if (DATABASE.IsGoogleAdsEnabled())
            {
                // ToLocalTime puts the start moment in the same local time as DateTime.Now before
                // the two are compared and the date is displayed.
                DateTime startFrom = DATABASE.GoogleAdsStartFrom().ToLocalTime();
                // Only a start more than five minutes ahead shows its date: 10 minutes ahead gives
                // 10 > 5 and the date is shown, while 3 minutes ahead, or any time already past,
                // falls to the generic message.
                if ((startFrom - DateTime.Now).TotalMinutes > 5)
                {
                    label_Details_AboutInfoTab.Text +=
                                               "\r\nMovable AD will be enabled in : " + startFrom.ToLongDateString();
                    label_Details_AboutInfoTab.Text += " (or) after some time from now";
                }
                else
                {
                    label_Details_AboutInfoTab.Text += "\r\nMovable AD will be enabled in after 5 minutes or after closing" +
                                                       "\r\nand relaunching this app";
                }
            }

            // The version label goes above the device details because children stack in the order
            // they are added.
            stack_AboutInfoTab.Children.Add(label_Info_AboutInfoTab);
            stack_AboutInfoTab.Children.Add(label_Details_AboutInfoTab);

            // As on the other tabs, App.LorraRoADEnabled wins over App.GoogleADEnabled; here the
            // ad control gets a taller wrapper.
            if (App.LorraRoADEnabled)
            {
                LorraRoAdsManager prinnceAds_AboutInfoTab = new LorraRoAdsManager();
                StackLayout stack_Ads = new StackLayout { HeightRequest = 104, VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.Fill, BackgroundColor = Color.Transparent };
                stack_Ads.Children.Add(prinnceAds_AboutInfoTab.GetControl());
                stack_AboutInfoTab.Children.Add(stack_Ads);
                prinnceAds_AboutInfoTab.RetrieveAd();
            }
            else if (App.GoogleADEnabled)
            {
                AdBanner ads_AboutInfoTab = new AdBanner();
                ads_AboutInfoTab.Size = AdBanner.Sizes.SmartBannerPortrait;
                stack_AboutInfoTab.Children.Add(ads_AboutInfoTab);
            }

            ScrollView scrollView_AboutInfoTab = new ScrollView();
            scrollView_AboutInfoTab.Content = stack_AboutInfoTab;
            this.Content = scrollView_AboutInfoTab;

            this.BackgroundImage = "bg_menu";

            // Wait() only covers building the AppValidation, which starts the check in the
            // background and returns, so the database reads below show what the last finished
            // check stored; the "Checking" line is replaced below and never shows on screen.
            if (device_AboutInfoTab.IsConnected())
            {
                label_Info_AboutInfoTab.Text += "\r\nChecking Version Info...";
                Task.Run(() =>
                {
                    new AppValidation(true);
                }).Wait();
            }

            //Database(Server) Details
            label_Info_AboutInfoTab.Text = "App Version : " + device_AboutInfoTab.GetAppVersion();
            DateTime expiryDate = DATABASE.GetExpiryDate();
            // The expiry is measured in whole days from two fixed moments, with Convert.ToInt32
            // rounding to the nearest day and halves to even. A result of 0 from the first moment
            // or 364 from the second counts as the latest version. Any other expiry is shown as a
            // server time in dd/MMM/yyyy | hh:mm:ss tt form.
            if (Convert.ToInt32((new DateTime(2099, 12, 31, 11, 59, 59) - expiryDate).TotalDays) == 0 ||
                Convert.ToInt32((new DateTime(2098, 12, 31, 23, 59, 59) - expiryDate).TotalDays) == 364)
            {
                label_Info_AboutInfoTab.Text += "\r\nServer At : You're using latest version";
            }
            else
            {
                label_Info_AboutInfoTab.Text += "\r\nServer At : " + expiryDate.ToString("dd/MMM/yyyy | hh:mm:ss tt");
            }

            // The outdated notice names the newer version from DATABASE.NewVersionName; otherwise
            // a single up-to-date line is appended.
            if (DATABASE.IsNewVersionAvailable())
            {
                label_Info_AboutInfoTab.Text += "\r\nYour App is Outdated, " +
                                                "\r\nPlease update to App to latest Version : " + DATABASE.NewVersionName()
                                              + "\r\nJust Pull-Down to get latest version";
            }
            else
            {
                label_Info_AboutInfoTab.Text += "\r\nYour App is upto date";
            }
        }
    }
}
