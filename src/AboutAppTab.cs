/*
 * Builds a scrolling page with a centred icon, a long fixed description and a tappable web-address
 * label, then may add one ad control. Everything is created in the constructor, and the page keeps
 * no fields or state afterwards. The ad branch reads App.LorraRoADEnabled before
 * App.GoogleADEnabled, so at most one ad control is added, and none is added when both flags are
 * false.
 */
using System;
using Android.Content.Res;
using SQLite;
using Xamarin.Forms;

namespace CashCalC_Plus
{
    public class AboutAppTab : ContentPage
    {
        public AboutAppTab()
        {
            this.Title = "Compony Info";
            // Centring the stack horizontally keeps the icon, text and link as one centred column
            // inside the scroll view.
            StackLayout stack_AboutAppTab = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center
            };

            // The icon is looked up by the resource name given as Source, and AspectFit keeps its
            // proportions inside the requested height.
            Image image_AppIcon_AboutAppTab = new Image
            {
                Aspect = Aspect.AspectFit,
                Source = "icon",
                HeightRequest = 200,
                Margin = 30
            };

            Label label_AppIcon_AboutAppTab = new Label
            {
                Margin = 30,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 30,
            };

            // The text is built by appending lines with CRLF breaks, and a doubled break leaves an
            // empty line between sections.
            label_AppIcon_AboutAppTab.Text = "#Bluefield Labs#";
            label_AppIcon_AboutAppTab.Text += "\r\nSolutions for all your mobile needs. Be it Business or Amusement.";

            label_AppIcon_AboutAppTab.Text += "\r\n\r\nBusiness Apps:\r\nCashCalC Plus - The legend in Cash Calculator Apps";
            label_AppIcon_AboutAppTab.Text += "\r\nVyapar Gain - The finest of all Billing & Accounting Apps";
            label_AppIcon_AboutAppTab.Text += "\r\nBill Book - The ready made solution for all your Managements";
            label_AppIcon_AboutAppTab.Text += "\r\nStock Mate - The most effective complete stock maintainance solution";
            label_AppIcon_AboutAppTab.Text += "\r\nMatches Mate - The revolution in Cricket Strategies";
            label_AppIcon_AboutAppTab.Text += "\r\n\r\nAmusement Apps:";
            label_AppIcon_AboutAppTab.Text += "\r\n(MasMal) Matka Mobile Results - Fastest & Accurate Matka Results";
            label_AppIcon_AboutAppTab.Text += "\r\nSkyTube - Endless Entertainment at your phone";
            label_AppIcon_AboutAppTab.Text += "\r\nSkyMovies - A great collection of english movies";
            label_AppIcon_AboutAppTab.Text += "\r\nSkyNow - The Console to more Games";
            label_AppIcon_AboutAppTab.Text += "\r\n\r\n#Open#Horizon#";
            label_AppIcon_AboutAppTab.Text += "\r\nOpen Horizon is an initiation by #Bluefield to bring out" +
                                              "\r\nour products to every corners of India. Only upcoming IT qualified students," +
                                              "\r\n are involved in this project.";

            Label label_WebSite_AboutAppTab = new Label()
            {
                Text = "www.bluefield-labs.example",
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
            };
            TapGestureRecognizer tap_WebSite_AboutAppTab = new TapGestureRecognizer();
            // Only the web-address label gets this tap handler, so tapping the icon or the
            // description does nothing; the handler passes the address to the system through
            // Device.OpenUri.
            tap_WebSite_AboutAppTab.Tapped += (s, e) =>
            {
                Device.OpenUri(new Uri("http://www.bluefield-labs.example"));
            };
            label_WebSite_AboutAppTab.GestureRecognizers.Add(tap_WebSite_AboutAppTab);

            // Children stack in the order they are added, so the icon sits above the text and the
            // link, and any ad added below comes last.
            stack_AboutAppTab.Children.Add(image_AppIcon_AboutAppTab);
            stack_AboutAppTab.Children.Add(label_AppIcon_AboutAppTab);
            stack_AboutAppTab.Children.Add(label_WebSite_AboutAppTab);

            if (App.LorraRoADEnabled)
            {
                // RetrieveAd is called only after the manager's control has been placed in the
                // fixed-height wrapper and that wrapper has been added to the page stack.
                LorraRoAdsManager prinnceAds_AboutAppTab = new LorraRoAdsManager();
                StackLayout stackAds = new StackLayout { HeightRequest = 48, VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.Fill, BackgroundColor = Color.Transparent };
                stackAds.Children.Add(prinnceAds_AboutAppTab.GetControl());
                stack_AboutAppTab.Children.Add(stackAds);
                prinnceAds_AboutAppTab.RetrieveAd();
            }
            else if (App.GoogleADEnabled)
            {
                // The smart portrait size is set before the banner joins the layout.
                AdBanner ads_AboutAppTab = new AdBanner();
                ads_AboutAppTab.Size = AdBanner.Sizes.SmartBannerPortrait;
                stack_AboutAppTab.Children.Add(ads_AboutAppTab);
            }

            // The scroll view lets the long text scroll on small screens.
            ScrollView scrollView_AboutAppTab = new ScrollView();
            scrollView_AboutAppTab.Content = stack_AboutAppTab;
            this.Content = scrollView_AboutAppTab;

            this.BackgroundImage = "bg_menu";
        }
    }
}
