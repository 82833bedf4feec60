using System.Linq;
using Xamarin.Forms;

namespace CashCalC_Plus
{
    /// <summary>
    /// Numeric validation behavior.
    /// </summary>
    public class NumericValidationBehavior : Behavior<Entry>
    {
        /// <summary>
        /// Attach the behaviour.
        /// </summary>
        /// <param name="entry">Entry.</param>
        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        /// <summary>
        /// Detach the behaviour.
        /// </summary>
        /// <param name="entry">Entry.</param>
        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        /// <summary>
        /// Raises the entry text changed event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Arguments.</param>
        private static void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            // Empty or whitespace-only text is left untouched, so clearing the field is allowed.
            if (!string.IsNullOrWhiteSpace(args.NewTextValue))
            {
                // Every non-digit is dropped, so a pasted string keeps all its digits. Setting Text
                // raises TextChanged again, and the check then finds only digits.
                bool ip = args.NewTextValue.ToCharArray().All(IsDigit);
                ((Entry)sender).Text = ip ? args.NewTextValue : new string(args.NewTextValue.Where(IsDigit).ToArray());
            }
        }

        /// <summary>
        /// Checks whether input is digit or not.
        /// </summary>
        /// <returns><c>true</c>, if the character is a digit, <c>false</c> otherwise.</returns>
        /// <param name="c">The character to be checked.</param>
        private static bool IsDigit(char c)
        {
            // Only ASCII 0-9 count, so signs, decimal points and other digit scripts are rejected.
            return c >= '0' && c <= '9';
        }
    }
}
