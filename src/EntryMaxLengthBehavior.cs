using Xamarin.Forms;

namespace CashCalC_Plus
{
    /// <summary>
    /// Entry max length behavior.
    /// </summary>
    public class EntryMaxLengthBehavior : Behavior<Entry>
    {
        /// <summary>
        /// Gets or sets the maximum length.
        /// </summary>
        /// <value>The length of the max.</value>
        public int MaxLength { get; set; }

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
        /// <param name="e">Event.</param>
        void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            Entry entry = (Entry)sender;

            if (entry == null)
                return;

            // A MaxLength of zero (the default) rejects any non-empty text.
            if ((entry.Text != null) && (entry.Text.Length > MaxLength))
            {
                // The handler is unhooked while restoring so that the assignment does not re-enter
                // this check.
                entry.TextChanged -= OnEntryTextChanged;
                // The whole previous value is restored rather than truncated, so an over-long
                // paste is discarded entirely.
                entry.Text = e.OldTextValue;
                entry.TextChanged += OnEntryTextChanged;
            }

        }
    }
}
