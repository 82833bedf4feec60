// Stand-in for the MultiCurrency amount-to-words converter (not on NuGet); Humanizer spells the amount.
using Humanizer;
using Xamarin.Forms;

public enum Criteria
{
    Numbers
}

public class MultiCurrency
{
    public MultiCurrency(Criteria criteria)
    {
    }

    /// <summary>Spells the whole amount in English words; the colour is the caller's text colour.</summary>
    public string ConvertToWord(string amount, Color color)
    {
        return long.Parse(amount).ToWords();
    }
}
