/*
 * Builds a Xamarin.Forms page with two editable lists, notes and coins, each a StackLayout of rows
 * made by addRow. Each row holds a hidden Label at index 0 with its 1-based position as text, an
 * Entry at index 1, and up, down and remove buttons. The row handlers use that position label to
 * index sibling rows, so it must always equal the row's place in its parent. On construction the
 * lists are filled from DATABASE.GetDeno. Save reads each row's Entry in order, converts the text
 * to ints, and passes both arrays to DATABASE.SaveDeno.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace CashCalC_Plus
{
    public class DenoSettings : ContentPage
    {
        Grid noteGrid, coinGrid;
        /// <summary>
        /// When IsFirstRun is true, the save button reads "Save and proceed", and saving opens
        /// MasterDetailedCalc before this page is removed.
        /// </summary>
        public DenoSettings(bool IsFirstRun = false)
        {
            this.Title = "Denominations";

            StackLayout slMain = new StackLayout();
            slMain.VerticalOptions = LayoutOptions.StartAndExpand;

            Label lblNotes = new Label() { Text = "Notes", FontSize = 18, FontAttributes = FontAttributes.Bold };
            slMain.Children.Add(lblNotes);

            StackLayout noteBox = new StackLayout();

            Button btnNoteAddAnother = new Button() { Text = "Add Another", Image = "PlusCircle.png", HorizontalOptions = LayoutOptions.StartAndExpand, BackgroundColor = Color.LightSalmon, CornerRadius = 15, FontSize = 20 };
            
            btnNoteAddAnother.Clicked += (sender, e) => {
                // Numbering the new row as Count + 1 makes its hidden label match the position it
                // takes at the end of the box.
                noteBox.Children.Add(addRow((noteBox.Children.Count + 1).ToString()));
            };

            slMain.Children.Add(noteBox);
            slMain.Children.Add(btnNoteAddAnother);

            Label lblCoins = new Label() { Text = "Coins", FontSize = 18, FontAttributes = FontAttributes.Bold };
            slMain.Children.Add(lblCoins);

            StackLayout coinBox = new StackLayout();

            Button btnCoinAddAnother = new Button() { Text = "Add Another", Image = "PlusCircle.png", HorizontalOptions = LayoutOptions.StartAndExpand, BackgroundColor = Color.LightSalmon,CornerRadius=20 , FontSize = 20 };

            btnCoinAddAnother.Clicked += (sender, e) => {
                coinBox.Children.Add(addRow((coinBox.Children.Count + 1).ToString()));
            };

            slMain.Children.Add(coinBox);
            slMain.Children.Add(btnCoinAddAnother);

            Button btncommit = new Button() { Text = "Save", Image = "save.png", HorizontalOptions = LayoutOptions.Center, BackgroundColor = Color.LightSalmon, CornerRadius = 15, FontSize = 20 };



            if (IsFirstRun)
            {
                btncommit.Text = "Save and proceed";
            }

            // Reads the rows in their on-screen order, so moving values up or down changes the
            // order in which they are saved.
            btncommit.Clicked += async (sender, e) =>
            {
                int[] noteDeno;
                int[] coinDeno;

                try
                {
                // An empty box yields a null array rather than an empty one.
                if (noteBox.Children.Count > 0)
                {
                    noteDeno = new int[noteBox.Children.Count];

                    for (int i = 0; i < noteBox.Children.Count; i++)
                    {
                        // Children[1] is the Entry, because addRow adds the hidden label first.
                        noteDeno[i] = Convert.ToInt32(((Entry)((StackLayout)noteBox.Children[i]).Children[1]).Text);
                    }
                }
                else
                {
                    noteDeno = null;
                }

                if (coinBox.Children.Count > 0)
                {

                    coinDeno = new int[coinBox.Children.Count];
                    for (int i = 0; i < coinBox.Children.Count; i++)
                    {
                        coinDeno[i] = Convert.ToInt32(((Entry)((StackLayout)coinBox.Children[i]).Children[1]).Text);
                    }


                }
                else
                {
                    coinDeno = null;
                }
                }
                catch (FormatException) { return; }
                catch (OverflowException) { return; }

                DATABASE.SaveDeno(noteDeno, coinDeno);


                if (IsFirstRun)
                {
                    await Navigation.PushAsync(new MasterDetailedCalc());
                }

                // The page is removed from the navigation stack after saving, so going back does
                // not return to it.
                Navigation.RemovePage(this);
            };

            //Load existing values
            int[] savedNotes, savedCoins;
            // Each saved value gets a fresh row, and its Entry is found at Count - 1, the row just
            // added.
            DATABASE.GetDeno(out savedNotes, out savedCoins);

            if (savedNotes != null)
            {
                foreach (int noteVal in savedNotes)
                {
                    noteBox.Children.Add(addRow((noteBox.Children.Count + 1).ToString()));
                    ((Entry)((StackLayout)noteBox.Children[noteBox.Children.Count - 1]).Children[1]).Text = noteVal.ToString();
                }
            }

            if (savedCoins != null)
            {
                foreach (int coinVal in savedCoins)
                {
                    coinBox.Children.Add(addRow((coinBox.Children.Count + 1).ToString()));
                    ((Entry)((StackLayout)coinBox.Children[coinBox.Children.Count - 1]).Children[1]).Text = coinVal.ToString();
                }
            }


            slMain.Children.Add(btncommit);

            // The ad area is added only when App.LorraRoADEnabled is set; RetrieveAd is called
            // after the control has been placed in the layout.
            if (App.LorraRoADEnabled)
            {
                LorraRoAdsManager objAds = new LorraRoAdsManager();

                StackLayout slAds = new StackLayout() { HeightRequest = 180, VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.Fill, BackgroundColor = Color.Transparent };

                slAds.Children.Add(objAds.GetControl());
                slMain.Children.Add(slAds);

                objAds.RetrieveAd();

            }

            // An empty label 100 units tall adds blank space below the last element.
            slMain.Children.Add(new Label() { HeightRequest = 100});


            Content = new ScrollView { Content = slMain };


            this.BackgroundImage = "logo.png";
        }

        /// <summary>
        /// Builds one row; id is the row's 1-based position as text, and it is stored in the hidden
        /// label.
        /// </summary>
        StackLayout addRow(String id)
        {
            StackLayout newrow = new StackLayout();
            newrow.VerticalOptions = LayoutOptions.StartAndExpand;
            newrow.HorizontalOptions = LayoutOptions.CenterAndExpand;
            newrow.Orientation = StackOrientation.Horizontal;
            newrow.Padding = new Thickness(0, 0, 0, 0);
            newrow.Margin = new Thickness(0, 0, 0, 0);
            newrow.HeightRequest = 30;

            Entry eid = new Entry() { Keyboard = Keyboard.Numeric, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.Center, WidthRequest = 200, BackgroundColor = Color.LightYellow, FontSize = 20, Margin = new Thickness(10, 0, 10, 0), HorizontalTextAlignment = TextAlignment.Center };
            eid.Behaviors.Add(new NumericValidationBehavior());
            eid.Behaviors.Add(new EntryMaxLengthBehavior() {MaxLength =  20});
            eid.VerticalOptions = LayoutOptions.FillAndExpand;

            Label sr = new Label() { Text = id, IsVisible = false, HeightRequest = 20 } ;


            newrow.Children.Add(sr);
            newrow.Children.Add(eid);
            Button btnUp = new Button() { Image = "ChevronUp.png", BackgroundColor = Color.Transparent, WidthRequest = 20 };
            
            // Swaps Entry texts with the row above, not the row objects, so every position label
            // stays correct. For example, a row labelled "3" swaps the texts of Children[2] and
            // Children[1], while a row labelled "1" does nothing.
            btnUp.Clicked += (sender, e) => 
            {
                StackLayout msl = (StackLayout)newrow.Parent;

                //if selected one is non-zero and its non-first 
                if (Convert.ToInt32(sr.Text) - 1 > 0)
                {
                    String old = ((Entry)((StackLayout)msl.Children[Convert.ToInt32(sr.Text) - 2]).Children[1]).Text;

                    ((Entry)((StackLayout)msl.Children[Convert.ToInt32(sr.Text) - 2]).Children[1]).Text = ((Entry)((StackLayout)msl.Children[Convert.ToInt32(sr.Text) - 1]).Children[1]).Text;

                    ((Entry)((StackLayout)msl.Children[Convert.ToInt32(sr.Text) - 1]).Children[1]).Text = old;

                }
            };

            Button btnDown = new Button() { Image = "ChevronDown.png", BackgroundColor = Color.Transparent, WidthRequest = 20 };
            // Swaps Entry texts with the row below when one exists. For example, in a box of 4
            // rows, the row labelled "4" fails 4 < 4 and does nothing.
            btnDown.Clicked += (sender, e) => 
            {
                StackLayout msl = (StackLayout)newrow.Parent;

                if (Convert.ToInt32(sr.Text) < msl.Children.Count)
                {
                    String old = ((Entry)((StackLayout)msl.Children[Convert.ToInt32(sr.Text) - 1]).Children[1]).Text;

                    ((Entry)((StackLayout)msl.Children[Convert.ToInt32(sr.Text) - 1]).Children[1]).Text = ((Entry)((StackLayout)msl.Children[Convert.ToInt32(sr.Text)]).Children[1]).Text;

                    ((Entry)((StackLayout)msl.Children[Convert.ToInt32(sr.Text)]).Children[1]).Text = old;

                }
            };

            Button btnClose = new Button() { Image = "Database3Remove.png", BackgroundColor = Color.Transparent, WidthRequest = 20 };
            // Removes the row at its label position minus one, then renumbers every remaining row
            // from 1. For example, removing row 2 of 4 relabels the old rows 3 and 4 as 2 and 3.
            btnClose.Clicked += (sender, e) => 
            {
                StackLayout msl = (StackLayout)newrow.Parent;

                msl.Children.RemoveAt(Convert.ToInt32(sr.Text) - 1);

               

                for (int i = 0; i < msl.Children.Count; i++)
                {
                    var oSL = (Label)((StackLayout)msl.Children[i]).Children[0];
                    oSL.Text = (i + 1).ToString();
                }
                
            };

            newrow.Children.Add(btnUp);
            newrow.Children.Add(btnDown);
            newrow.Children.Add(btnClose);
            

            return newrow;
        }

        /// <summary>
        /// Removes the child at index a from the parent of sl, not from sl itself, then renumbers
        /// each remaining row's label from 1 in the same way as the remove button.
        /// </summary>
        void removeDeno(ref StackLayout sl, int a)
        {
            StackLayout rlmsl = (StackLayout)sl.Parent;

            rlmsl.Children.RemoveAt(a);


            for (int i = 0; i < rlmsl.Children.Count(); i++)
            {
                StackLayout oSL = (StackLayout)rlmsl.Children[i];
                Label rlsr = (Label)oSL.Children[0];
                rlsr.Text = (i + 1).ToString();
                oSL.Children[0] = rlsr;
                rlmsl.Children[i] = oSL;
            }

        }
    }
}
