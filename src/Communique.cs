using System;
using Xamarin.Forms;

namespace CashCalC_Plus
{
	/// <summary>
	/// Shows the online news feed with a progress bar on top and an optional ad banner at the
	/// bottom. Links to the maker's site are opened outside the app once the first page has loaded.
	/// </summary>
	public class Communique : ContentPage
	{
		ProgressBar pb;
		/// <summary>
		/// Stays false until the first navigation finishes, so the initial feed load is never
		/// intercepted.
		/// </summary>
		bool isopenned;
		public Communique()
		{
			Title = "Communique";

			var d = new DeviceInformation();
			// When offline, the constructor returns before building anything, so Content stays
			// unset and pb stays null.
			if (!d.IsConnected())
			{
				_ = DisplayAlert("No Internet", "Please connect to the internet and retry", "Ok");
				return;
			}
			string url = "https://news.appmaker.example/";
			// The device id and product id go in the query string so the feed can respond per
			// device and per app.
			url += "?id=" + d.GetDeviceID();
			url += "&app=" + App.GetProductID();
			var webView = new WebView()
			{
				Source = url,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			pb = new ProgressBar
			{
				Progress = 0
			};

			webView.Navigating += Wv_Navigating;
			webView.Navigated += Wv_Completed;

			var layout = new StackLayout() { Orientation = StackOrientation.Vertical };
			layout.Children.Add(pb);
			layout.Children.Add(webView);

			if (App.GoogleADEnabled)
			{
				var ab = new AdBanner()
				{
					Size = AdBanner.Sizes.Standardbanner,
					VerticalOptions = LayoutOptions.End
				};
				layout.Children.Add(ab);
			}
			Content = layout;
		}

		protected async override void OnAppearing()
		{
			base.OnAppearing();
			// pb is null when the constructor returned early for lack of a connection.
			if (pb != null)
				_ = await pb.ProgressTo(1, 1000, Easing.CubicIn);
		}

		void Wv_Navigating(object ss, WebNavigatingEventArgs ee)
		{
			if (!isopenned)
			{
				if (pb.IsVisible == false)
				{
					pb.IsVisible = true;
				}
			}
			// During the first load only the progress bar is shown; nothing is redirected.
			if (!isopenned) return;

			if (ee.Url.StartsWith("https://www.appmaker.example/") || ee.Url.StartsWith("http://www.appmaker.example/"))
			{
				try
				{
					Device.OpenUri(new Uri(ee.Url));
				}
				catch (Exception) { }
				// The navigation is cancelled even if opening the link fails, so the maker's pages
				// never load inside the WebView.
				ee.Cancel = true;
			}
		}
		void Wv_Completed(object ss, WebNavigatedEventArgs ee)
		{
			pb.IsVisible = false;
			isopenned = true;
		}
	}
}
