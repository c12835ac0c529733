/*
 * Binding converter from a typed card number to one of seven settable images. Whitespace is
 * stripped, then prefix patterns are tried in a fixed order and the first match wins, with
 * NotRecognized as the fallback. Only this direction works, because converting back throws.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace TravelApp.Layout
{
    /// <summary>
    /// Turns the card number being typed (spaces allowed) into the image of its card brand, told
    /// by the number's leading digits.
    /// </summary>
    public class CardNumberToImageConverter : IValueConverter
    {
        public ImageSource Amex { get; set; }
        public ImageSource Dinners { get; set; }
        public ImageSource Discover { get; set; }
        public ImageSource JCB { get; set; }
        public ImageSource MasterCard { get; set; }
        public ImageSource Visa { get; set; }
        public ImageSource NotRecognized { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-string value becomes empty. Empty matches no pattern, so it gives
            // NotRecognized.
            var numero = Regex.Replace(value as string ?? "", @"\s+", "");

            if (Regex.IsMatch(numero, @"^3[47]")) return Amex;
            if (Regex.IsMatch(numero, @"^3(0[0-5]|[689])")) return Dinners;
            if (Regex.IsMatch(numero, @"^35(2[89]|[3-8])")) return JCB;
            if (Regex.IsMatch(numero, @"^(6011|64[4-9]|65)")) return Discover;
            // Only the leading digits are checked, so a partly typed number is placed as soon as
            // its prefix fits. For example, "2221 00" gives MasterCard, while "2220 00" falls
            // through every rule to NotRecognized.
            if (Regex.IsMatch(numero, @"^(5[1-5]|222[1-9]|22[3-9]|2[3-6]|27[01]|2720)")) return MasterCard;
            if (Regex.IsMatch(numero, @"^4")) return Visa;
            return NotRecognized;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
