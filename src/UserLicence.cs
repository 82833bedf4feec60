/*
 * Shows the terms and conditions in a WebView above agree and disagree buttons, with a progress
 * bar that disappears once the page has loaded. Agreeing replaces this page with Settings(true),
 * while disagreeing opens an external terms page in the browser and leaves the user here.
 */
using System;
using Xamarin.Forms;

namespace CashCalC_Plus
{
   internal sealed class UserLicence: ContentPage
    {
        ProgressBar pb;
        public UserLicence()
        {
            NavigationPage.SetHasNavigationBar(this, true);
            // Picks a local HTML file by language: an App.language of en gives
            // terms_and_conditions_en.html.
            string url = @"terms_and_conditions_"+App.language+".html";
            var webpage = new WebView();
            webpage.Source = url;
            webpage.VerticalOptions = LayoutOptions.FillAndExpand;
            pb = new ProgressBar();
            // The bar is set once and never advanced; it only marks loading until
            // OnWebPageNavigated hides it.
            pb.Progress = 100;
            webpage.Navigated += OnWebPageNavigated;
            Label lbl = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "Terms and conditions",
                TextColor = Color.Blue,
                FontSize = 12
            };
            StackLayout stackLayout = new StackLayout();
            stackLayout.Orientation = StackOrientation.Vertical;
            stackLayout.Children.Add(lbl);
            stackLayout.Children.Add(pb);
            stackLayout.Children.Add(webpage);
            StackLayout stackLayout2 = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            var bt_i_accept = new Button
            {
                Text = "I agree with the terms and conditions",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = Color.LightGreen,
                CornerRadius = 20
            };
            var bt_i_decline = new Button
            {
                Text = "I disagree with the terms and conditions",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = Color.MistyRose,
                CornerRadius = 20
            };
            stackLayout2.Children.Add(bt_i_accept);
            // An empty label with a fixed width serves as a 16-unit gap between the two buttons.
            stackLayout2.Children.Add(new Label
            {
                WidthRequest = 16
            });
            stackLayout2.Children.Add(bt_i_decline);
            stackLayout.Children.Add(stackLayout2);
            Content = stackLayout;
            BackgroundImage = "LiquidAlpha75";
           
            // Pushing Settings first and then removing this page keeps the terms page out of the
            // back stack, so going back from Settings skips it.
            bt_i_accept.Clicked += async (sender,e) =>
            {
                await Navigation.PushAsync(new Settings(true), false);
                Navigation.RemovePage(this);
            };
            // Declining opens the terms page in the external browser without navigating away, so
            // the user can still agree afterwards.
            bt_i_decline.Clicked += (sender, e) =>
            {
                Device.OpenUri(new Uri(@"http://www.appmaker.example/terms-privacy.html"));
            };
            
        }

        /// <summary>
        /// Navigated fires after each navigation, whether it succeeded or failed, so the bar is
        /// hidden either way.
        /// </summary>
        private void OnWebPageNavigated(object ss, WebNavigatedEventArgs ee)
        {
                pb.IsVisible = false;
        }

       
    }

}
