/*
 * Builds the app's drawer page. The master side lists saved tallies read from DATABASE, and the
 * detail side hosts a MainPage inside a NavigationPage. Each time the drawer opens, SavedTallies
 * is cleared and refilled from DATABASE.GetCalcRecordList(), so the list shows what is stored at
 * that moment. Tapping a row replaces Detail with a MainPage built from that record's DenoList and
 * stores its title and ID in App statics. The clear-list button sums the counts of every record
 * from DATABASE.GetTodayRecordList() into one merged DenoList and opens it the same way, unless
 * any summed count passes 9999.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CashCalC_Plus
{
    /// <summary>
    /// Navigation drawer master detail page.
    /// </summary>
    public class MasterDetailedCalc : MasterDetailPage
    {
        /// <summary>
        /// The SavedList ListView.
        /// </summary>
        private ListView SavedList;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:CashCalC_Plus.MasterDetailedCalc"/> class.
        /// </summary>
        public MasterDetailedCalc()
        {
            // Remove Navigation Bar from MasterDetailedCalcPage
            NavigationPage.SetHasNavigationBar(this, false);
            Title = "";

            // One collection instance is created here and reused: the drawer handler clears and
            // refills it on every open rather than replacing it.
            SavedTallies = new ObservableCollection<SavedListModel>();

            // set page attributes.
            MasterBehavior = MasterBehavior.Default;

            // Create Savelist listview.
            SavedList = new ListView()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowHeight = 75,
                Margin = new Thickness(0, 20, 0, 20),
                ItemTemplate = new DataTemplate(typeof(CustomViewCell))
            };

            // Create progress indicator.
            ActivityIndicator indicator = new ActivityIndicator()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Color = Color.Black,
                IsVisible = true
            };

            // Create Clear List Button.
            Button buttonClearList = new Button
            {
                Text = App.ContentPageSavedListButtonText,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.LightSalmon,
                CornerRadius = 15,
                FontSize = 15,
                Margin = new Thickness(0, 20, 0, 20)
            };

            // Declared outside the try so the drawer handler can capture it; if construction
            // throws before the assignment it stays null, which is why the handler checks it
            // before setting Text.
            Label headingLabel = null;

            try
            {
                // Create master page label.
                headingLabel = new Label()
                {
                    Text = App.EmptySavedList,
                    FontSize = 15,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Center
                };

                // Create master page.
                Master = new ContentPage
                {
                    Title = App.ContentPageSavedList,
                    Content = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Children =
                        {
                            headingLabel,
                            indicator,
                            SavedList,
                            buttonClearList
                        },
                        BackgroundColor=Color.Snow
                    }
                };

            }
            catch (Exception)
            { }

            // Pull-to-refresh only ends the refreshing state and reloads nothing; the list is
            // rebuilt only when the drawer opens.
            SavedList.IsPullToRefreshEnabled = true;
            // The command path waits one second before ending the refresh, while the Refreshing
            // event path below ends it at once; both set IsRefreshing to false.
            SavedList.RefreshCommand = new Command(FireAndForgetRefresh);
            SavedList.Refreshing += async (sender, e) => await HandleRefreshing();
            SavedList.ItemTapped += async (sender, e) => await HandleItemTappedAsync(sender, e);
            buttonClearList.Clicked += async (sender, e) => await HandleButtonClickedAsync(sender, e);

            // Create detail page.
            Detail = new NavigationPage(new MainPage(""));
            // This handler fires on both opening and closing; only the opening case does any work.
            IsPresentedChanged += (sender, e) =>
            {
                if (IsPresented)
                {
                    indicator.IsRunning = true;
                    indicator.IsVisible = true;

                    // Clearing first keeps rows from the previous open from being listed twice.
                    SavedTallies.Clear();

                    // get list of stored records from local database
                    Denomination[] denListModel = DATABASE.GetCalcRecordList();

                    if (denListModel != null)
                    {
                        foreach (var recordModel in denListModel)
                        {
                            if (!string.IsNullOrEmpty(recordModel.Title))
                            {
                                // Titles over 22 characters are cut to 22 and " ..." is appended,
                                // so a 30-character title shows as 26 characters. The shortened
                                // text is written back into the record object, and it is also what
                                // a later tap stores in App.opennedTitle.
                                if (recordModel.Title.Length > 22)
                                {
                                    recordModel.Title = recordModel.Title.Substring(0, 22) + " ...";
                                }
                            }
                            // The save time is converted to local time and formatted as
                            // day-month-two-digit-year with a 12-hour clock and AM/PM, prefixed by
                            // App.Saved_On.
                            SavedTallies.Add(new SavedListModel()
                            {
                                ID = recordModel.ID,
                                DenoList = recordModel.DenoList,
                                Title = recordModel.Title,
                                SavedDateTime = App.Saved_On + recordModel.LastModifiedOn.ToLocalTime().ToString("dd-MM-yy,  hh:mm tt"),
                                Amount = recordModel.Amount.ToString()
                            });
                        }
                    }
                    if (headingLabel != null && (denListModel == null || denListModel.Length == 0))
                    {
                        // The query gives an empty array when nothing is saved; the list heading
                        // is shown when tallies are listed.
                        headingLabel.Text = App.EmptySavedList;
                    }
                    else if (headingLabel != null)
                    {
                        headingLabel.Text = App.ContentPageSavedList;
                    }

                    // update savelist listview item source.
                    SavedList.ItemsSource = SavedTallies;

                    indicator.IsRunning = false;
                    indicator.IsVisible = false;
                }
            };

            // Set background image for masterpage.
            BackgroundImage = "AppBackground.png";
        }

        /// <summary>
        /// Custom view cell for the SavedList ListView.
        /// </summary>
        public class CustomViewCell : ViewCell
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="T:CashCalC_Plus.MasterDetailedCalc+CustomViewCell"/> class.
            /// </summary>
            public CustomViewCell()
            {
                // Each label's text comes from a binding whose property path is the App constant
                // passed, resolved against the row's item.
                var tvTitle = new Label { TextColor = Color.DarkBlue, FontSize = 17, Margin = new Thickness(5, 5, 5, 5) };
                tvTitle.SetBinding(Label.TextProperty, App.ItemSourceTitle);

                var tvCalAmount = new Label { TextColor = Color.DarkBlue, FontSize = 17, Margin = new Thickness(5, 20, 5, 5) };
                tvCalAmount.SetBinding(Label.TextProperty, App.ItemSourceAmt);

                var tvDate = new Label { TextColor = Color.DarkBlue, FontSize = 13, FontAttributes = FontAttributes.Bold, Margin = new Thickness(0, 5, 0, 5) };
                tvDate.SetBinding(Label.TextProperty, App.ItemSourceSaveDate);

                // A vertical stack holds the title above a horizontal row of amount, a fixed hint
                // and the save date; the whole stack is wrapped in a rounded Frame below.
                var horizontalContent = new StackLayout
                {
                    Padding = new Thickness(5, 5),
                    Margin = new Thickness(0, 5, 0, 5),
                    Spacing = 10,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };

                var txtContent = new StackLayout
                {
                    Padding = new Thickness(5, 5),
                    Margin = new Thickness(0, 5, 0, 5),
                    Spacing = 5
                };
                txtContent.Orientation = StackOrientation.Horizontal;
                txtContent.HorizontalOptions = LayoutOptions.StartAndExpand;

                horizontalContent.Orientation = StackOrientation.Vertical;
                horizontalContent.Children.Add(tvTitle);

                txtContent.Children.Add(tvCalAmount);
                // This hint label has fixed text and no binding, so it reads the same on every
                // row.
                txtContent.Children.Add(new Label { FontSize = 13, TextColor = Color.DarkBlue, FontAttributes = FontAttributes.Bold, Text = App.lClickToOpen, Margin = new Thickness(0, 20, 20, 5) });
                txtContent.Children.Add(tvDate);

                horizontalContent.Children.Add(txtContent);

                var cellWrapper = new Frame
                {
                    BackgroundColor = Color.AliceBlue,
                    CornerRadius = 5,
                    BorderColor = Color.LightBlue,
                    Padding = new Thickness(5, 5),
                    Margin = new Thickness(5, 0),
                    Content = horizontalContent
                };

                View = cellWrapper;
            }
        }

        /// <summary>
        /// The saved tallies listed in the drawer.
        /// </summary>
        public ObservableCollection<SavedListModel> SavedTallies { get; set; }

        /// <summary>
        /// Raises the appearing event.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Fires the and forget refresh.
        /// </summary>
        private async void FireAndForgetRefresh()
        {
            // Runs as async void from the refresh command, so the caller does not wait. After one
            // second the end-of-refresh step is posted to the main thread.
            await Task.Delay(TimeSpan.FromSeconds(1));

            Device.BeginInvokeOnMainThread(EndFireAndForgetRefresh);
        }

        /// <summary>
        /// Ends the fire and forget refresh.
        /// </summary>
        private void EndFireAndForgetRefresh()
        {
            // Both the property and EndRefresh are used to stop the spinner; EndFireAndForgetGet
            // does the same work.
            SavedList.IsRefreshing = false;
            SavedList.EndRefresh();
        }

        /// <summary>
        /// Handles the refreshing.
        /// </summary>
        /// <returns>The refreshing.</returns>
        private async Task HandleRefreshing()
        {
            // Contains no await, so it completes at once after queueing the end-of-refresh call on
            // the main thread.
            Device.BeginInvokeOnMainThread(EndFireAndForgetGet);
        }

        /// <summary>
        /// Ends the fire and forget get.
        /// </summary>
        private void EndFireAndForgetGet()
        {
            SavedList.IsRefreshing = false;
            SavedList.EndRefresh();
        }

        /// <summary>
        /// Handles the item tapped event.
        /// </summary>
        /// <returns>The item tapped async.</returns>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event.</param>
        private async Task HandleItemTappedAsync(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // If the tapped item is not a SavedListModel, the cast gives null and the Title
                // read below throws. The empty catch then leaves the drawer and the detail page
                // unchanged.
                var tappedItemObject = e.Item as SavedListModel;

                // open selected list item.
                App.CurrentDeno = "";
                App.IsOpened = true;
                App.opennedTitle = tappedItemObject.Title;
                App.opennedID = tappedItemObject.ID;

                // Replacing Detail with a fresh NavigationPage discards the previous MainPage and
                // its navigation stack.
                Detail = new NavigationPage(new MainPage(tappedItemObject.DenoList));
                // Clearing the selection removes the row highlight, so the row appears unselected
                // the next time the drawer opens.
                SavedList.SelectedItem = null;
                IsPresented = false;

            }
            catch
            { }
        }

        /// <summary>
        /// Handles the button clicked async.
        /// </summary>
        /// <returns>The button clicked async.</returns>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event.</param>
        private async Task HandleButtonClickedAsync(object sender, EventArgs e)
        {
            Int32[] DenominationCountArr;
            Int32[] DenominationCountArr2;
            bool savelistOverflowFlag = false;

            // Only the lengths of these two arrays are used below: they size the running totals
            // and decide which records' sections take part. The call sits outside the try, so an
            // exception here is not caught by this method.
            DATABASE.GetDeno(out DenominationCountArr, out DenominationCountArr2);

            // get new and open deno lists
            savelistOverflowFlag = false;
            Denomination[] recordModel = null;

            try
            {
                // A null result leads to the empty-list alert at the end. An empty array skips the
                // loop and opens a tally whose totals are all zero.
                recordModel = DATABASE.GetTodayRecordList();
                if (recordModel != null)
                {
                    // These hold the running totals per slot, one array per section; C#
                    // initialises them to zero.
                    Int32[] tempIntArr1 = new Int32[DenominationCountArr.Count()];
                    Int32[] tempIntArr2 = new Int32[DenominationCountArr2.Count()];

                    AppSettings obj = new AppSettings();

                    for (int j = 0; j < recordModel.Count(); j++)
                    {
                        string newDenoList = "";
                        string openedDenoList = "";

                        // DenoList holds two sections split by the first ':': the part before
                        // feeds the first totals, the part after feeds the second. Without a ':'
                        // the second section stays empty.
                        if (recordModel[j].DenoList.Length > 0)
                        {
                            if (recordModel[j].DenoList.IndexOf(":") != -1)
                            {
                                newDenoList = recordModel[j].DenoList.Substring(0, recordModel[j].DenoList.IndexOf(":"));
                                openedDenoList = recordModel[j].DenoList.Substring(recordModel[j].DenoList.IndexOf(":") + 1);
                            }
                            else
                            {
                                newDenoList = recordModel[j].DenoList;
                            }
                        }

                        Int32[] DenominationCountArr1 = obj.ExtractDenominations(newDenoList);    //deno array from list1
                        Int32[] DenominationCountArr2_1 = obj.ExtractDenominations(openedDenoList);    //deno array from list2

                        // A section is summed only when ExtractDenominations returns an array as
                        // long as the totals. A section that returns null or an array of another
                        // length adds nothing. Example: per-record arrays [2,0,5] and [1,4,0] sum
                        // to [3,4,5].
                        if ((DenominationCountArr1 != null) && (DenominationCountArr != null) && DenominationCountArr.Count() == DenominationCountArr1.Count())
                        {
                            for (int i = 0; i < DenominationCountArr.Count(); i++)
                            {
                                tempIntArr1[i] = tempIntArr1[i] + DenominationCountArr1[i];    //save denominations in temp for future

                                // The limit is checked per slot after each addition: a total of
                                // exactly 9999 passes, while 9000 plus 1000 gives 10000 and sets
                                // the flag.
                                if (tempIntArr1[i] > 9999)
                                {
                                    savelistOverflowFlag = true;
                                    break;
                                }
                            }
                        }

                        // Stops reading further records as soon as the first section overflows. An
                        // overflow in the second section below sets the same flag, which is never
                        // reset, so the alert path is still taken.
                        if (savelistOverflowFlag == true)
                        {
                            break;
                        }

                        if ((DenominationCountArr2_1 != null) && (DenominationCountArr2 != null) && DenominationCountArr2.Count() == DenominationCountArr2_1.Count())
                        {
                            for (int i = 0; i < DenominationCountArr2.Count(); i++)
                            {
                                tempIntArr2[i] = tempIntArr2[i] + DenominationCountArr2_1[i]; //save denominations in temp for future

                                if (tempIntArr2[i] > 9999)
                                {
                                    savelistOverflowFlag = true;
                                    break;
                                }
                            }
                        }
                    }

                    // Reached only when every record was summed without any total exceeding 9999.
                    if (savelistOverflowFlag == false)
                    {

                        // The totals are joined back into the stored format: '|'-separated counts,
                        // a ':', then the second section, e.g. "2|0|5:1|3".
                        string sDenoList = "";
                        // count marks the first element of each section so that element gets no
                        // leading '|'.
                        int count = 0;

                        //combine deno labels
                        if (tempIntArr1 != null)
                        {
                            // If tempIntArr1 has no slots, the string stays empty and the result
                            // begins with ':'.
                            count = 0;
                            foreach (var value in tempIntArr1)
                            {
                                if (count == 0)
                                {
                                    sDenoList = value.ToString();
                                }
                                else
                                {
                                    sDenoList = sDenoList + "|" + value.ToString();
                                }
                                count = count + 1;
                            }
                        }
                        // tempIntArr2 is never null here. If it has no slots, no ':' is added and
                        // the result holds only the first section, e.g. "3|4|5"; with totals [1,5]
                        // it becomes "3|4|5:1|5".
                        if (tempIntArr2 != null)
                        {
                            count = 0;
                            foreach (var value in tempIntArr2)
                            {
                                if (count == 0)
                                {
                                    sDenoList = sDenoList + ":" + value.ToString();
                                }
                                else
                                {
                                    sDenoList = sDenoList + "|" + value.ToString();
                                }
                                count = count + 1;
                            }
                        }

                        // The merged tally is opened under the default heading, which keeps Delete
                        // hidden, and is not tied to any saved record.
                        App.CurrentDeno = "";
                        App.IsOpened = true;
                        App.opennedTitle = App.CurrentDenoHeading;
                        App.opennedID = "";

                        // The merged string opens in a new MainPage in the same way as a tapped
                        // record's DenoList.
                        Detail = new NavigationPage(new MainPage(sDenoList));
                        IsPresented = false;
                    }
                    else
                    {
                        // The drawer is closed before the alert is awaited.
                        IsPresented = false;
                        await DisplayAlert(App.sClearListOverflow, App.msgListsCannotBeOpenedDueToOverflow, App.lButtonTextOK);
                    }
                }
                else
                {
                    // Only a null result from GetTodayRecordList reaches this branch; the alert
                    // reuses the empty-list text.
                    IsPresented = false;
                    await DisplayAlert(App.ContentPageSavedListButtonText, App.EmptySavedList, App.lButtonTextOK);
                }
            }
            catch (Exception)
            {
                // Any exception raised while reading or merging the records only closes the
                // drawer; no alert is shown.
                IsPresented = false;
            }
        }
    }
}
