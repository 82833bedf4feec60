using System;
using Xamarin.Forms;

namespace CashCalC_Plus
{
    /// <summary>
    /// First-run greeting; its button leads on to the terms page.
    /// </summary>
    public class WelCome : ContentPage
    {
        public WelCome()
        {
            Title = "Welcome";
            BackgroundColor = Color.AliceBlue;

            var welcomeLbl = new Label
            {
                Text = "Welcome to CashCalC Plus!\nCount your cash by denomination, tally it with your system balance, and save your tallies.",
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(20),
                FontSize = 20
            };

            var startBtn = new Button
            {
                Text = "Get started",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.LightSalmon,
                CornerRadius = 15,
                FontSize = 20
            };

            // Push the terms first, then remove this page, as the other pages do.
            startBtn.Clicked += async (sender, e) =>
            {
                await Navigation.PushAsync(new UserLicence());
                Navigation.RemovePage(this);
            };

            Content = new StackLayout { Children = { welcomeLbl, startBtn } };
        }
    }
}
