/*
 * Holds a saved calculation record as plain strings, and provides a page that asks for a title and
 * stores the given denomination string and total under it. The Save handler refuses an empty title
 * and the reserved title 'Additional values', and reports a failure when DATABASE.SaveCalcRecord
 * returns Constants.ErrorUpdating. On success it may show an interstitial ad, then takes the page
 * off the navigation stack. Banners depend on the App flags: one LorraRo or Google banner inside
 * the scroll content, plus a Google banner below the scroll view.
 */
using System;
using Globals;
using Xamarin.Forms;

namespace CashCalC_Plus
{
    /// <summary>
    /// Every property, including ID, Amount and SavedDateTime, is a string, and nothing here
    /// converts or checks the values.
    /// </summary>
    public class SavedListModel
	{
		public SavedListModel ()
		{
		}

		public string ID { get; set; }

		public string Title { get; set; }

		public string DenoList { get; set; }

		public string Amount { get; set; }

		public string SavedDateTime { get; set; }
	}

    public class SaveCalculation : ContentPage
    {
        IAdInterstitial adInterstitial;

        /// <summary>
        /// The Save handler captures denoString and TotalAmount and passes them unchanged to
        /// DATABASE.SaveCalcRecord along with the entered title.
        /// </summary>
        public SaveCalculation(string denoString, Int64 TotalAmount)
        {
            Title = "Save Calculation";
			
            var nameLabel = new Label
            {
                Text = "Please enter a title to save calcualtion:",
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 40,
                Margin = new Thickness(10),
                FontSize = 25
            };

            var name = new Entry()
            {   
                Keyboard = Keyboard.Text,
                Margin = new Thickness(10)
            };

            var saveButton = new Button
			{
				Text = "Save",
				Image = "save_records.png",
				HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.LightSalmon,
                CornerRadius = 30,
                FontSize = 20
            };

            saveButton.Clicked += async (sender, args) =>
            {
                // Both null and empty titles are caught here, but a title made only of spaces
                // passes.
                if (String.IsNullOrEmpty(name.Text))
                {
                    await DisplayAlert("Information", "No title was entered, please enter a title", "Ok");
                    name.Focus();
                }
                else if (name.Text == "Additional values")
                {
                    // The title is refused only on an exact, case-sensitive match, so 'additional
                    // values' is accepted.
                    await DisplayAlert("Information", "Title cannot be 'Additional values', please enter another one", "Ok");
                    name.Focus();
                }
                else if (DATABASE.SaveCalcRecord(denoString, name.Text, TotalAmount) == Constants.ErrorUpdating)
                {
                    
                    // The page stays open on this path, so the user can try again with another
                    // title.
                    await DisplayAlert("Information", "A record could not be saved, please try again with a different title", "Ok");
                }
                else
                {
                    if (App.GoogleADEnabled)
                    {
                        // The interstitial is fetched as a global instance on every successful
                        // save and kept in the adInterstitial field.
                        adInterstitial = DependencyService.Get<IAdInterstitial>(DependencyFetchTarget.GlobalInstance);
                        adInterstitial.ShowAd();
                    }
                    
                    Navigation.RemovePage(this);
                }
            };

            var buttongrid = new StackLayout
            {
                Children =
                {
                    nameLabel,
                    name,
                    saveButton,
                }
            };

           
            // At most one banner goes into the scroll content, and LorraRo wins when both flags
            // are on.
            if (App.LorraRoADEnabled)
            {
                LorraRoAdsManager adBanner = new LorraRoAdsManager();
                StackLayout LorraRoAssetLayout = new StackLayout { HeightRequest = 50, VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.Fill, BackgroundColor = Color.Transparent };
                LorraRoAssetLayout.Children.Add(adBanner.GetControl());
                // The LorraRo control sits in a holder 50 units high, and the ad is requested once
                // the control is in the holder.
                adBanner.RetrieveAd();
                buttongrid.Children.Add(LorraRoAssetLayout);
            }
            else if (App.GoogleADEnabled)
            {
                var adBanner = new AdBanner
                {
                    Size = AdBanner.Sizes.Standardbanner
                };

                buttongrid.Children.Add(adBanner);
            }

            var scroll = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = buttongrid
            };

            var safearealayout = new StackLayout
            {
                Children = { scroll }
            };

            // This check is separate from the one above. With Google ads on and LorraRo off, the
            // page shows two Google banners: one in the scroll content and one here.
            if (App.GoogleADEnabled)
            {
                // EndAndExpand pushes this banner to the end of the outer stack, under the scroll
                // view.
                var adBanner = new AdBanner
                {
                    Size = AdBanner.Sizes.Standardbanner,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };

                safearealayout.Children.Add(adBanner);
            }

            Content = safearealayout;


            // The page has no width before layout, so the screen's width is used.
            saveButton.WidthRequest = Convert.ToInt32(Device.Info.ScaledScreenSize.Width * 0.80);

            BackgroundImage = "backgrounds.png";
        }
    }
}
