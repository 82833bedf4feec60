/*
 * Builds a scrolling page with a tappable logo image, a fixed contribution message and an optional
 * ad control. The stored user country, upper-cased and compared with INDIA, picks both the image
 * file and the web address the logo opens. The image is chosen once when the page is built, but
 * the tap handler reads the country again on each tap. So a country changed after construction
 * alters the opened address but not the image.
 */
using System;
using Xamarin.Forms;

namespace CashCalC_Plus
{
    public class AboutLorraRoTab : ContentPage
    {
        public AboutLorraRoTab()
        {
            this.Title = "Bluefield Info";
            StackLayout stack_AboutLorraRoTab = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center
            };

            // Aspect.Fill stretches the image to its requested width without keeping its
            // proportions.
            Image image_AppIcon_AboutTab = new Image
            {
                Aspect = Aspect.Fill,
                WidthRequest = 172,
                Margin = 180
            };

            // Any other country name, or a differently spelled one, gets the basic image.
            if (DATABASE.GetUserCountryName().ToUpper() == "INDIA")
            {
                image_AppIcon_AboutTab.Source = "web_hi_res_512.png";
            }
            else
            {
                image_AppIcon_AboutTab.Source = "web_hi_res_512basic.png";
            }

            TapGestureRecognizer princeStar_AppIcon_AboutTab = new TapGestureRecognizer();
            // The handler re-reads the country on every tap instead of reusing the choice made for
            // the image.
            princeStar_AppIcon_AboutTab.Tapped += (s, e) =>
            {
                if (DATABASE.GetUserCountryName().ToUpper() == "INDIA")
                {
                    Device.OpenUri(new Uri("http://www.bluefield-labs.example"));
                }
                else
                {
                    Device.OpenUri(new Uri("http://www.bluefield-labs-global.example"));
                }
            };
            image_AppIcon_AboutTab.GestureRecognizers.Add(princeStar_AppIcon_AboutTab);

            Label label_popup_AboutTab = new Label()
            {
                Margin = 188,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 200,
            };

            // Lines are joined with CRLF breaks, and the last appended line tells the user that
            // the logo above can be tapped.
            label_popup_AboutTab.Text = "If You Want To Contribute To this Project, You Could in following ways" +
                                        "\r\n\r\nI. Provide your valuable suggestions & Feedbacks, whenever you face any trouble or uncomfortable zone" +
                                        "\r\n\r\nII. Provide Data & Scripts creating bridge between databases with these app";

            label_popup_AboutTab.Text += "\r\nfor one time, and be the part of us forever...";

            label_popup_AboutTab.Text += "\r\n\r\nTap Bluefield logo to view company profile";

            stack_AboutLorraRoTab.Children.Add(image_AppIcon_AboutTab);
            stack_AboutLorraRoTab.Children.Add(label_popup_AboutTab);

            // App.LorraRoADEnabled is checked before App.GoogleADEnabled, so only one ad control
            // is added even if both flags are set.
            if (App.LorraRoADEnabled)
            {
                LorraRoAdsManager prinnceAds_AboutLorraRoTab = new LorraRoAdsManager();
                StackLayout stackAds = new StackLayout
                {
                    HeightRequest = 216,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.Fill,
                    BackgroundColor = Color.Transparent
                };
                stackAds.Children.Add(prinnceAds_AboutLorraRoTab.GetControl());
                stack_AboutLorraRoTab.Children.Add(stackAds);
                prinnceAds_AboutLorraRoTab.RetrieveAd();
            }
            else if (App.GoogleADEnabled)
            {
                AdBanner ads_AboutLorraRoTab = new AdBanner();
                ads_AboutLorraRoTab.Size = AdBanner.Sizes.SmartBannerPortrait;
                stack_AboutLorraRoTab.Children.Add(ads_AboutLorraRoTab);
            }

            ScrollView scrollView_AboutLorraRoTab = new ScrollView();
            scrollView_AboutLorraRoTab.Content = stack_AboutLorraRoTab;
            this.Content = scrollView_AboutLorraRoTab;

            this.BackgroundImage = "bg_menu";
        }
    }
}
