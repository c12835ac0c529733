/*
 * Checks that the converter chooses a brand image from the leading digits of a card number, with
 * spaces allowed, and that null, empty, unknown or too-short input falls back to NotRecognized.
 * Each case goes through Imagen, which calls Convert and reads the file name back.
 */
using System.Globalization;
using TravelApp.Layout;
using Xamarin.Forms;
using Xunit;

namespace TravelApp.Tests
{
    public class CardNumberToImageConverterTests
    {
        /// <summary>
        /// Each brand has its own file name, so an expected name points to exactly one branch of
        /// the converter.
        /// </summary>
        readonly CardNumberToImageConverter converter = new CardNumberToImageConverter
        {
            Amex = "amex.png",
            Dinners = "dinners.png",
            Discover = "discover.png",
            JCB = "jcb.png",
            MasterCard = "mastercard.png",
            Visa = "visa.jpg",
            NotRecognized = "nocard.png"
        };

        /// <summary>
        /// The cast means a result that is not a FileImageSource throws InvalidCastException
        /// instead of failing the assert.
        /// </summary>
        string Imagen(string numero) =>
            ((FileImageSource)converter.Convert(numero, typeof(ImageSource), null, CultureInfo.InvariantCulture)).File;

        [Theory]
        [InlineData("4111 1111 1111 1111", "visa.jpg")]
        [InlineData("5500 0000", "mastercard.png")]
        [InlineData("2221 0000", "mastercard.png")]
        [InlineData("3782 822463", "amex.png")]
        [InlineData("3400", "amex.png")]
        [InlineData("3056 9309", "dinners.png")]
        [InlineData("3600", "dinners.png")]
        [InlineData("6011 1111", "discover.png")]
        [InlineData("6500", "discover.png")]
        [InlineData("3530 1113", "jcb.png")]
        [InlineData("3589", "jcb.png")]
        public void LeadingDigitsNameTheBrand(string numero, string imagen)
        {
            Assert.Equal(imagen, Imagen(numero));
        }

        /// <summary>
        /// "3527" sits just below the lowest JCB case, "3530". "2800" lies outside the 2xxx
        /// MasterCard case. "3" is too short to pick between Amex, Diners and JCB.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("1234 5678")]
        [InlineData("5600")]
        [InlineData("3")]
        [InlineData("3527")]
        [InlineData("2800")]
        public void UnknownOrTooShortIsNotRecognized(string numero)
        {
            Assert.Equal("nocard.png", Imagen(numero));
        }
    }
}
