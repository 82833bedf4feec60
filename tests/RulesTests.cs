using CashCalC_Plus;
using Xunit;

namespace CashCalC_Plus.Tests
{
    public class RulesTests
    {
        [Fact]
        public void ExtractDenominations_parses_pipe_lists()
        {
            var settings = new AppSettings();
            Assert.Equal(new[] { 1000, 500, 200 }, settings.ExtractDenominations("1000|500|200"));
            Assert.Equal(new[] { 500, 100, 20 }, settings.ExtractDenominations("$500|$100|$20"));
            Assert.Equal(new[] { 5, 10 }, settings.ExtractDenominations("5||10|"));
            Assert.Null(settings.ExtractDenominations("$$"));
            Assert.Null(settings.ExtractDenominations(null));
        }

        [Fact]
        public void GetAmountinWords_uses_indian_groups()
        {
            Assert.Equal("THREE THOUSAND THIRTY ONLY", FinancialTools.GetAmountinWords(3030));
            Assert.Equal("ONE LAKH TWENTY THREE THOUSAND FOUR HUNDRED FIFTY SIX ONLY", FinancialTools.GetAmountinWords(123456));
            Assert.Equal("TWELVE CRORES THIRTY FOUR LAKHS FIFTY SIX THOUSAND SEVEN HUNDRED EIGHTY NINE ONLY", FinancialTools.GetAmountinWords(123456789));
            Assert.Equal("FORTY ONLY", FinancialTools.GetAmountinWords(40));
            Assert.Equal("TWO BILLIONS ONE CRORE  ONLY", FinancialTools.GetAmountinWords(2010000000));
            Assert.Equal("ZERO  ONLY", FinancialTools.GetAmountinWords(0));
        }
    }
}
