/*
 * Builds a tabbed about screen titled with the app name, holding the app, system and LorraRo tabs
 * in that order.
 */
using Xamarin.Forms;

namespace CashCalC_Plus
{
    public class About : TabbedPage
    {
        public About()
        {
            this.Title = "CashCalC Plus \u00A9";
            this.Children.Add(new AboutAppTab());
            this.Children.Add(new AboutInfoTab());
            this.Children.Add(new AboutLorraRoTab());
        }
    }
}
