/*
 * Builds a currency conversion page whose two pickers choose a source and target currency and
 * whose numeric entry holds the amount, showing the converted amount below. On a connected device
 * the constructor fetches the currency codes in the background, keeps the raw codes in
 * currencylist and gives the pickers a parallel list of display strings built from the device's
 * region data. Any change to the amount, including the reset that each picker change forces,
 * starts a background rate request whose result is written back on the main thread only if no
 * newer request has started. Ad banners are added according to the App flags.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Essentials;

namespace CashCalC_Plus
{
    class ExchangeRate : ContentPage
    {
        /// <summary>
        /// Created in the constructor only when the LorraRo flag is on; the bottom picker handler
        /// asks it for a new ad on each change.
        /// </summary>
        LorraRoAdsManager ads;
        /// <summary>
        /// Raw currency codes as returned by the client, index-aligned with the display strings in
        /// the pickers, so a picker's SelectedIndex is used directly as an index into this list for
        /// rate requests and symbol lookups.
        /// </summary>
        private List<string> currencylist;
        // Counts the lookups started, so only the latest one's result is shown.
        int lookups;
        /// <summary>
        /// CountryName is matched against the upper-cased display strings to preselect both
        /// pickers, and Amt becomes the starting amount once the list has loaded.
        /// </summary>
        public ExchangeRate(string CountryName = "", long Amt = 0)
        {
            currencylist = new List<string>();
            Title = "EXCHANGE RATES";

            var mainstack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
            };
            var topLabel = new Label
            {
                Margin = 10,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontAttributes = FontAttributes.Italic,
                TextColor = Color.Brown
            };
            topLabel.Text = "Select Currency To Convert From";
            
            var topPicker = new Picker
            {
                WidthRequest = 90,
            };
            var bottomPicker = new Picker
            {
                WidthRequest = 90,
            };
            var bottomLabel = new Label
            {
                Margin = 10,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontAttributes = FontAttributes.Italic,
                TextColor = Color.Brown
            };
            bottomLabel.Text = "Select Currency Converted To";
            var symbollayout1 = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
            };
            var symbollayout2 = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
            };
            symbollayout1.Children.Add(topLabel);
            symbollayout2.Children.Add(bottomLabel);
            var rowStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
           
            var amtlabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 16,
                Text = "Amount To Convert",
                 VerticalOptions = LayoutOptions.Center, 
                VerticalTextAlignment = TextAlignment.Center
            };

            var symbol = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 18,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            var sourcecur = new Entry
            {
                Keyboard = Keyboard.Numeric,
                Margin = 10,
                WidthRequest = 80,

                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Entry)),

            };
            sourcecur.Behaviors.Add(new NumericValidationBehavior());
            sourcecur.Behaviors.Add(new EntryMaxLengthBehavior { MaxLength = 8 });
            rowStack.Children.Add(amtlabel);
            rowStack.Children.Add(symbol);
            rowStack.Children.Add(sourcecur);
            var result = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 20,

                Text = "",
                FontAttributes = FontAttributes.Bold
                 
    };
            topPicker.SelectedIndexChanged += (sender, e) =>
            {
                // Looks up the region data by the raw code; when no region uses that code, the
                // code itself stands in for the symbol.
                var c = GetCurrencyDetails(currencylist[topPicker.SelectedIndex]);
                if (c == null)
                {
                    symbol.Text = currencylist[topPicker.SelectedIndex];
                }
                else {
                    symbol.Text = c.CurrencySymbol;
                }
                // Clearing and restoring the amount raises TextChanged, so a picker change starts
                // a fresh conversion with the new currency without the user retyping.
                var amount = sourcecur.Text;
                sourcecur.Text = "";
                sourcecur.Text = amount;
            };
            bottomPicker.SelectedIndexChanged += (sender, e) =>
            {
                var amount = sourcecur.Text;
                sourcecur.Text = "";
                sourcecur.Text = amount;
                // ads is only created when the LorraRo banner is enabled, hence the null check.
                if (ads != null)
                {
                    if (App.LorraRoADEnabled)
                    {
                        ads.RetrieveAd();
                    }
                }

            };

            // Each keystroke starts a separate background lookup; a result whose lookup is no
            // longer the latest is dropped on the main thread.
            sourcecur.TextChanged += (sender, e) =>
            {
                // The number is captured per keystroke and compared on the main thread later, so
                // only the most recently started lookup writes a result.
                int lookup = ++lookups;
                Task.Factory.StartNew(async () =>
                {



                    // Until the currency list has loaded and both pickers have a selection, a text
                    // change does nothing.
                    if ((topPicker.SelectedIndex != -1) && (bottomPicker.SelectedIndex != -1))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {

                            result.Text = "Please Wait";
                            result.TextColor = Color.Salmon;
                        });

                        // Each lookup uses its own client, so the server switch on a failed call
                        // is made on this instance.
                        ClientLorraRo pclient = new ClientLorraRo();
                        // The rate comes back as a string; "No Connection" or "DB_ERROR" marks a
                        // failed call, which gets one retry on the other server.
                        string rate = await pclient.GetExchangeRateAsync(currencylist[topPicker.SelectedIndex], currencylist[bottomPicker.SelectedIndex]);
                        if (rate == "No Connection" || rate == "DB_ERROR")
                        {
                            pclient.switchServer();
                            rate = await pclient.GetExchangeRateAsync(currencylist[topPicker.SelectedIndex], currencylist[bottomPicker.SelectedIndex]);
                            
                            
                        }
                        // Resolved in the background so the main-thread block only formats text.
                        var _TargetDetails = GetCurrencyDetails(currencylist[bottomPicker.SelectedIndex]);
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (lookup != lookups) return;
                            // An empty amount becomes 1 and any other amount is rewritten through
                            // double conversion, so "007" becomes "7"; a changed text raises
                            // TextChanged again and starts another lookup.
                            if (sourcecur.Text == "")
                            {
                                sourcecur.Text = "1";
                            }
                            else {
                                sourcecur.Text = Convert.ToDouble(sourcecur.Text).ToString();
                            }
                            // A failure marker left after the retry, or a rate below 0.01, is
                            // treated as no usable rate, so the amount is not shown; the amount
                            // text is already normalised above before this return.
                            if (!double.TryParse(rate, out double usable) || usable < 0.01)
                            {
                                result.Text = "Missing Symbol, Please Wait And Try Later";
                                result.TextColor = Color.Red;
                                return;
                            }
                            // Falls back to the raw target code when no region has that currency,
                            // mirroring the source symbol handling.
                            if (_TargetDetails == null)
                            {
                                result.Text = currencylist[bottomPicker.SelectedIndex];
                            }
                            else
                            {
                                result.Text = _TargetDetails.CurrencySymbol;
                            }
                            // The amount times the parsed rate is rounded to two decimals; for
                            // example 100 at a rate of "0.0125" gives 1.25, shown as the symbol, a
                            // space and "1.25".
                            result.Text += " " + Math.Round(Convert.ToDouble(sourcecur.Text) * Convert.ToDouble(rate), 2).ToString();
                            result.TextColor = Color.Blue;
                        });
                    }
                });
            };

            mainstack.Children.Add(symbollayout1);
            mainstack.Children.Add(topPicker);
            mainstack.Children.Add(rowStack);
            mainstack.Children.Add(symbollayout2);
            mainstack.Children.Add(bottomPicker);
            mainstack.Children.Add(result);
            // An empty 40-high label acts as a spacer between the result and the banner.
            mainstack.Children.Add(
                new Label
                {
                    HeightRequest = 40,
                });
            // The LorraRo banner takes precedence; the Google banner goes inside the scroll area
            // only when LorraRo is off.
            if (App.LorraRoADEnabled)
            {
                ads = new LorraRoAdsManager();
                var banner = new StackLayout
                {
                    HeightRequest = 40,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.Fill,
                    BackgroundColor = Color.Transparent

                };
               
                banner.Children.Add(ads.GetControl());


                mainstack.Children.Add(banner);
            }
            else if (App.GoogleADEnabled)
            {
                var banner = new AdBanner { Size = AdBanner.Sizes.Standardbanner };
                mainstack.Children.Add(banner);
            }
            // Another empty label pads the end of the scroll area.
            mainstack.Children.Add(
                new Label
                {
                    HeightRequest = 30,
                });

            var scrview = new ScrollView
            {
                Content = mainstack,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            // The outer stack holds the scroll view and, when Google ads are on, a banner placed
            // after it.
            var fstack = new StackLayout();
            fstack.Children.Add(scrview);
            // This second Google banner sits below the scroll view and is added whenever Google
            // ads are on, so with LorraRo off the page shows two Google banners.
            if (App.GoogleADEnabled)
            {
                var banner = new AdBanner { Size = AdBanner.Sizes.Standardbanner, VerticalOptions = LayoutOptions.EndAndExpand };
                fstack.Children.Add(banner);
            }

            Content = fstack;
            // The currency list is requested only when the device reports a connection; otherwise
            // the pickers stay empty and no conversion can start.
            DeviceInformation dinfo = new DeviceInformation();
            if (dinfo.IsConnected())
            {
                Task.Factory.StartNew(async () =>
                {
                    ClientLorraRo pclient = new ClientLorraRo();
                    List<string> currencies = await pclient.GetExchangeRateCurrencyList();
                    // The client signals failure with "No Connection" or "DB_ERROR" as the first item; the list is
                    // fetched once more after switching server, and a second failure leaves the
                    // pickers empty.
                    if (currencies[0] == "No Connection" || currencies[0] == "DB_ERROR")
                    {
                        pclient.switchServer();
                        currencies = await pclient.GetExchangeRateCurrencyList();
                        if (currencies[0] == "No Connection" || currencies[0] == "DB_ERROR") return;
                    }
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // A copy of the raw codes is taken before the loop below rewrites the
                        // items of currencies into display strings, which keeps the two lists
                        // distinct but index-aligned.
                        currencylist = currencies.ToList();
                        int indexoflocalcountrycurrency = 0;
                        for (int i = 0; i < currencies.Count; i++)
                        {
                            // Each code becomes a display string such as code, symbol and region
                            // name; codes with no matching region stay unchanged.
                            currencies[i] = FormatCurrencyDetails(currencies[i]);
                            if (currencies[i].ToUpper().IndexOf(CountryName) != -1)
                            {
                                indexoflocalcountrycurrency = i;
                            }
                        }
                        // Entries whose display text contains "NO SYMBOL" are removed from both
                        // lists at the same index to keep them aligned; i advances only when
                        // nothing was removed, since a removal shifts the next item into position
                        // i.
                        for (int i = 0; i < currencies.Count; )
                        {
                            if (currencies[i].ToUpper().IndexOf("NO SYMBOL") != -1)
                            {
                                currencies.RemoveAt(i);
                                currencylist.RemoveAt(i);
                            }
                            else
                            {
                                i++;
                            }
                        }
                        // The preselected index is searched again on the filtered list, because
                        // removals shift positions, and this time the first match wins.
                        for (int i = 0; i < currencies.Count; i++)
                        {
                            if (currencies[i].ToUpper().IndexOf(CountryName) != -1)
                            {
                                indexoflocalcountrycurrency = i;
                                break;
                            }
                        }
                        // Both pickers share one list and start on the same currency, so the first
                        // conversion is from a currency to itself.
                        topPicker.ItemsSource = currencies;
                        bottomPicker.ItemsSource = currencies;
                        topPicker.SelectedIndex = indexoflocalcountrycurrency;
                        bottomPicker.SelectedIndex = indexoflocalcountrycurrency;
                        // Setting the amount after the selections raises TextChanged and starts
                        // the first rate lookup.
                        sourcecur.Text = Amt.ToString();

                    });
                });
            }
            BackgroundImage = "grad2.png";
        }
        /// <summary>
        /// Builds the display string for a currency code from the first region in the cached list
        /// whose currency code matches, as code, ":" symbol, " : " and region English name; for a
        /// code no region uses, the code is returned as is.
        /// </summary>
        public string FormatCurrencyDetails(string currencyISOcode)
        {
            // The region list is built once on first use and cached in _countries for both lookups.
            if (_countries == null)
            {
                _countries = GetCountries();
            }
                for (int i = 0; i < _countries.Count; i++)
            {
                DDLStructure c = _countries[i];
                if (c.ISOCurrencySymbol == currencyISOcode)
                {
                    return c.ISOCurrencySymbol + ":" + c.CurrencySymbol+ " : " + c.EnglishName;
                }
            }
            return currencyISOcode;
        }
        /// <summary>
        /// Returns the first region entry whose currency code equals the given code, or null when
        /// none does; callers use null to fall back to the raw code.
        /// </summary>
        public DDLStructure GetCurrencyDetails(string currencyISOcode)
        {
            if (_countries == null)
            {
                _countries = GetCountries();
            }
                DDLStructure c = null;
            for (int i = 0; i < _countries.Count; i++)
            {
                 c = _countries[i];
                if (c.ISOCurrencySymbol == currencyISOcode)
                {
                    return c;
                }
            }
            return null;
        }
        /// <summary>
        /// Cached region entries, filled on the first call to either lookup method.
        /// </summary>
        private List<DDLStructure> _countries;
        /// <summary>
        /// Creates one entry per specific culture, so a currency shared by several regions appears
        /// several times; sorting by currency code groups those entries together, and the lookups
        /// return the first entry of a group.
        /// </summary>
        public List<DDLStructure> GetCountries()
        {
            var cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
            // RegionInfo is built from the culture name, since many specific cultures carry the
            // custom LCID 4096, from which no RegionInfo can be made.
            return cultures.Select(x => new RegionInfo(x.Name)).Select(x =>
               new DDLStructure
               {
                   ISOCurrencySymbol = x.ISOCurrencySymbol,
                   CurrencySymbol = x.CurrencySymbol,
                   EnglishName = x.EnglishName,

               }).OrderBy(x => x.ISOCurrencySymbol).ToList();
        }
       

    }
    /// <summary>
    /// Holds a currency code, its display symbol and the English region name for one region.
    /// </summary>
    public class DDLStructure
    {
        public DDLStructure()
        {

        }

        public string ISOCurrencySymbol { get; set; }

        public string CurrencySymbol { get; set; }

        public string EnglishName { get; set; }

    }


    /// <summary>
    /// Groups an entry for a count of notes with a label for the amount, together with a
    /// denomination value that starts at 0.
    /// </summary>
    class DenominationRow
    {

        public int CurrencyDeno = 0;

        public Entry Count;

        public Label Amt;

        public DenominationRow( ) {

            // The count entry accepts only numbers, through the numeric validation behavior, and
            // at most 10 characters.
            Count = new Entry
            {
                Keyboard = Keyboard.Numeric,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 100,
                BackgroundColor = Color.LightYellow,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Entry))
            };
            Count.Margin = 10;
            Count.Behaviors.Add(new NumericValidationBehavior());
            Count.Behaviors.Add(new EntryMaxLengthBehavior { MaxLength = 10 });
            Count.VerticalOptions = LayoutOptions.Center;
            // The amount label starts with the rupee sign as its only text.
            Amt = new Label
            {
                Text = "₹",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
        }
    }
}
