/*
 * Colors an entry red while its text fails a loose address pattern. Attaching subscribes to
 * TextChanged, detaching unsubscribes, and each change rechecks the new text.
 */
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace TravelApp.Behaviors
{
    /// <summary>
    /// Shows the entry's text in red while it is not an e-mail address.
    /// </summary>
    public class EmailValidatorBehavior : Behavior<Entry>
    {
        const string FormatoEmail = @"^[^@\s]+@[^@\s]+\.[^@\s]+$";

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
            bool valido = Regex.IsMatch(e.NewTextValue ?? "", FormatoEmail);
            ((Entry)sender).TextColor = valido ? Color.Default : Color.Red;
        }
    }
}
