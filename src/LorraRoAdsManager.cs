/*
 * Builds an ad card as a Xamarin.Forms Frame holding a title, main image, promo text, secondary
 * image and provider logo, and fills it from an ad server. RetrieveAd fetches in a background task
 * through RetrieveAdContents, which stores the reply in the string fields. It then switches to the
 * main thread and either shows the card and copies those fields into the controls with
 * UpdateContents, or hides the card. Tapping the card, title or main image opens the stored link
 * and reports the click in the background, but only once an ad id has arrived. Callers place the
 * Frame obtained from GetControl, since the frame is never attached to this View.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace CashCalC_Plus
{
    public class LorraRoAdsManager : View
    {
        /// <summary>
        /// Root of the card, built in the constructor and then shown, hidden, recoloured and tilted
        /// by the other methods.
        /// </summary>
        Frame AdFrame;

        public LorraRoAdsManager()
        {
            // Any exception here is swallowed, so fields assigned after the failure stay null; the
            // tap handler checks AdFrame for null before touching it.
            try
            {
                titleLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 10,
                    HeightRequest = 40
                };
                // (int)App.dh * 0.60 truncates dh before scaling: a dh of 812.7 becomes 812,
                // giving 487.2. Grid row 1 uses the same expression, so the image and its row get
                // the same height.
                img = new Image
                {
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.Fill,
                    Aspect = Aspect.AspectFit,
                    HeightRequest = (int)App.dh * 0.60
                };
                promo = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    TextColor = Color.Red,
                    FontSize = 12
                };
                imgothers = new Image
                {
                    WidthRequest = 40,
                    HeightRequest = 40,
                    VerticalOptions = LayoutOptions.End
                };
                adproviderLogo = new Image
                {
                    WidthRequest = 40,
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.End
                };
                // The grid has a single column. Only rows 0 and 1 get a RowDefinition (5 units,
                // then the image height), while the children in rows 2 to 4 have none of their
                // own.
                Grid AdGrid = new Grid()
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    ColumnSpacing = 0.1,
                    RowSpacing = 1.0
                };
                AdGrid.ColumnDefinitions.Add(
                    new ColumnDefinition()
                );
                AdGrid.RowDefinitions.Add(new RowDefinition()
                {
                    Height = 5
                });
                AdGrid.Children.Add(titleLabel, 0, 0);
                AdGrid.RowDefinitions.Add(new RowDefinition()
                {
                    Height = new GridLength((int)App.dh*0.60, GridUnitType.Absolute)
                });
                AdGrid.Children.Add(img, 0, 1);
                AdGrid.Children.Add(promo, 0, 2);
                AdGrid.Children.Add(imgothers, 0, 3);
                AdGrid.Children.Add(adproviderLogo, 0, 4);
                // One recognizer instance is shared by the image, the title and the frame, so a
                // tap on any of them runs the same handler.
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += OnTapGestureRecognizerTapped;
                img.GestureRecognizers.Add(tapGestureRecognizer);
                titleLabel.GestureRecognizers.Add(tapGestureRecognizer);
                AdFrame = new Frame
                {
                    BackgroundColor = Color.White,
                    Content = AdGrid,
                    Padding = 2,
                    Margin = 6,
                    CornerRadius = 8,
                    BorderColor = Color.DarkOrange
                };
                // Next(-4, 4) excludes the upper bound, so each axis tilts to a whole angle from
                // -4 to 3 degrees over one second, for example -2 on X and 3 on Y.
                Random rnd = new Random();
                AdFrame.RotateXTo(rnd.Next(-4, 4), 1000);
                AdFrame.RotateYTo(rnd.Next(-4, 4), 1000);

                AdFrame.GestureRecognizers.Add(tapGestureRecognizer);

            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns a reference to the field itself, so assigning through it replaces the AdFrame
        /// that later updates, taps and visibility changes act on.
        /// </summary>
        public ref Frame GetControl()
        {
            return ref AdFrame;
        }

        /// <summary>
        /// Writes control properties, so it must run on the main thread; RetrieveAd calls it
        /// through BeginInvokeOnMainThread after a successful fetch.
        /// </summary>
        protected void UpdateContents()
        {
            try
            {
               
                titleLabel.Text = Title;
                // A null pimage throws; the catch below then skips the remaining updates for this
                // ad. An absolute address is kept as it is.
                if (!pimage.StartsWith("ic_launcher_") && !Uri.IsWellFormedUriString(pimage, UriKind.Absolute))
                {
                    // A bare name such as banner.png becomes icon_ads_webbanner.png, while a name
                    // starting with ic_launcher_ is left unchanged.
                    pimage = "icon_ads_web" + pimage;
                }
                // An absolute address gives a web image and any other name an app image, so no
                // image aborts the rest of the update.
                img.Source = pimage;
                imgothers.Source = oimage;
                promo.Text = AdPromo;
                adproviderLogo.Source = ProviderLogoURL;
                // Each newly shown ad gets a fresh random tilt in the same -4 to 3 range as the
                // constructor.
                Random rnd = new Random();
                AdFrame.RotateXTo(rnd.Next(-4, 4), 1000);
                AdFrame.RotateYTo(rnd.Next(-4, 4), 1000);

            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Returns OK after storing the reply. Otherwise it returns the server's own status string,
        /// including TIMEOUT when the single retry also times out, or ERROR for any exception.
        /// </summary>
        protected async Task<String> RetrieveAdContents()
        {
            try
            {
                DeviceInformation device = new DeviceInformation();
                List<String> adRequest = new List<String>();
                List<String> adReply = new List<string>();
                // Request slots are positional: an empty first entry, then the device id, then the
                // user's country name.
                adRequest.Add("");
                adRequest.Add(device.GetDeviceID());
                adRequest.Add(DATABASE.GetUserCountryName());

                ClientLorraRo client = new ClientLorraRo();
                adReply = await client.GetAdAsync(adRequest);
                // A TIMEOUT switches server and retries exactly once, and the retry's reply
                // replaces the first.
                if (adReply[0] == "TIMEOUT")
                {
                    client.switchServer();
                    adReply = await client.GetAdAsync(adRequest);
                }
                // Reply slots 1 to 7 hold the link, main image, secondary image, title, promo, ad
                // id and provider logo. An empty slot keeps the previous ad's value, and an OK
                // reply with fewer than eight entries throws and ends as ERROR.
                if (adReply[0] == "OK")
                {
                    if (!string.IsNullOrEmpty(adReply[1])) linkURL = adReply[1];
                    if (!string.IsNullOrEmpty(adReply[2])) pimage = adReply[2];
                    if (!string.IsNullOrEmpty(adReply[3])) oimage = adReply[3];
                    if (!string.IsNullOrEmpty(adReply[4])) Title = adReply[4];
                    if (!string.IsNullOrEmpty(adReply[5])) AdPromo = adReply[5];
                    if (!string.IsNullOrEmpty(adReply[6])) adid = adReply[6];
                    if (!string.IsNullOrEmpty(adReply[7])) ProviderLogoURL = adReply[7];
                }
                else
                {
                    return adReply[0];
                }
                return "OK";
            }
            catch
            {
                return "ERROR";
            }
        }

        /// <summary>
        /// State from the latest OK reply, read by UpdateContents and the tap handler. adid stays
        /// empty until a reply supplies one, and taps do nothing until then.
        /// </summary>
        String Title;
        String AdPromo;
        String linkURL = "";
        String pimage;
        String oimage;
        Label titleLabel;
        Image img;
        Label promo;
        Image imgothers;
        String adid = ""; 
        Image adproviderLogo;
        String ProviderLogoURL = "";

        void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            if(adid == "")
            {
                return;
            }
            // Clearing the tilt instantly and turning the border blue mark the card as clicked;
            // RetrieveAd restores the orange border when the next ad loads.
            if (AdFrame != null)
            {
                AdFrame.RotateXTo(0, 0);
                AdFrame.RotateYTo(0, 0);
                AdFrame.BorderColor = Color.Blue;
            }
            Device.OpenUri(new Uri(linkURL));
            // The click report runs in the background and is not awaited. Its payload is the ad
            // id, device id, an empty slot and the product id, with one retry after TIMEOUT, and
            // the result is not used afterwards.
            Task.Factory.StartNew(async () =>
            {
                DeviceInformation device = new DeviceInformation();
                List<String> adinfo = new List<String>();
                adinfo.Add(adid);
                adinfo.Add(device.GetDeviceID());
                adinfo.Add("");
                adinfo.Add(App.GetProductID());

                ClientLorraRo client = new ClientLorraRo();
                String result = await client.AdClickedAsync(adinfo);
                if (result == "TIMEOUT")
                {
                    client.switchServer();
                    result = await client.AdClickedAsync(adinfo);
                }
            });
        }

        public void RetrieveAd()
        {
            try
            {
                // StartNew only schedules the async lambda, so this try covers starting the task;
                // failures inside RetrieveAdContents come back as its ERROR result instead.
                Task.Factory.StartNew(async () =>
                {
                    String result = await RetrieveAdContents();
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Any result other than OK hides the card, so a failed fetch leaves no
                        // earlier ad visible.
                        if (result == "OK")
                        {
                            AdFrame.IsVisible = true;
                            AdFrame.BorderColor = Color.DarkOrange;
                            UpdateContents();
                        }
                        else
                        {
                            AdFrame.IsVisible = false;
                        }
                    });
                });
            }
            catch
            {

            }
        }

    }
}
