// Replacement for the package XamarinFastEntry.Behaviors, which is not served here: an Entry
// behaviour that formats what is typed into its Mask, where each # stands for one digit and every
// other character of the mask is put in by the behaviour.
using System.Text;
using Xamarin.Forms;

namespace XamarinFastEntrySample.FastEntry
{
    public class XamarinFastEntryBehaviour : Behavior<Entry>
    {
        public string Mask { get; set; }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            if (string.IsNullOrEmpty(Mask) || string.IsNullOrEmpty(e.NewTextValue)) return;
            var formatted = Format(e.NewTextValue);
            if (formatted != entry.Text) entry.Text = formatted;
        }

        string Format(string text)
        {
            var digits = new StringBuilder();
            foreach (var c in text)
                if (char.IsDigit(c)) digits.Append(c);

            var result = new StringBuilder();
            int next = 0;
            foreach (var m in Mask)
            {
                if (next >= digits.Length) break;
                result.Append(m == '#' ? digits[next++] : m);
            }
            return result.ToString();
        }
    }
}
