using Xamarin.Forms;

namespace TravelApp.Layout
{
    /// <summary>
    /// A label that draws its text, an icon code point, in the FontAwesome font.
    /// </summary>
    public class FontAwesome : Label
    {
        public FontAwesome()
        {
            FontFamily = "FontAwesome";
        }
    }
}
