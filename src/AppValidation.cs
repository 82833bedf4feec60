/*
 * Builds two Xamarin.Forms pages: a device-validation prompt and an expired-version notice. The
 * validation page either shows Validate and Later buttons or, when constructed with
 * validateCommand true, runs ValidatefromServer in the background with no UI. ValidatefromServer
 * sends a thirteen-item list through ClientLorraRo.AppComAsync, reads the reply by position, and
 * records success or failure, expiry, version and ad settings through DATABASE. In interactive
 * mode it narrates progress on validationText and, on success, replaces itself with
 * MasterDetailedCalc on the navigation stack.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace CashCalC_Plus
{
public class AppValidation : ContentPage
{
	Button Validate;
	Button Postpone;
	Label validationText;
	/// <summary>
	/// validateCommand selects headless mode: when true no controls are built, so Validate,
	/// Postpone and validationText stay null and ValidatefromServer must also be called with true.
	/// </summary>
	public AppValidation(bool validateCommand=false)
	{
			Title = "CashCalc Plus";
			var MistakenUserImage = new Image
			{
				Aspect = Aspect.Fill,
				Source = "QueryBadge.png",
				HeightRequest = 350,
				Margin = new Thickness(0)
			};
			if (!validateCommand)
			{
			validationText = new Label
			{
			   Margin =  new Thickness(50,10),
				HorizontalTextAlignment = TextAlignment.Start,
			   FontSize= 20
			};

				var ControlLayout = new StackLayout
				{
				   Orientation= StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.CenterAndExpand
				};

			Validate = new Button
			{
				Text = "Validate",
				HorizontalOptions = LayoutOptions.StartAndExpand,
				BackgroundColor = Color.LightSalmon,
				CornerRadius = 10
			};
			Postpone = new Button
			{
				Text = "Later",
				HorizontalOptions = LayoutOptions.StartAndExpand,
				BackgroundColor = Color.LightSalmon,
				CornerRadius = 10
			};
				ControlLayout.Children.Add(Validate);
				ControlLayout.Children.Add(Postpone);

				// Compares elapsed days since the last stored server contact with 15, using
				// fractional days; for example 20.3 days passes and 14.9 does not.
				if((System.DateTime.Now-DATABASE.GetLastSerVerCommunicatedOn()).TotalDays>=Int32.Parse("15"))
			    {
					Postpone.IsEnabled = true;
				}

				validationText.Text = "Device not verified!\n";
				validationText.Text += "Implications for not validating the device\n" +
					"-Missing out on latest updates and security patches.\n" +
					"-Eventual unsupported app.\n";


				var stackLayout = new StackLayout
				{

					Children = {
					  MistakenUserImage, validationText, ControlLayout,
					  new Label{HeightRequest=100 }
					}
				};

				var contentScrollView = new ScrollView
				{
					Content = stackLayout
				};

				Content = contentScrollView;
			    BackgroundColor = Color.MistyRose;




				Validate.Clicked += async (object sender, EventArgs args) =>
				{
					await ValidatefromServer(false);
				};

				// Later skips validation: it pushes the calculator page first and then removes
				// this page, so Back cannot return to the prompt.
				Postpone.Clicked += async (object sender, EventArgs args) =>
				{
					await Navigation.PushAsync(new MasterDetailedCalc(), true);
					Navigation.RemovePage(this);
					
				};
			}
			if (validateCommand == true)
			{
				// Starts validation on a thread-pool task without awaiting it; the constructor
				// never uses the returned string.
				var validationResult = Task.Run(() => ValidatefromServer(true));
			
			}

		}

		public async Task<string> ValidatefromServer(bool validateCommand=false)
		{
			// outData ends up as the text of reply element 16, or "exception" when any step
			// throws, including bad indices and parse failures.
			string outData = "";
			try
			{
				var deviceInfo = new DeviceInformation();

				if (!validateCommand)
				{
					this.Validate.IsVisible = false;
					this.Postpone.IsVisible = false;
				}
				if (!validateCommand)
				{
					validationText.FontAttributes = FontAttributes.Bold;
					validationText.FontSize = 20;
					validationText.Text = "Verifying device...";
					await Task.Delay(TimeSpan.FromSeconds(1.5));

					validationText.Text += "Product :" + App.GetProductID().ToUpper() + "\n";
					validationText.Text += "Version :" + deviceInfo.GetAppVersion() + "\n";
					validationText.Text += "OS :" + deviceInfo.GetDeviceOSVersion() + "\n";
					validationText.Text += "Device :" + deviceInfo.GetDeviceModel() + "\n";

				}
				if (!validateCommand)
				{
					// The connectivity check runs only in interactive mode; when offline it
					// restores both buttons so the user can retry or postpone, records a failed
					// contact and returns an empty string.
					if (deviceInfo.IsConnectedasync().Result == false)
						{
							validationText.Text = "No internet connection.!\n";
							validationText.Text +="app will exit."+ "\n";
							validationText.Text += "Connect to internet??\n";
							validationText.Text += "device verification Later??\n";

							this.Validate.IsVisible = true;
							this.Postpone.IsVisible = true;

							var r1 = DATABASE.UpdateServerCommunicationFailed();
							return "";
						}
				validationText.Text += "Thanks for connecting Internet...";

				await Task.Delay(TimeSpan.FromMilliseconds(250));
				
				validationText.Text = "Communicating server...";

				}

				var sq1 = DATABASE.UpdateLocationAddress();

				var pss = new ClientLorraRo();
				// Positions matter: the list is sent as built, with null in slots 1 and 8, and the
				// reply replaces it, so the same variable is read by index afterwards.
				var idetails = new System.Collections.Generic.List<string>();
				idetails.Add(deviceInfo.GetDeviceID());
				idetails.Add(null);
				idetails.Add(App.GetProductID());
				idetails.Add(deviceInfo.GetAppBuild());
				idetails.Add("1.0");
				idetails.Add("1.0");
				idetails.Add("Android");
				idetails.Add(deviceInfo.GetDeviceModel());
				idetails.Add(null);
				idetails.Add(DATABASE.GetUserCountryName());
				idetails.Add(DATABASE.GetUserRegionName());
				idetails.Add(DATABASE.GetUserCityName());
				idetails.Add(DATABASE.GetUserZipCode());


				idetails = await pss.AppComAsync(idetails);
				// A reply whose element 2 is "Suspend" causes one server switch and a single
				// retry, which resends the reply list rather than the original request.
				if (idetails[Int32.Parse("2")] == "Suspend")
				{
					pss.switchServer();
					idetails = await pss.AppComAsync(idetails);
				}
				// Only element 9 equal to "OK" counts as success; any other value records a failed
				// contact.
				if (idetails[9] == "OK")
				{

					if (!validateCommand)
					{
						validationText.Text = "Server Communicated!...";
						this.BackgroundColor = Color.LightGreen;
					}
					var s3 = DATABASE.UpdateServerCommunicated();
					// An empty element 7 falls back to a fixed expiry; otherwise it is parsed with
					// Convert.ToDateTime, which throws on malformed text and ends in the catch.
					if (!String.IsNullOrEmpty(idetails[Int32.Parse("7")]))
					{
						var s4 = DATABASE.UpdateExpiryDate(Convert.ToDateTime(idetails[7]));
					}
					else
					{
						var s4 = DATABASE.UpdateExpiryDate(new DateTime(2019, 12, 30, 12, 0, 0));
					}

					var s5 = DATABASE.UpdateInstalledVersion();
					// Elements 12 to 14 are numeric strings turned into flags: "0" becomes false
					// and any other integer, such as "1" or "2", becomes true.
					var s6 = DATABASE.UpdateLatestVersionName(idetails[11],
					Convert.ToBoolean(Convert.ToInt32(idetails[12])));

					var ads = DATABASE.UpdateAdv(Convert.ToBoolean(Convert.ToInt32(idetails[13])),
												 Convert.ToBoolean(Convert.ToInt32(idetails[14])),
												 Convert.ToDateTime(idetails[15]));

					if (!validateCommand)
					{
						await Task.Delay(2000);
						// The push is not awaited; RemovePage then drops this page from the stack
						// beneath the calculator.
						var push = Navigation.PushAsync(new MasterDetailedCalc(), true);
						Navigation.RemovePage(this);
					}

				}
				else
				{
					var r1 = DATABASE.UpdateServerCommunicationFailed();
					if (!validateCommand)
					{
						validationText.Text = "Internet is too slow!\n" +
							"No Confirmation from the server.\n\n";
						// Element 3 carries the reason text, so it is shown only when the reply
						// has at least four elements.
						if (idetails.Count >= 4)
						{
							validationText.Text += "Reason: " + idetails[3];
						}


					Validate.IsVisible = true;
					Postpone.IsVisible = true;
				}
					
				}
				outData = idetails[Int32.Parse("16")].ToString();
			}
			catch(Exception e)
			{
				outData = "exception";
			}
			return outData;
		}
	}

/// <summary>
/// Dead-end page without a navigation bar telling the user to install the latest version.
/// </summary>
public class AppVersionExpired : ContentPage
{
	public AppVersionExpired()
	{
		NavigationPage.SetHasNavigationBar(this, false);
			var ExpiredStackLayout = new StackLayout { BackgroundColor = Color.WhiteSmoke };

			var WrongfulUserImage = new Image
			{
				Aspect = Aspect.Fill,
				Source = "QueryBadge.png",
				HeightRequest = 400,
				Margin = new Thickness(0)
			};

			var VersionAlartLabel = new Label
			{
				Text =
						"Install latest version to continue " +
						"using the app. \n\n ",
				HorizontalTextAlignment = TextAlignment.Center,
				FontSize = 20,
				TextColor = Color.Red
			};

			var Instructions = new Button
			{
				Text = "Tap here for instructions!",
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				BackgroundColor = Color.LightSalmon,
				CornerRadius = 10,
				FontSize = 18
			};

			// Opens the store link, then tries to close the app through the platform
			// ICloseApplication service; a missing or failing service is swallowed and the app
			// stays open.
			Instructions.Clicked += (s, e) =>
			{
				Device.OpenUri(new Uri(App.GetStoreURL()));
				try
				 {
					DependencyService.Get<ICloseApplication>().closeApplication();
				}
				catch
				{
				}

			};

			ExpiredStackLayout.Children.Add(WrongfulUserImage);
			ExpiredStackLayout.Children.Add(new Label { HeightRequest=50});
			ExpiredStackLayout.Children.Add(VersionAlartLabel);
			ExpiredStackLayout.Children.Add(Instructions);

			// The ad area is added only when the database reports ads enabled; the control is
			// placed in the layout before RetrieveAd requests content.
			if (DATABASE.IsAmazonAdsEnabled())
			{
				var ads = new LorraRoAdsManager();
				var adLayout = new StackLayout
				{
					HeightRequest = 210,
					VerticalOptions = LayoutOptions.StartAndExpand,
					HorizontalOptions = LayoutOptions.Fill,
					BackgroundColor = Color.Transparent,
				};
				adLayout.Children.Add(ads.GetControl());
				ExpiredStackLayout.Children.Add(adLayout);
				ads.RetrieveAd();
			}

			Content = new ScrollView
			{
				Content = ExpiredStackLayout,
			};
	}
}
}
