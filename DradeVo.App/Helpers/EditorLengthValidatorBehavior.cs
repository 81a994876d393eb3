/*
 * Caps an Editor's text at MaxLength by undoing any change that makes it longer, restoring the
 * previous text.
 */
using Xamarin.Forms;

namespace DradeVo.App.Helpers
{
    public class EditorLengthValidatorBehavior : Behavior<Editor>
    {
        /// <summary>
        /// Defaults to 0 when unset, which reverts every non-empty edit.
        /// </summary>
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(Editor bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnEntryTextChanged;
        }

        protected override void OnDetachingFrom(Editor bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= OnEntryTextChanged;
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Editor)sender;
            if (entry.Text != null && entry.Text.Length > MaxLength)
            {
                // Setting Text raises TextChanged again, so the handler is detached around the
                // write to avoid re-entering itself.
                entry.TextChanged -= OnEntryTextChanged;
                entry.Text = e.OldTextValue;
                entry.TextChanged += OnEntryTextChanged;
            }
        }
    }
}
