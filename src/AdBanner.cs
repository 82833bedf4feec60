/*
 * A Xamarin.Forms view with a wheat background that carries one of six named banner sizes, placed
 * by pages wherever a banner ad belongs.
 */
using Xamarin.Forms;

namespace CashCalC_Plus
{
    public class AdBanner : View
    {
        public AdBanner()
        {
            BackgroundColor = Color.Wheat;
        }

        public enum Sizes
        {
            Standardbanner,
            LargeBanner,
            MediumRectangle,
            FullBanner,
            Leaderboard,
            SmartBannerPortrait
        }

        public Sizes Size { get; set; }
    }
}
