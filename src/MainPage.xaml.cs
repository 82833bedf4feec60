using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Plugin.DeviceInfo;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Plugin.Share;
using Plugin.Share.Abstractions;
using System.Net.Mail;
using System.Globalization;
using System.Xml.Schema;

namespace CashCalC_Plus
{
    #region MAINPAGE CLASS

    public class MainPage : ContentPage
    {

        #region Global variables

        //ADVERTISEMENT
        IAdInterstitial adInterstitial;

        //LOCALIZED CULTURE INFO OF THE COUNTRY
        CultureInfo appCulture;

        DenominationRow[] notes;
        DenominationRow[] coins;
        string opendeno = "";

        Grid grid;

        //calculating values
        long FinalAmount;
        Label TOTALAMOUNT;
        Label TotalAmtInWordsIND;
        Label TotalAmtInWordsINTERNATIONAL;

        //displaying ads
        LorraRoAdsManager ads;
        StackLayout AdControl;

        //cash tally system balance layout;
        StackLayout systemBalLayout;

        //cash tally delete button
        Button delRecord;

        //cash tally label for actual amount
        Label physicalcash;

        //cash tally label for result
        Label tallyresult;
        Thread status_thread;

        //determines whether display is called or not 
        bool displayed = false;

        #endregion Global variables

        #region Constructor

        public MainPage(string ID = "")
        {          
            try
            {
                opendeno = ID;
                if (App.CurrentDeno == "")
                    App.CurrentDeno = DATABASE.GetTempString();
                this.BackgroundColor = Color.AliceBlue;

                //APP TITLE NAME
                this.Title = "CashCalc+";
                ToolbarItems.Clear();

                //MENU ITEMS ADD TO ACTION BAR
                ToolbarItems.Add(new ToolbarItem
                {
                    Text = "Clear",
                    Icon = "delete.png",
                    Order = ToolbarItemOrder.Secondary,
                    Command = new Command(ConfirmDeleteAll)
                });

                ToolbarItems.Add(new ToolbarItem
                {
                    Text = "Save",
                    Icon = "save.png",
                    Order = ToolbarItemOrder.Secondary,
                    Command = new Command(() => { Navigation.PushAsync(new SaveCalculation(GetSaveString(), FinalAmount)); })
                });

                ToolbarItems.Add(new ToolbarItem
                {
                    Text = "Currency Exchange",
                    Icon = "save.png",
                    Order = ToolbarItemOrder.Secondary,
                    Command = new Command(OpenExchangeRate)
                });

                ToolbarItems.Add(new ToolbarItem
                {
                    Text = "Support",
                    Icon = "support.png",
                    Order = ToolbarItemOrder.Secondary,
                    Command = new Command(OpenCommunique)
                });

                ToolbarItems.Add(new ToolbarItem
                {
                    Text = "Settings",
                    Icon = "settings.png",
                    Order = ToolbarItemOrder.Secondary,
                    Command = new Command(OpenSettings)
                });

                ToolbarItems.Add(new ToolbarItem
                {
                    Text = "Prilavia.com",
                    Icon = "settings.png",
                    Order = ToolbarItemOrder.Secondary,
                    Command = new Command(() =>
                    {
                        Device.OpenUri(new System.Uri("http://Prilavia.com"));
                    })
                });

                ToolbarItems.Add(new ToolbarItem
                {
                    Text = "Terms & Conditions",
                    Icon = "settings.png",
                    Order = ToolbarItemOrder.Secondary,
                    Command = new Command(() =>
                    {
                        Device.OpenUri(new System.Uri("http://LorraRo.org"));
                    })
                });

                ToolbarItems.Add(new ToolbarItem
                {
                    Text = "LorraRo.org",
                    Icon = "settings.png",
                    Order = ToolbarItemOrder.Secondary,
                    Command = new Command(async () =>
                    {
                        DeviceInformation info = new DeviceInformation();
                        ShareMessage shareMessage = new ShareMessage();
                        shareMessage.Title = "CashCalc+ Cash Calculator";
                        shareMessage.Text = "CashCalc+ Cash Calculator" + Environment.NewLine;
                        shareMessage.Text += "Count your cash by denomination in seconds." + Environment.NewLine;
                        shareMessage.Text += "Tally your cash with the system balance." + Environment.NewLine;
                        shareMessage.Text += "Share and save your denominations." + Environment.NewLine;
                        shareMessage.Text += "Check currency exchange rates." + Environment.NewLine + Environment.NewLine;
                        shareMessage.Text += "Download it now:" + Environment.NewLine;
                        shareMessage.Url = "https://app-download.example/?ref=" + info.GetDeviceID();
                        await CrossShare.Current.Share(shareMessage);
                    })
                });

                ToolbarItems.Add(new ToolbarItem
                {
                    Text = "Privacy policy",
                    Icon = "settings.png",
                    Order = ToolbarItemOrder.Secondary,
                    Command = new Command(() =>
                    {
                        Device.OpenUri(new System.Uri("http://privacy-policy.example/CashCalcPlus/privacy_policy.html"));
                    })
                });

                ToolbarItems.Add(new ToolbarItem
                {
                    Text = "About",
                    Icon = "settings.png",
                    Order = ToolbarItemOrder.Secondary,
                    Command = new Command(() =>
                    {
                        Navigation.PushAsync(new About());
                    })
                });

                ToolbarItems.Add(new ToolbarItem
                {
                    Text = "Share",
                    Icon = "share.png",
                    Order = ToolbarItemOrder.Secondary,
                    Command = new Command(ShareDenominations)
                });
                //YOU CAN SET BACK GROUND IMAGE HERE USING A PROPERTY BACKGROUND IMAGE
                BackgroundImage = "background.png";
            }
            catch { }
        }

        #endregion Constructor

        #region cash tally logic


        /// <summary>
        /// Displays Cash Balance and Actual Cash Balance General
        /// </summary>
        public void ShowStatus()
        {
            try
            {
                if (physicalcash == null)
                    return;
                if (tallyresult == null)
                {
                    return;
                }
                while (true)
                {
                    if (physicalcash == null || tallyresult == null)
                        break;
                    if (!string.IsNullOrEmpty(TOTALAMOUNT.Text))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            physicalcash.Text = TOTALAMOUNT.Text;
                        });
                        Thread.Sleep(1000);
                    }
                    if (!string.IsNullOrEmpty(tallyresult.Text))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            physicalcash.Text = tallyresult.Text.Replace("\n", "");
                        });
                        Thread.Sleep(4000);
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            physicalcash.Text = "Actual Cash Balance is displayed here";
                        });
                        Thread.Sleep(4000);
                    }
                }
            }
            catch (Exception) { }
        }

        #endregion cash tally calculation

        //GETS SAVE STRING IN FROM DENOMINATIONS
        string GetSaveString()
        {
            string save_string = "";
            int index = 0;
            //notes
            if (notes != null)
            {
                index = 0;
                foreach (DenominationRow n in notes)
                {
                    if (string.IsNullOrEmpty(n.Count.Text))
                        n.Count.Text = "0";
                    if (index == 0)
                        save_string = n.Count.Text;
                    else
                        save_string += "|" + n.Count.Text;
                    index++;
                }
            }

            //coins
            if (coins != null)
            {
                index = 0;
                foreach (DenominationRow n in coins)
                {
                    if (string.IsNullOrEmpty(n.Count.Text))
                        n.Count.Text = "0";
                    if (index == 0)
                        save_string += ":" + n.Count.Text;
                    else
                        save_string += "|" + n.Count.Text;
                    index++;
                }
            }
            return save_string;
        }


        //WILL CALL DURING OPENING SAVED DENOMINATIONS
        //IT WILL EXTRACT VALUE FROM SAVED DENOMINATIONS AND WILL LOAD
        public void opensaveddenos()
        {
            string notes_temp = "";
            string coins_temp = "";
            if (opendeno.Length > 0)
            {
                if (opendeno.IndexOf(":") != -1)
                {
                    notes_temp = opendeno.Substring(0, opendeno.IndexOf(":"));
                    coins_temp = opendeno.Substring(opendeno.IndexOf(":") + 1);
                }
                else
                {
                    notes_temp = opendeno;
                }
            }
            AppSettings set = new AppSettings();
            int[] notes_tempDeno = set.ExtractDenominations(notes_temp);
            int[] coins_tempDeno = set.ExtractDenominations(coins_temp);
            int n = 0;

            if (notes_tempDeno != null && notes != null)
            {
                if (notes.Count() == notes_tempDeno.Count())
                {
                    for (; n < notes.Count(); n++)
                    {
                        notes[n].Count.Text = "" + notes_tempDeno[n];
                    }
                }

            }

            n = 0;
            if (coins_tempDeno != null && coins != null)
            {
                if (coins.Count() == coins_tempDeno.Count())
                {
                    for (; n < coins.Count(); n++)
                    {
                        coins[n].Count.Text = "" + coins_tempDeno[n];
                    }
                }
            }


            if (App.IsTallyEnabled)
                if (physicalcash != null)
                {
                    physicalcash.TextColor = Color.Black;
                }

        }

        void display()
        {
            displayed = true;
            try
            {
                //RETRIEVING COUNTRY NAME FROM DATABASE
                string countryname = DATABASE.GetCountryName();
                //IF COUNTRY NAME IS EMPTY THEN JUST SAVE SRI LANKAN AS DEFAULT COUNTRY NAME
                if (string.IsNullOrEmpty(countryname))
                {
                    countryname = "Sri Lankan";
                    DATABASE.SaveCountryname("Sri Lankan");
                }
                //CONVERT COUNTRY NAME INTO CULTURE BY USING CULTURE INFO CLASS
                CountryDetails country_details = new CountryDetails();
                appCulture = new CultureInfo(country_details.getCountryCulture(countryname));

                int[] notes = null;
                int[] coins = null;

                //GETS THE SAVED DENOMINATIONS FROM DATABASE
                DATABASE.GetDeno(out notes, out coins);
                //SETS THE MAIN CONTENT OF THE PAGE
                StackLayout content = new StackLayout();
                content.VerticalOptions = LayoutOptions.StartAndExpand;

                //SYSTEM BALANCE LAYOUT INITIALIZATION
                systemBalLayout = new StackLayout();
                systemBalLayout.Orientation = StackOrientation.Horizontal;
                systemBalLayout.HorizontalOptions = LayoutOptions.EndAndExpand;

                //SYSTEM BALANCE LABLE
                Label sysbal = new Label()
                {
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                sysbal.Text = "System Balance:";

                //SYSTEM BALANCE ENTRY VIEW
                Entry SysBal = new Entry()
                {
                    Keyboard = Keyboard.Numeric,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 150,
                    Text = App.SystemBalance.ToString(),
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Entry)),
                    Margin = new Thickness(0, 0, 5, 0),
                    VerticalOptions = LayoutOptions.Center,
                };
                SysBal.Behaviors.Add(new NumericValidationBehavior());
                SysBal.Behaviors.Add(new EntryMaxLengthBehavior { MaxLength = 9 });
                SysBal.TextChanged += (sender, args) =>
                {
                    if (!string.IsNullOrEmpty(SysBal.Text))
                    {
                        try
                        {
                            App.SystemBalance = System.Convert.ToInt64(SysBal.Text);
                            if (SysBal.Text.Length <= 1)
                                SysBal.Text = App.SystemBalance.ToString();
                        }
                        catch { }
                    }
                    else
                        App.SystemBalance = 0;
                    calculate(sender, args);
                };

                //IMPLEMENTING SYSTEM BALANCE
                systemBalLayout.Children.Add(sysbal);
                systemBalLayout.Children.Add(SysBal);
                content.Children.Add(systemBalLayout);

                //CHECKING TALLY
                if (DATABASE.IsCashTallyEnabled())
                {
                    App.IsTallyEnabled = true;

                    //ACTUAL BALANCE LABLE
                    physicalcash = new Label()
                    {
                        FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                        FontAttributes = FontAttributes.Bold,
                        HorizontalTextAlignment = TextAlignment.Center
                    };
                    physicalcash.Text = "Actual Cash Balance is displayed here";

                    //IMPLEMENTING ACTUAL BALANCE
                    content.Children.Add(physicalcash);
                }
                else
                {
                    App.IsTallyEnabled = false;

                    //HIDE SYSTEM BALANCE SECTION
                    systemBalLayout.IsVisible = false;
                }

                //DISPLAY NOTES IF NOTES ARE NOT NULL
                if (notes != null)
                {
                    this.notes = new DenominationRow[notes.Count()];

                    //NOTES LABEL STATIC
                    content.Children.Add(new Label
                    {
                        Text = "Notes",
                        FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                        Margin = new Thickness(15, 20, 10, 5),
                        FontAttributes = FontAttributes.Bold
                    });

                    //AREA WHERE NOTES ARE DISPLAYED
                    grid = new Grid()
                    {
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        ColumnSpacing = 25,
                        RowSpacing = 10
                    };


                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(140, GridUnitType.Absolute) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Absolute) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(225, GridUnitType.Absolute) });


                    //DISPLAYING NOTES
                    for (int n = 0; n < notes.Count(); n++)
                    {
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40, GridUnitType.Auto) });

                        this.notes[n] = new DenominationRow();

                        this.notes[n].CurrencyDeno = notes[n];

                        grid.Children.Add(new Label
                        {
                            Text = this.notes[n].CurrencyDeno.ToString(),
                            FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                            HorizontalOptions = LayoutOptions.EndAndExpand,
                            FontAttributes = FontAttributes.Bold,
                            VerticalOptions = LayoutOptions.Center,
                        }, 0, n);

                        grid.Children.Add(new Label
                        {
                            Text = "X",
                            FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center,
                        }, 1, n);
                        this.notes[n].Count.TextChanged += calculate;

                        grid.Children.Add(this.notes[n].Count, 2, n);

                        grid.Children.Add(new Label
                        {
                            Text = "=",
                            FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center,
                        }, 3, n);

                        grid.Children.Add(this.notes[n].Amt, 4, n);
                    }

                    StackLayout gridstack = new StackLayout();
                    gridstack.Orientation = StackOrientation.Horizontal;
                    gridstack.HorizontalOptions = LayoutOptions.Center;
                    gridstack.Children.Add(grid);

                    content.Children.Add(gridstack);
                }
                else
                {
                    Navigation.PushAsync(new Settings(false));
                }


                if (coins != null)
                {
                    this.coins = new DenominationRow[coins.Count()];
                    content.Children.Add(new Label
                    {
                        Text = "Coins",
                        FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                        Margin = new Thickness(15, 20, 10, 5),
                        FontAttributes = FontAttributes.Bold
                    });

                    grid = new Grid()
                    {
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        ColumnSpacing = 25,
                        RowSpacing = 10
                    };


                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(140, GridUnitType.Absolute) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Absolute) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(225, GridUnitType.Absolute) });
                    for (int c = 0; c < coins.Count(); c++)
                    {
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40, GridUnitType.Auto) });


                        this.coins[c] = new DenominationRow();
                        this.coins[c].CurrencyDeno = coins[c];
                        grid.Children.Add(new Label
                        {
                            Text = this.coins[c].CurrencyDeno.ToString(),
                            FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                            HorizontalOptions = LayoutOptions.EndAndExpand,
                            FontAttributes = FontAttributes.Bold,
                            VerticalOptions = LayoutOptions.Center,
                        }, 0, c);

                        grid.Children.Add(new Label
                        {
                            Text = "X",
                            FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center,
                        }, 1, c);

                        this.coins[c].Count.TextChanged += calculate;

                        grid.Children.Add(this.coins[c].Count, 2, c);

                        grid.Children.Add(new Label
                        {
                            Text = "=",
                            FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center,
                        }, 3, c);

                        grid.Children.Add(this.coins[c].Amt, 4, c);
                    }

                    StackLayout gridstack = new StackLayout();
                    gridstack.Orientation = StackOrientation.Horizontal;
                    gridstack.HorizontalOptions = LayoutOptions.Center;
                    gridstack.Children.Add(grid);
                    content.Children.Add(gridstack);
                }
                //ALL CALCULATIONS
                TOTALAMOUNT = new Label()
                {

                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    HorizontalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0, 5, 0, 20),
                    FontAttributes = FontAttributes.Bold,
                };
                TotalAmtInWordsIND = new Label()
                {

                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    Margin = new Thickness(20, 0, 0, 20),
                };

                TotalAmtInWordsINTERNATIONAL = new Label()
                {

                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    Margin = new Thickness(20, 0, 0, 20),
                };
                content.Children.Add(TOTALAMOUNT);
                content.Children.Add(TotalAmtInWordsIND);
                content.Children.Add(TotalAmtInWordsINTERNATIONAL);

                tallyresult = new Label()
                {
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Center,
                    IsVisible=false
                };
                content.Children.Add(tallyresult);

                //BUTTONS TO DO SOME ACTIONS
                StackLayout buttons = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(0, 20, 0, 5),
                    Padding = new Thickness(5, 0, 5, 0)
                };

                //RESET BUTTON TO CLEAR ALL
                Button resetAll = new Button()
                {
                    Text = "Reset All",
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    BackgroundColor = Color.LightSalmon,
                    CornerRadius = 15,
                    FontSize = 15
                };
                resetAll.Clicked += ResetAll_Clicked;
                buttons.Children.Add(resetAll);

                //DELETE BUTTON TO DELETE ON RECORDS
                delRecord = new Button()
                {
                    Text = "Delete",
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    IsVisible = false,
                    BackgroundColor = Color.LightSalmon,
                    CornerRadius = 15,
                    FontSize = 15
                };
                delRecord.Clicked += DeleteRecord_Clicked;
                buttons.Children.Add(delRecord);
                content.Children.Add(buttons);
                content.Children.Add(new Label
                {
                    HeightRequest = 15
                });
                //MAIN SCROLL FOR REFRESH AND LIST VIEW
                ScrollView main = new ScrollView()
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Content = content
                };

                try
                {
                    //LOAD AMAZON ADS IN BOTTOM
                    if (DATABASE.IsAmazonAdsEnabled())
                    {
                        App.LorraRoADEnabled = true;

                        //ADS MANAGER INITIALIZATION
                        ads = new LorraRoAdsManager();

                        //AdControl LAYOUT INITIALIZATION
                        AdControl = new StackLayout()
                        {
                            HeightRequest = 50,
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            HorizontalOptions = LayoutOptions.Center,
                            BackgroundColor = Color.Transparent
                        };

                        //BINDING AdControl TO AdControl LAYOUT
                        AdControl.Children.Add(ads.GetControl());

                        //ADDING AdControl LAYOUT IN MAIN PAGE
                        content.Children.Add(AdControl);

                        //RETRIEVING ADS
                        ads.RetrieveAd();
                    }
                    else
                    {
                        App.LorraRoADEnabled = false;

                        //AdControl LAYOUT INITIALIZATION
                        AdControl = new StackLayout()
                        {
                            HeightRequest = 65,
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            HorizontalOptions = LayoutOptions.Center,
                            BackgroundColor = Color.Transparent
                        };

                        content.Children.Add(AdControl);
                    }
                }
                catch { }

                content.Children.Add(new Label
                {
                    HeightRequest = 25
                });
                StackLayout final = new StackLayout();
                final.Children.Add(main);

                //BOTTOM BANNER IS FOR GOOGLE
                try
                {
                    if (DATABASE.IsGoogleAdsEnabled())
                    {
                        if ((DateTime.Now - DATABASE.GoogleAdsStartFrom().ToLocalTime()).TotalHours > 24)
                        {
                            AdBanner mads = new AdBanner();
                            mads.Size = AdBanner.Sizes.Standardbanner;
                            mads.VerticalOptions = LayoutOptions.EndAndExpand;
                            mads.Margin = new Thickness(5);
                            App.GoogleADEnabled = true;
                            final.Children.Add(mads);
                        }
                        else
                        {
                            App.GoogleADEnabled = false;
                        }
                    }
                    else
                        App.GoogleADEnabled = false;
                }
                catch { }

                //MAIN CONTENT TO THE PAGE
                Content = final;

                //IF WE USE OPEN RECORD MENU
                if (App.CurrentDeno != "" && !App.IsOpened)
                    opendeno = App.CurrentDeno;
                if (opendeno != "")
                {
                    opensaveddenos();
                }
            }
            catch { }
            displayed = false;

        }

        #region Page Life Cycle

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                //RETRIEVING COUNTRY NAME FROM DATABASE
                string countryname = DATABASE.GetCountryName();
                //IF COUNTRY NAME IS EMPTY THEN USE SRI LANKAN AS DEFAULT COUNTRY NAME
                if (string.IsNullOrEmpty(countryname))
                {
                    countryname = "Sri Lankan";
                }
                //CONVERT COUNTRY NAME INTO CULTURE BY USING CULTURE INFO CLASS
                CountryDetails country_details = new CountryDetails();
                appCulture = new CultureInfo(country_details.getCountryCulture(countryname));

                display();

                DeviceDisplay.KeepScreenOn = true;
            }
            catch { }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            //SAVING THE DATA WHILE APP IS DISAPPEARING
            opendeno = App.CurrentDeno = GetSaveString();
            DATABASE.SaveTempDataString(App.CurrentDeno);

            try
            {
                DeviceDisplay.KeepScreenOn = false;
                if (status_thread != null)
                {
                    status_thread.Abort();
                    status_thread = null; //set status thread to null after aborting. This is an important step
                }


            }

            catch { }
        }
        #endregion Page life cycle

        #region Methods
      
      /// <summary>
      /// calculate all the entry values from denominations
      /// </summary>
        void calculate(object sender, TextChangedEventArgs args)
        {
            try
            {
                int i = 0;
                if (App.IsOpened)
                {
                    if (App.opennedTitle != App.CurrentDenoHeading)
                        delRecord.IsVisible = true;

                    systemBalLayout.IsVisible = true;
                    tallyresult.IsVisible = true;


                    if (!App.IsTallyEnabled)
                    {
                        while(systemBalLayout.Children.Count() > i)
                        {
                            if (i == 0)
                            {
                                systemBalLayout.Children[i].IsVisible = true;
                            }

                            else
                            {
                                systemBalLayout.Children[i].IsVisible = false;
                            }
                            i++;
                        }

                        (systemBalLayout.Children[0] as Label).Text = App.opennedTitle + ":";
                    }
                    else
                    {
                        while (systemBalLayout.Children.Count() > i)
                        {
                            systemBalLayout.Children[i].IsVisible = false;
                            i++;
                        }

                        physicalcash.Text = App.opennedTitle + ":";
                    }
                }
                else
                {
                    if (App.IsTallyEnabled)
                    {
                        App.opennedTitle = "";
                        App.opennedID = "";

                        tallyresult.IsVisible = true;

                        delRecord.IsVisible = false;

                        systemBalLayout.IsVisible = true;

                        (systemBalLayout.Children[0] as Label).Text = "System Balance:";

                        while (systemBalLayout.Children.Count() > i)
                        {
                            systemBalLayout.Children[i].IsVisible = true;
                            i++;
                        }
                    }
                    else
                    {
                        App.opennedTitle = "";
                        App.opennedID = "";
                        if (tallyresult != null)
                            tallyresult.IsVisible = false;
                        if (systemBalLayout != null)
                            systemBalLayout.IsVisible = false;
                        if (delRecord != null)
                            delRecord.IsVisible = false;
                    }

                }
               
                long TempFinal = 0;
                
                //CALCULATION FOR NOTES
                if (notes != null)
                for (i = 0; i < notes.Count(); i++)
                {
                    int num;
                    if (int.TryParse(notes[i].Count.Text, out num))
                    {
                        notes[i].Amt.Text = String.Format(appCulture, "{0:C}", notes[i].CurrencyDeno * num);
                        if (notes[i].Count.Text.Length <= 5)
                            notes[i].Count.Text = num + "";

                        TempFinal += notes[i].CurrencyDeno * num;
                    }
                    else
                    {
                        notes[i].Amt.Text = String.Format(appCulture, "{0:C}", 0);
                    }
                }
                //CALCULATION FOR COINS
                i = 0;
                if (coins != null)
                    while (i < coins.Count())
                    {
                        int num;
                        if (int.TryParse(coins[i].Count.Text, out num))
                        {
                            coins[i].Amt.Text = String.Format(appCulture, "{0:C}", coins[i].CurrencyDeno * num);

                            if (coins[i].Count.Text.Length <= 5)
                                coins[i].Count.Text = num + "";

                            TempFinal += coins[i].CurrencyDeno * num;
                        }
                        else
                        {
                            coins[i].Amt.Text = String.Format(appCulture, "{0:C}", 0);
                        }

                        i++;
                    }

                //REVERT THE FINAL AMOUNT INTO FINAL VARIABLE AND DISPLAY
                FinalAmount = TempFinal;
                TOTALAMOUNT.Text = "Total Currency: " + String.Format(appCulture, "{0:C}", TempFinal);

                //IF COUNTRY NAME IS INDIA THEN USE FINANCIAL TOOLS METHOD TO GET TOTAL IN RUPEE WORDS
                if (appCulture.DisplayName.ToUpper().IndexOf("INDIA", 0) != -1)  // INDIA---
                {
                    TotalAmtInWordsIND.Text = "Total:" + Environment.NewLine;
                    TotalAmtInWordsIND.Text += "In words: " + FinancialTools.GetAmountinWords(TempFinal);
                    TotalAmtInWordsIND.IsVisible = true;
                    TotalAmtInWordsINTERNATIONAL.IsVisible = false;
                }
                else //IF COUNTRY NAME OTHER THEN USE MULTICURRENCY UTIL TO GET TOTAL CURRENCY
                {
                    TotalAmtInWordsINTERNATIONAL.Text = "Total:" + Environment.NewLine;
                    MultiCurrency mc = new MultiCurrency(Criteria.Numbers);
                    TotalAmtInWordsINTERNATIONAL.Text += mc.ConvertToWord(TempFinal.ToString(), Color.Brown);
                    TotalAmtInWordsINTERNATIONAL.Text += "\n";
                    TotalAmtInWordsIND.IsVisible = false;
                    TotalAmtInWordsINTERNATIONAL.IsVisible = true;
                }                
                //CASH TALLY SETTING TEXT COLORS AND VALUES
                if (App.IsTallyEnabled)
                    if (physicalcash != null)
                    {
                        if (FinalAmount < App.SystemBalance)
                        {
                            tallyresult.Text = String.Format(appCulture, "You have {0:C} Less in the denominations\n", (App.SystemBalance - FinalAmount));
                            physicalcash.TextColor = Color.Red;
                            tallyresult.TextColor = Color.Red;
                        }
                        else if (FinalAmount > App.SystemBalance)
                        {
                            tallyresult.Text = String.Format(appCulture, "You have {0:C} more in the denominations\n", (FinalAmount - App.SystemBalance));
                            physicalcash.TextColor = Color.Blue;
                            tallyresult.TextColor = Color.Blue;
                        }
                        else if (FinalAmount == App.SystemBalance)
                        {
                            tallyresult.Text = String.Format(appCulture, "You have Perfectly tally the cash! Great Job\n");
                            physicalcash.TextColor = Color.Green;
                            tallyresult.TextColor = Color.Green;
                        }
                    }
                if (App.IsTallyEnabled && !App.IsOpened)
                    if (displayed)
                    {
                        //threads will run, threads are used here to give freedom for app 
                        //irrecpective of status running in bg, it will give proper balnace showing
                        if (status_thread != null)
                            status_thread.Abort();
                        status_thread = new Thread(new ThreadStart(this.ShowStatus));
                        status_thread.Start();
                    }
            }
            catch { }
        }

        //CLEARING DENOMINATIONS
        void clear()
        {
            long TempFinal = 0;
            int i = 0;
            if (notes != null)
                while (i < notes.Count())
                {
                    notes[i].Count.Text = "";
                    int num;
                    if (int.TryParse(notes[i].Count.Text, out num))
                    {
                        notes[i].Amt.Text = String.Format(appCulture, "{0:C}", notes[i].CurrencyDeno * num);
                        TempFinal += notes[i].CurrencyDeno * num;
                    }
                    else
                    {
                        notes[i].Amt.Text = String.Format(appCulture, "{0:C}", 0);
                    }
                    i++;
                }
            i = 0;
            if (coins != null)
                while (i < coins.Count())
                {
                    coins[i].Count.Text = "";
                    int num;
                    if (int.TryParse(coins[i].Count.Text, out num))
                    {
                        coins[i].Amt.Text = String.Format(appCulture, "{0:C}", coins[i].CurrencyDeno * num);
                        TempFinal += coins[i].CurrencyDeno * num;
                    }
                    else
                    {
                        coins[i].Amt.Text = String.Format(appCulture, "{0:C}", 0);
                    }

                    i++;
                }
            FinalAmount = TempFinal;
            TOTALAMOUNT.Text = "Total Currency: " + String.Format(appCulture, "{0:C}", TempFinal);
            TotalAmtInWordsIND.Text = "";
            TotalAmtInWordsINTERNATIONAL.Text = "";

            if (App.IsTallyEnabled)
            {
                if (physicalcash != null)
                    physicalcash.TextColor = Color.Black;
                if (tallyresult != null)
                    tallyresult.Text = "";

                App.IsOpened = false;
                App.opennedID = "";
                App.opennedTitle = "";
            }
        }

        /// <summary>
        /// Gets Denominations from database into out variables
        /// </summary>
        /// <param name="n">Notes out</param>
        /// <param name="c">Coins out</param>
        /// <returns>returns whether values retrived or not</returns>
        int GetDeno(out int[] n, out int[] c)
        {
            SQLiteConnection conn = null;
            try
            {
                conn = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect("DENOMINATIONS");
                //CHECK THE CONNECTION
                if (conn == null)
                {
                    n = null;
                    c = null;
                    return 0;
                }

                //CREATE A TABLE
                conn.CreateTable<AppSettings>(CreateFlags.None);

                //CHECKING RECORDS IN DATABASE
                List<AppSettings> opts = conn.Query<AppSettings>("SELECT * FROM ApplicationSettings");
                if (opts.Count() == 0)
                {
                    //IF RECORDS ARE EMPTY INSERT A RECORD
                    int result = conn.Insert(new AppSettings() { IsFirstRun = true, NotesDeno = "100|500|1000|5000|20000", CoinsDeno = "1|2|5|10|20" });
                    if (result != 0)
                    {
                        n = null;
                        c = null;
                        return 2;
                    }
                }
                else
                {
                    //IF DENOMINATIONS OF JUST EMPTY DONOT DO ANYTHING JUST NOTIFY THIS
                    if (!string.IsNullOrEmpty(opts[0].NotesDeno))
                        n = opts[0].ExtractDenominations(opts[0].NotesDeno);
                    else
                        n = null;

                    if (!string.IsNullOrEmpty(opts[0].CoinsDeno))
                        c = opts[0].ExtractDenominations(opts[0].CoinsDeno);
                    else
                        c = null;
                    return 3;
                }
            }
            catch (Exception)
            {
                n = null;
                c = null;
                return 4;
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
            n = null;
            c = null;
            return 5;
        }

        

        #endregion Methods

        //Method to Search the View for given index
        public View GetView(int col,int row)
        {
            foreach (View  child in grid.Children)
            {
                if (col == Grid.GetColumn(child ))
                {
                    if (row == Grid.GetRow(child ))
                    {
                        return child ;
                    }
                }
            }
            return null;
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private void InitializeComponent()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(MainPage));
        }

        #region Toolbar Menu Items

        private  void ShareDenominations()
        {
            //FORMATTING MESSAGE
            string msg = "";
            try
            {
            int i = 0;
            msg = "DENOMINATIONS" + Environment.NewLine;
            while (i < notes.Count())
            {
                msg += notes[i].CurrencyDeno.ToString() + " X " + notes[i].Count.Text +" = "+ notes[i].Amt.Text + Environment.NewLine;
                i++;
            }
            i = 0;
            
            if (coins != null)
            {
                if (coins.Count() > 0)
                    msg += "--------------------------" + Environment.NewLine;
                while (i < coins.Count())
                {
                    msg += coins[i].CurrencyDeno.ToString() + " X " + coins[i].Count.Text + " = " + coins[i].Amt.Text + Environment.NewLine;
                    i++;
                }
            }
            msg += Environment.NewLine + TOTALAMOUNT.Text + Environment.NewLine;
            if (appCulture.DisplayName.ToUpper().IndexOf("INDIA", 0) != -1)  // INDIA---
                msg += Environment.NewLine + TotalAmtInWordsIND.Text;
            else
                msg += Environment.NewLine + TotalAmtInWordsINTERNATIONAL.Text;
            }
            catch { }
            var shareMessage = new ShareMessage
            {
                Title= "Cashcalc+",
                Text = msg
            };
             CrossShare.Current.Share(shareMessage);
        }
        private  void OpenSaveCalculation() {
           Navigation.PushAsync(new SaveCalculation(GetSaveString(), FinalAmount));
        }
        private  void OpenExchangeRate() {
           DeviceInformation info = new DeviceInformation();
            if (!info.IsConnected())
            {
                DisplayAlert(
                "You're offline",
                "We're sorry, this application do not work without Internet connection (VPN\n" +
                "Please confirm that your device is connected to internet, and then try again.",
                 "OK");

            return;
            }
            Navigation.PushAsync(new ExchangeRate(DATABASE.GetCountryName().ToUpper(), FinalAmount));
        }

        private  void OpenCommunique() {


            DeviceInformation info = new DeviceInformation();
            if (!info.IsConnected())
            {
                DisplayAlert(
                "You're offline",
                "We're sorry, this application do not work without Internet connection (VPN\n" +
                "Please confirm that your device is connected to internet, and then try again.",
                 "OK");

                return;
            }
            Navigation.PushAsync(new Communique());
        }
        private async void ConfirmDeleteAll()
        {
            bool isResult = await DisplayAlert("Confirmation", "Are you sure you want to delete the complete cash balance settings, Remember you will loose whole data downloaded including exchange rate" + Environment.NewLine +
                "No whole data remains in the app" + Environment.NewLine +
                "Pls restart app for freshness" + Environment.NewLine +
                "Do you wish to proceed", "YES", "NO");
            if (isResult)
            {
                DATABASE.DeleteAllDenomiations();
            }
        }
        private  void OpenSettings() {
            Navigation.PushAsync(new Settings(false));
        }
        private  void OpenAbout() {
            Navigation.PushAsync(new About());
        }

        private void ResetAll_Clicked(object sender, EventArgs args)
        {
            clear();
            if (ads != null)
                if (App.LorraRoADEnabled)
                    ads.RetrieveAd();
        }

        private async void DeleteRecord_Clicked(object sender, EventArgs args)
        {
            if (App.opennedID != "")
                if (await DisplayAlert("Delete", "Are you sure you want to delete deno record for (" + App.opennedTitle, "Delete", "CANCEL"))
                {
                    if (App.opennedID == "")
                    {
                        await DisplayAlert("Failure", "You have not opened your saved denominations\nClick Open Record and try to delete\nIf you want to clear denominations please click Reset" + App.opennedTitle, "OK", "");
                    }
                    else
                    {
                        if (DATABASE.DeleteRecord(App.opennedID) == 1)
                        {
                            clear();
                        }
                    }
                }
        }
        #endregion Toolbar Menu Items
    }
    #endregion MAINPAGE CLASS
}
