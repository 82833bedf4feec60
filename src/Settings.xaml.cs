/*
 * Builds a settings page where the user picks a home country, turns the denomination tally on or
 * off, and then goes on to DenoSettings. The country and tally values are written to DATABASE as
 * soon as the controls change, not when the button is pressed. On first run, the navigation bar is
 * hidden, the button reads 'Set standard denominations', and the flag is passed on to
 * DenoSettings. The picker is filled from CountryDetails and opens on the stored country, falling
 * back to MALAYSIA, which is then saved. An ad banner may be added below the controls, depending
 * on the App ad flags.
 */
using System;
using Xamarin.Forms;

using Xamarin.Forms.Xaml;

namespace CashCalC_Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class Settings : ContentPage
    {
        /// <summary>
        /// IsFirstRun defaults to false, so callers that leave it out get the navigation bar and
        /// the 'Proceed to Denomination Settings' text.
        /// </summary>
        public Settings(bool IsFirstRun = false)
        {

            if (IsFirstRun)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }

            BackgroundColor = Color.AliceBlue;

            Title = "Settings";

            var welcomeLbl = new Label
            {
                Margin = new Thickness(10,15,10,5),
                Text = "Please select your home country:",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.Center
            };

            var cPicker = new Picker
            {
                Margin = new Thickness(10,5,10,10),
                Title = "(SELECT COUNTRY)",
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var OK_Btn = new Button
            {
                Text = "Proceed to Denomination Settings",
                Margin = new Thickness(10,15,10,15),
                Image = "forward.png",
                VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.LightSalmon,
                CornerRadius = 30,
                FontSize = 20
            };

            if (IsFirstRun)
            {
                OK_Btn.Text = "Set standard denominations";
            }

            OK_Btn.Clicked += async (sender, args) =>
            {
                // The warning appears only when at least one denomination record exists; with zero
                // records the page moves straight on.
                if (DATABASE.GetDenoRecordCount() > 0)
                {
                    // DisplayAlert returns true for 'Ok' and false for 'Home'. On 'Home', nothing
                    // navigates and this page stays open.
                    bool answer = await DisplayAlert("Information", "If you do not save any denomination, standard denominations for this country will be applied.", "Ok", "Home");

                    if (answer)
                    {
                        // DenoSettings is pushed first and this page is removed afterwards, so
                        // going back from DenoSettings skips Settings.
                        await Navigation.PushAsync(new DenoSettings(IsFirstRun));

                        Navigation.RemovePage(this);
                    }

                }
                else
                {
                    await Navigation.PushAsync(new DenoSettings(IsFirstRun));

                    Navigation.RemovePage(this);
                }
            };

            // Picker items keep the order returned by getCountryList.
            String[] countryList = new CountryDetails().getCountryList();

            foreach (String country in countryList)
            {
                cPicker.Items.Add(country);
            }

            string countryName = DATABASE.GetCountryName();

            // A null or empty stored name means no country has been saved yet.
            if (string.IsNullOrEmpty(countryName))
            {  //Set to Malaysia by default
                // The default is saved right away, so later reads of the country name find a value
                // even if the user never opens the picker.
                cPicker.SelectedItem = "MALAYSIA";
                DATABASE.SaveCountryname("MALAYSIA");
            }
            else
            {
                // If the stored name is not among the picker items, the picker shows no selection.
                cPicker.SelectedItem = countryName;
            }


            // The handler is attached only after the initial selection, so setting SelectedItem
            // above does not trigger a second save.
            cPicker.SelectedIndexChanged += (sender, args) =>
            {
                // An index of -1 means nothing is selected, and in that case nothing is written.
                if (cPicker.SelectedIndex != -1)
                {
                    DATABASE.SaveCountryname(cPicker.Items[cPicker.SelectedIndex]);
                }
            };

            var OnOff_Btn = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(10,5,10,7)
            };

            Switch Onswitch = new Switch
            {
                HorizontalOptions = LayoutOptions.Center
            };

            // The switch starts from the stored tally setting.
            if (DATABASE.IsCashTallyEnabled())
            {
                Onswitch.IsToggled = true;
            }
            else
            {
                Onswitch.IsToggled = false;
            }

            // The handler is attached after IsToggled is set, so only user changes reach DATABASE;
            // e.Value is the new on or off state.
            Onswitch.Toggled += (object sender, ToggledEventArgs e) =>
           {
               DATABASE.UpdateCashTally(e.Value);
           };

            var LabelOnswitch = new Label
            {
                Text = "Enable Denomination Tally",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };

            OnOff_Btn.Children.Add(Onswitch);
            OnOff_Btn.Children.Add(LabelOnswitch);

            var stack = new StackLayout
            {
                Children =
                    {
                          welcomeLbl,
                          cPicker,
                          OnOff_Btn,
                          OK_Btn,
                    }
            };

            // A LorraRo banner is preferred; a Google banner is added only when LorraRo is off and
            // Google is on.
            if (App.LorraRoADEnabled)
            {
                LorraRoAdsManager adBanner = new LorraRoAdsManager();
                StackLayout LorraRoAssetLayout = new StackLayout { HeightRequest = 50, VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.Fill, BackgroundColor = Color.Transparent };
                LorraRoAssetLayout.Children.Add(adBanner.GetControl());
                stack.Children.Add(LorraRoAssetLayout);
                // Here the holder is already in the stack when the ad is requested.
                adBanner.RetrieveAd();
            }
            else if (App.GoogleADEnabled)
            {
                var adBanner = new AdBanner
                {
                    Size = AdBanner.Sizes.Standardbanner
                };

                stack.Children.Add(adBanner);
            }

            var scroll = new ScrollView
            {
                Content = stack
            };

            Content = scroll;

            Title = "Settings";

            BackgroundImage = "backgrounds.png";
			
        }
    }
}
