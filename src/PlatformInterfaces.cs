namespace CashCalC_Plus
{
    /// <summary>
    /// Implemented by the platform (the Google interstitial ad, closing the app).
    /// </summary>
    public interface IAdInterstitial
    {
        void ShowAd();
    }

    public interface ICloseApplication
    {
        void closeApplication();
    }
}
